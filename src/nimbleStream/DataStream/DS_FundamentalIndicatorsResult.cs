using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace nimbleStream.DataStream
{
	/// <summary>
	/// Packet with list of indicators available in data storage
	/// </summary>
	[ComVisible(false)]
	public class DS_FundamentalIndicatorsResult : IQuery
	{
		byte[] _bytes = null;
		readonly object _locker = new object();

		/// <summary>
		/// MsgID
		/// </summary>
		public byte MsgID { get { return (byte)CMD.FundamentalIndicatorsResult; } }
		/// <summary>
		/// RefState
		/// </summary>
		public string RefState { get { return (Request == null) ? string.Empty : Request.RefState; } }
		/// <summary>
		/// Request
		/// </summary>
		public DS_FundamentalIndicatorsRequest Request { get; set; }
		/// <summary>
		/// List of indicators
		/// </summary>
		public List<DS_FundamentalIndicatorsResultItem> Result { get; set; }

		/// <summary>
		/// Empty CTOR
		/// </summary>
		public DS_FundamentalIndicatorsResult() { }

		/// <summary>
		/// Reads packet content from incoming array of bytes
		/// </summary>
		/// <param name="value">Array of bytes</param>
		public DS_FundamentalIndicatorsResult(byte[] value, byte[] AES_key = null)
		{
			byte[] data = Factory.GetPacketBody(MsgID, value, AES_key, true);
			if (data != null)
			{
				List<byte[]> values = Factory.GetBlockPackages(data);

				if (values.Count > 0)
					Request = new DS_FundamentalIndicatorsRequest(values[0]);

				// Result is created even when the list block is absent, so a readable packet
				// always yields a list that may be empty, never null.
				Result = new List<DS_FundamentalIndicatorsResultItem>();

				if(values.Count > 1)
				{
					values = Factory.GetBlockPackages(values[1]);

					foreach (byte[] item in values)
						Result.Add(new DS_FundamentalIndicatorsResultItem(item));
				}
			}
		}

		/// <summary>
		/// Returns full packet as array of bytes
		/// </summary>
		public byte[] GetBytes(byte[] AES_key = null)
		{
			// The packet is built once and cached, so later changes to Request or Result and a
			// different AES_key on later calls are not reflected in the bytes returned.
			if (_bytes == null)
				lock (_locker)
					if (_bytes == null)
					{
						byte[] result = new byte[0];
						// Request must be non-null here; block order must match the constructor:
						// request first, then the item list.
						result = BytesWriter.InsertBytes(Request.GetBytes(), result);
						result = BytesWriter.InsertBytes(Factory.GetBytesBlock(Result), result);

						_bytes = Factory.CompletePacket(MsgID, result, AES_key, true);
					}
			return _bytes;
		}
	}
}
