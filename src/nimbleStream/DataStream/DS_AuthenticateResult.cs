/*
 * Carries the outcome of authentication as a flag followed by a text message. GetBytes writes them
 * in that order and the byte-array constructor reads them back in the same order. Both Factory
 * calls pass true as the last argument here, where the request passes false.
 */
using System;
using System.Runtime.InteropServices;

namespace nimbleStream.DataStream
{
	/// <summary>
	/// Packet with the result of the authentication
	/// </summary>
	[ComVisible(false)]
	public class DS_AuthenticateResult : IQuery
	{
		public byte MsgID { get { return (byte)CMD.AuthenticateResult; } }
		/// <summary>
		/// Always empty, unlike the result types that copy RefState from their Request.
		/// </summary>
		public string RefState { get { return string.Empty; } }
		public bool Complete { get; set; }
		public string Message { get; set; }

		public DS_AuthenticateResult() { }

		public DS_AuthenticateResult(byte[] value, byte[] AES_key = null)
		{
			byte[] data = Factory.GetPacketBody(MsgID, value, AES_key, true);
			if (data != null)
			{
				BytesReader r = new BytesReader(data);
				Complete = r.GetBool();
				Message = r.GetString();
			}
		}

		public byte[] GetBytes(byte[] AES_key = null)
		{
			BytesWriter w = new BytesWriter();
			w.SetData(Complete);
			w.SetData(Message);
			return Factory.CompletePacket(MsgID, w.GetBytes(), AES_key, true);
		}
	}
}
