using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace nimbleStream.DataStream
{
	/// <summary>
	/// Packet with the list of available fundamental instruments
	/// </summary>
	[ComVisible(false)]
	public class DS_FundamentalInstrumentsResult : IQuery
	{
		/// <summary>
		/// MsgID
		/// </summary>
		public byte MsgID { get { return (byte)CMD.FundamentalInstrumentsResult; } }
		/// <summary>
		/// RefState
		/// </summary>
		public string RefState { get { return Request == null ? string.Empty : Request.RefState; } }
		/// <summary>
		/// Request
		/// </summary>
		public DS_FundamentalInstrumentsRequest Request { get; set; }
		/// <summary>
		/// List of available fundamental instruments (each list item is a list of instrument parameters separated with comma - instrument code, instrument name)
		/// </summary>
		public List<DS_StringType> Result { get; set; }

		/// <summary>
		/// Empty CTOR
		/// </summary>
		public DS_FundamentalInstrumentsResult() { }

		/// <summary>
		/// Reads packet content from incoming array of bytes
		/// </summary>
		/// <param name="value">Array of bytes</param>
		public DS_FundamentalInstrumentsResult(byte[] value, byte[] AES_key = null)
		{
			// The body is a sequence of blocks: block 0 is the echoed request, block 1 is a nested
			// block of instrument strings.
			byte[] data = Factory.GetPacketBody(MsgID, value, AES_key, true);
			if(data != null)
			{
				List<byte[]> values = Factory.GetBlockPackages(data);

				// The nested request is built without the AES key, because only the outer packet
				// is decrypted.
				if (values.Count > 0)
					Request = new DS_FundamentalInstrumentsRequest(values[0]);

				// Result is created even when the list block is absent, so a readable packet
				// always yields a list that may be empty, never null.
				Result = new List<DS_StringType>();

				if (values.Count > 1)
				{
					// This reuses values for the inner items, so the outer blocks can't be read
					// after this line.
					values = Factory.GetBlockPackages(values[1]);

					foreach (byte[] item in values)
						Result.Add(new DS_StringType(item));
				}
			}
		}

		/// <summary>
		/// Returns full packet as array of bytes
		/// </summary>
		public byte[] GetBytes(byte[] AES_key = null)
		{
			byte[] result = new byte[0];
			// Request and Result must both be set before calling; blocks are written in the same
			// order the constructor reads them.
			result = BytesWriter.InsertBytes(Request.GetBytes(), result);
			result = BytesWriter.InsertBytes(Factory.GetBytesBlock<DS_StringType>(Result), result);

			return Factory.CompletePacket(MsgID, result, AES_key, true);
		}

		/// <summary>
		/// Returns string value of the packet
		/// </summary>
		public override string ToString()
		{
			// Each item is followed by ", ", so a non-empty result ends with a trailing separator.
			var retval = string.Empty;
			if (Result != null)
				foreach (var item in Result)
					retval += (item == null ? null : item.ToString()) + ", ";
			return retval;
		}
	}
}
