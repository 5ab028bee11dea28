/*
 * Pairs the exchange list query with its answer, a list of DS_StringType entries. GetBytes writes
 * the request packet and then the list block. The constructor splits the body into those two
 * blocks and decodes each list entry separately.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace nimbleStream.DataStream
{
	/// <summary>
	/// Packet with the list of available exchanges
	/// </summary>
	[ComVisible(false)]
	public class DS_ExchangesResult : IQuery
	{
		public byte MsgID { get { return (byte)CMD.ExchangesResult; } }
		/// <summary>
		/// Forwards the request's key, which is always "EXCHANGES" once a request was decoded, and
		/// empty otherwise.
		/// </summary>
		public string RefState { get { return (Request == null) ? string.Empty : Request.RefState; } }
		public DS_ExchangesRequest Request { get; set; }
		public List<DS_StringType> Result { get; set; }

		public DS_ExchangesResult() { }

		public DS_ExchangesResult(byte[] value, byte[] AES_key = null)
		{
			byte[] data = Factory.GetPacketBody(MsgID, value, AES_key, true);
			if (data != null)
			{
				List<byte[]> values = Factory.GetBlockPackages(data);
				if (values.Count > 0)
					Request = new DS_ExchangesRequest(values[0]);
				// Empty list rather than null when the body holds fewer than two blocks.
				Result = new List<DS_StringType>();
				if (values.Count > 1)
					foreach (byte[] item in Factory.GetBlockPackages(values[1]))
						Result.Add(new DS_StringType(item));
			}
		}

		public byte[] GetBytes(byte[] AES_key = null)
		{
			byte[] result = new byte[0];
			// Request must be set before calling; it is packed without AES_key.
			result = BytesWriter.InsertBytes(Request.GetBytes(), result);
			result = BytesWriter.InsertBytes(Factory.GetBytesBlock(Result), result);
			return Factory.CompletePacket(MsgID, result, AES_key, true);
		}
	}
}
