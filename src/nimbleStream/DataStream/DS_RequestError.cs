/*
 * Reports a failed request as a PaketID byte followed by a Message string.
 */
using System;
using System.Runtime.InteropServices;

namespace nimbleStream.DataStream
{
	/// <summary>
	/// Packet which reports an error of a request
	/// </summary>
	[ComVisible(false)]
	public class DS_RequestError : IQuery
	{
		public byte MsgID { get { return (byte)CMD.RequestError; } }
		/// <summary>
		/// The key is empty. The body carries only PaketID and the message text.
		/// </summary>
		public string RefState { get { return string.Empty; } }
		public byte PaketID { get; set; }
		public string Message { get; set; }

		public DS_RequestError() { }

		public DS_RequestError(byte[] value, byte[] AES_key = null)
		{
			byte[] data = Factory.GetPacketBody(MsgID, value, AES_key, true);
			if (data != null)
			{
				BytesReader r = new BytesReader(data);
				PaketID = r.GetByte();
				// Message is read after the byte, matching the order of the two writes in
				// GetBytes.
				Message = r.GetString();
			}
		}

		public byte[] GetBytes(byte[] AES_key = null)
		{
			BytesWriter w = new BytesWriter();
			w.SetData(PaketID);
			w.SetData(Message);
			return Factory.CompletePacket(MsgID, w.GetBytes(), AES_key, true);
		}
	}
}
