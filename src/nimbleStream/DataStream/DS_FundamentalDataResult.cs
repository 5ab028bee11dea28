using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace nimbleStream.DataStream
{
	/// <summary>
	/// Packet with fundametntal data
	/// </summary>
	[ComVisible(false)]
	public class DS_FundamentalDataResult : IQuery
	{
		byte[] _bytes = null;
		readonly object _locker = new object();

		/// <summary>
		/// MsgID
		/// </summary>
		public byte MsgID { get { return (byte)CMD.FundamentalDataResult; } }
		/// <summary>
		/// RefState
		/// </summary>
		public string RefState { get { return (Request == null) ? string.Empty : Request.RefState; } }
		/// <summary>
		/// RequestRef is neither read nor written by this class's serialization.
		/// </summary>
		internal DS_StringType RequestRef { get; set; }
		/// <summary>
		/// Request object
		/// </summary>
		public DS_FundamentalDataRequest Request { get; set; }
		/// <summary>
		/// List of fundamental data items
		/// </summary>
		public List<DS_FundamentalDataResultItem> Result { get; set; }

		/// <summary>
		/// Empty CTOR
		/// </summary>
		public DS_FundamentalDataResult() { }

		/// <summary>
		/// Reads packet content from incoming array of bytes
		/// </summary>
		/// <param name="value">Array of bytes</param>
		public DS_FundamentalDataResult(byte[] value, byte[] AES_key = null)
		{
			byte[] data = Factory.GetPacketBody(MsgID, value, AES_key, true);
			if(data != null)
			{
				// Block 0 is the echoed request, whose RefState is used to match this result;
				// block 1 is a nested block of data items.
				List<byte[]> values = Factory.GetBlockPackages(data);

				if (values.Count > 0)
					Request = new DS_FundamentalDataRequest(values[0]);

				// Result is created even when the list block is absent, so a readable packet
				// always yields a list that may be empty, never null.
				Result = new List<DS_FundamentalDataResultItem>();

				if(values.Count > 1)
				{
					values = Factory.GetBlockPackages(values[1]);

					foreach (byte[] item in values)
						Result.Add(new DS_FundamentalDataResultItem(item));
				}
			}
		}

		/// <summary>
		/// Returns full packet as array of bytes
		/// </summary>
		public byte[] GetBytes(byte[] AES_key = null)
		{
			// The bytes are cached on first call, so a different AES_key on a later call is
			// ignored and the cached bytes come back.
			if (_bytes == null)
				lock (_locker)
					if (_bytes == null)
					{
						byte[] result = new byte[0];
						// Request must be set; changing block order breaks the constructor's
						// positional reads.
						result = BytesWriter.InsertBytes(Request.GetBytes(), result);
						result = BytesWriter.InsertBytes(Factory.GetBytesBlock(Result), result);

						_bytes = Factory.CompletePacket(MsgID, result, AES_key, true);
					}
			return _bytes;
		}
	}
}
