/*
 * Pairs a last-quotes array request with one DS_LastQuoteResult per instrument, and packs both
 * into one packet. The first block of the body is the request packet and the second is a block of
 * quote packets. Either block may be missing, which leaves Request null or Result empty.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace nimbleStream.DataStream
{
	/// <summary>
	/// Last quotes
	/// </summary>
	[ComVisible(false)]
	public class DS_LastQuoteArrayResult : IQuery
	{
		public byte MsgID { get { return (byte)CMD.LastQuoteArrayResult; } }
		/// <summary>
		/// Shares the request's key so replies can be matched to their query; the key is empty when
		/// no request was read.
		/// </summary>
		public string RefState { get { return Request == null ? string.Empty : Request.RefState; } }
		public DS_LastQuoteArrayRequest Request { get; set; }
		public List<DS_LastQuoteResult> Result { get; set; }

		public DS_LastQuoteArrayResult() { }

		public DS_LastQuoteArrayResult(byte[] value, byte[] AES_key = null)
		{
			byte[] data = Factory.GetPacketBody(MsgID, value, AES_key, true);
			if(data != null)
			{
				List<byte[]> values = Factory.GetBlockPackages(data);

				if (values.Count > 0)
					Request = new DS_LastQuoteArrayRequest(values[0]);

				Result = new List<DS_LastQuoteResult>();

				if (values.Count > 1)
					foreach (byte[] item in Factory.GetBlockPackages(values[1]))
						Result.Add(new DS_LastQuoteResult(item));
			}
		}

		public byte[] GetBytes(byte[] AES_key = null)
		{
			byte[] result = BytesWriter.InsertBytes(Request.GetBytes(), new byte[0]);
			result = BytesWriter.InsertBytes(Factory.GetBytesBlock(Result), result);

			return Factory.CompletePacket(MsgID, result, AES_key, true);
		}
	}
}
