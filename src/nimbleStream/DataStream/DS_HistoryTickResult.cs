/*
 * Holds historical ticks together with the DS_HistoryRequest that produced them. GetBytes packs
 * two blocks, the request packet and a block of DS_HistoryTickResultItem packets. The constructor
 * splits the body with Factory.GetBlockPackages and decodes each block in that order.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace nimbleStream.DataStream
{
	/// <summary>
	/// Historical ticks
	/// </summary>
	[ComVisible(false)]
	public class DS_HistoryTickResult : IQuery
	{
		public byte MsgID { get { return (byte)CMD.HistoryTickResult; } }
		/// <summary>
		/// Copies the history request's key, or gives empty when no request was decoded.
		/// </summary>
		public string RefState { get { return Request == null ? string.Empty : Request.RefState; } }
		public DS_HistoryRequest Request { get; set; }
		public List<DS_HistoryTickResultItem> Result { get; set; }

		public DS_HistoryTickResult() { }

		public DS_HistoryTickResult(byte[] value, byte[] AES_key = null)
		{
			byte[] data = Factory.GetPacketBody(MsgID, value, AES_key, true);
			if(data != null)
			{
				List<byte[]> values = Factory.GetBlockPackages(data);

				if (values.Count > 0)
					Request = new DS_HistoryRequest(values[0]);

				// Empty rather than null whenever a body was decoded but the tick block is
				// missing.
				Result = new List<DS_HistoryTickResultItem>();

				if (values.Count > 1)
					foreach (byte[] item in Factory.GetBlockPackages(values[1]))
						Result.Add(new DS_HistoryTickResultItem(item));
			}
		}

		public byte[] GetBytes(byte[] AES_key = null)
		{
			// Request must be set; it is packed without AES_key, and only CompletePacket receives
			// the key.
			byte[] result = BytesWriter.InsertBytes(Request.GetBytes(), new byte[0]);
			result = BytesWriter.InsertBytes(Factory.GetBytesBlock(Result), result);

			return Factory.CompletePacket(MsgID, result, AES_key, true);
		}
	}
}
