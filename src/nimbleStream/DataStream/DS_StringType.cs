/*
 * Wraps one string as a packet. The product, strike-price and snapshot code uses it for list
 * entries.
 */
using System;
using System.Runtime.InteropServices;

namespace nimbleStream.DataStream
{
	/// <summary>
	/// Packet which carries one string
	/// </summary>
	[ComVisible(false)]
	public class DS_StringType : IQuery
	{
		public byte MsgID { get { return (byte)CMD.StringType; } }
		public string RefState { get { return string.Empty; } }
		public string Value { get; set; }

		public DS_StringType() { }

		public DS_StringType(byte[] value, byte[] AES_key = null)
		{
			// If GetPacketBody returns null, Value stays null.
			byte[] data = Factory.GetPacketBody(MsgID, value, AES_key, false);
			if(data != null)
				Value = new BytesReader(data).GetString();
		}

		public byte[] GetBytes(byte[] AES_key = null)
		{
			BytesWriter w = new BytesWriter();
			w.SetData(Value);
			return Factory.CompletePacket(MsgID, w.GetBytes(), AES_key, false);
		}

		/// <summary>
		/// Returns Value unchanged, which may be null. DS_SnapshotRequest.RefState uses this method
		/// to join identifiers.
		/// </summary>
		public override string ToString()
		{
			return Value;
		}
	}
}
