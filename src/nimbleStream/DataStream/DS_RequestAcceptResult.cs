/*
 * Acknowledges an accepted request. The whole body is one byte, PaketID.
 */
using System;
using System.Runtime.InteropServices;

namespace nimbleStream.DataStream
{
	/// <summary>
	/// Packet which confirms that a request was accepted
	/// </summary>
	[ComVisible(false)]
	public class DS_RequestAcceptResult : IQuery
	{
		public byte MsgID { get { return (byte)CMD.RequestAcceptResult; } }
		public string RefState { get { return string.Empty; } }
		public byte PaketID { get; set; }

		public DS_RequestAcceptResult() { }

		public DS_RequestAcceptResult(byte[] value, byte[] AES_key = null)
		{
			// This packet passes true as the last argument, as the other reply packets here do.
			// The value must match the one GetBytes passes to CompletePacket.
			byte[] data = Factory.GetPacketBody(MsgID, value, AES_key, true);
			if (data != null)
			{
				BytesReader r = new BytesReader(data);
				// If GetPacketBody returns null, PaketID stays 0.
				PaketID = r.GetByte();
			}
		}

		public byte[] GetBytes(byte[] AES_key = null)
		{
			BytesWriter w = new BytesWriter();
			w.SetData(PaketID);
			return Factory.CompletePacket(MsgID, w.GetBytes(), AES_key, true);
		}
	}
}
