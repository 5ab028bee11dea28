using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace nimbleStream.DataStream
{
	/// <summary>
	/// PAcket which returns list of indicators available in data storage
	/// </summary>
	[ComVisible(false)]
	public class DS_FundamentalSupportedIndicatorsResult : IQuery
	{
		byte[] _bytes = null;
		readonly object _locker = new object();

		/// <summary>
		/// MsgID
		/// </summary>
		public byte MsgID { get { return (byte)CMD.FundamentalSupportedIndicatorsResult; } }
		/// <summary>
		/// RefState
		/// </summary>
		public string RefState { get { return (Request == null) ? string.Empty : Request.RefState; } }
		/// <summary>
		/// Request
		/// </summary>
		public DS_FundamentalSupportedIndicatorsRequest Request { get; set; }
		/// <summary>
		/// Instrument description
		/// </summary>
		public DS_StringType InstrumentDescription { get; set; }
		/// <summary>
		/// List of available indicators
		/// </summary>
		public List<DS_FundamentalSupportedIndicatorsResultItem> Result { get; set; }

		/// <summary>
		/// Empty CTOR
		/// </summary>
		public DS_FundamentalSupportedIndicatorsResult() { }

		/// <summary>
		/// Reads packet content from incoming array of bytes
		/// </summary>
		/// <param name="value">Array of bytes</param>
		public DS_FundamentalSupportedIndicatorsResult(byte[] value, byte[] AES_key = null)
		{
			byte[] data = Factory.GetPacketBody(MsgID, value, AES_key, true);
			if (data != null)
			{
				List<byte[]> values = Factory.GetBlockPackages(data);

				// Blocks are: 0 the echoed request, 1 the instrument description, 2 a nested block
				// of indicator items.
				if (values.Count > 0)
					Request = new DS_FundamentalSupportedIndicatorsRequest(values[0]);

				// InstrumentDescription stays null if the block is missing, while Result is still
				// created as an empty list.
				if(values.Count > 1)
					InstrumentDescription = new DS_StringType(values[1]);

				Result = new List<DS_FundamentalSupportedIndicatorsResultItem>();

				if(values.Count > 2)
				{
					values = Factory.GetBlockPackages(values[2]);

					foreach (byte[] item in values)
						Result.Add(new DS_FundamentalSupportedIndicatorsResultItem(item));
				}
			}
		}

		/// <summary>
		/// Returns full packet as array of bytes
		/// </summary>
		public byte[] GetBytes(byte[] AES_key = null)
		{
			// The bytes are cached on first call, so later edits and a different AES_key have no
			// effect on what is returned.
			if (_bytes == null)
				lock (_locker)
					if (_bytes == null)
					{
						byte[] result = new byte[0];
						result = BytesWriter.InsertBytes(Request.GetBytes(), result);
						// Request and InstrumentDescription must both be non-null; the three
						// blocks follow the constructor's read order.
						result = BytesWriter.InsertBytes(InstrumentDescription.GetBytes(), result);
						result = BytesWriter.InsertBytes(Factory.GetBytesBlock(Result), result);

						_bytes = Factory.CompletePacket(MsgID, result, AES_key, true);
					}
			return _bytes;
		}
	}
}
