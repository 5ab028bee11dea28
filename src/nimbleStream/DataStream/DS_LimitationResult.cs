/*
 * Holds the answer to a limitation query as five length-framed blocks in a fixed order: the echoed
 * request, the general parameters, the allowed exchanges, the allowed functions and the history
 * limits. The constructor splits the body with GetBlockPackages and builds each part from its
 * block. GetBytes appends the blocks with InsertBytes in the same order and wraps them with
 * CompletePacket. Its RefState is the echoed request's key, which ties the answer to its query.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace nimbleStream.DataStream
{
	/// <summary>
	/// Packet with the limitations of the account
	/// </summary>
	[ComVisible(false)]
	public class DS_LimitationResult : IQuery
	{
		public byte MsgID { get { return (byte)CMD.LimitationResult; } }
		public string RefState { get { return (Request == null) ? string.Empty : Request.RefState; } }
		public DS_LimitationRequest Request { get; set; }
		public DS_LimitationGeneralParams GeneralParams { get; set; }
		public List<DS_LimitationExchange> AllowedExchanges { get; set; }
		public List<DS_LimitationFunction> AllowedFunctions { get; set; }
		public DS_LimitationHistory HistoryLimitation { get; set; }

		public DS_LimitationResult() { }

		public DS_LimitationResult(byte[] value, byte[] AES_key = null)
		{
			byte[] data = Factory.GetPacketBody(MsgID, value, AES_key, true);
			if (data != null)
			{
				List<byte[]> values = Factory.GetBlockPackages(data);
				// Nested blocks are parsed without the AES key. Only the outer packet receives it.
				if (values.Count > 0)
					Request = new DS_LimitationRequest(values[0]);
				// A missing or zero-length block leaves the matching property null. Callers must
				// null-check GeneralParams, both lists and HistoryLimitation.
				if (values.Count > 1 && values[1].Length > 0)
					GeneralParams = new DS_LimitationGeneralParams(values[1]);
				if (values.Count > 2 && values[2].Length > 0)
				{
					AllowedExchanges = new List<DS_LimitationExchange>();
					// The exchanges block is itself a sequence of blocks, one per exchange. The
					// functions block below uses the same layout.
					foreach (byte[] item in Factory.GetBlockPackages(values[2]))
						AllowedExchanges.Add(new DS_LimitationExchange(item));
				}
				if (values.Count > 3 && values[3].Length > 0)
				{
					AllowedFunctions = new List<DS_LimitationFunction>();
					foreach (byte[] item in Factory.GetBlockPackages(values[3]))
						AllowedFunctions.Add(new DS_LimitationFunction(item));
				}
				if (values.Count > 4 && values[4].Length > 0)
					HistoryLimitation = new DS_LimitationHistory(values[4]);
			}
		}

		public byte[] GetBytes(byte[] AES_key = null)
		{
			byte[] result = new byte[0];
			// Request must be set here, because it is dereferenced. Absent optional parts are
			// written as empty blocks so that the later parts keep their positions.
			result = BytesWriter.InsertBytes(Request.GetBytes(), result);
			result = BytesWriter.InsertBytes(GeneralParams == null ? new byte[0] : GeneralParams.GetBytes(), result);
			result = BytesWriter.InsertBytes(Factory.GetBytesBlock(AllowedExchanges), result);
			result = BytesWriter.InsertBytes(Factory.GetBytesBlock(AllowedFunctions), result);
			result = BytesWriter.InsertBytes(HistoryLimitation == null ? new byte[0] : HistoryLimitation.GetBytes(), result);
			return Factory.CompletePacket(MsgID, result, AES_key, true);
		}
	}
}
