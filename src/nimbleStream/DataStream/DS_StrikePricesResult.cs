/*
 * Returns strike prices as two blocks: the echoed DS_StrikePricesRequest, then a block of
 * DS_StringType packets, one per strike. GetBytes rebuilds the same layout.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace nimbleStream.DataStream
{
	/// <summary>
	/// Packet with the list of strike prices
	/// </summary>
	[ComVisible(false)]
	public class DS_StrikePricesResult : IQuery
	{
		public byte MsgID { get { return (byte)CMD.StrikePricesResult; } }
		public string RefState { get { return (Request == null) ? string.Empty : Request.RefState; } }
		public DS_StrikePricesRequest Request { get; set; }
		public List<DS_StringType> Result { get; set; }

		public DS_StrikePricesResult() { }

		public DS_StrikePricesResult(byte[] value, byte[] AES_key = null)
		{
			byte[] data = Factory.GetPacketBody(MsgID, value, AES_key, true);
			if (data != null)
			{
				List<byte[]> values = Factory.GetBlockPackages(data);
				if (values.Count > 0)
					Request = new DS_StrikePricesRequest(values[0]);
				// Result is created whenever the body decodes. A reply without a second block
				// therefore gives an empty list.
				Result = new List<DS_StringType>();
				if (values.Count > 1)
					foreach (byte[] item in Factory.GetBlockPackages(values[1]))
						Result.Add(new DS_StringType(item));
			}
		}

		public byte[] GetBytes(byte[] AES_key = null)
		{
			byte[] result = new byte[0];
			// Request must be set here, because it is dereferenced. Its block comes first.
			result = BytesWriter.InsertBytes(Request.GetBytes(), result);
			result = BytesWriter.InsertBytes(Factory.GetBytesBlock(Result), result);
			return Factory.CompletePacket(MsgID, result, AES_key, true);
		}
	}
}
