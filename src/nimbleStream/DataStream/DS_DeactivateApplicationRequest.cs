/*
 * Serializes the application deactivation query as two strings, UserEmail then AppName. The
 * byte-array constructor must read them in the same order GetBytes writes them, and it leaves both
 * null when Factory.GetPacketBody returns null.
 */
using System;
using System.Runtime.InteropServices;

namespace nimbleStream.DataStream
{
	/// <summary>
	/// Query which deactivates an application
	/// </summary>
	[ComVisible(false)]
	public class DS_DeactivateApplicationRequest : IQuery
	{
		public byte MsgID { get { return (byte)CMD.DeactivateApplicationRequest; } }
		/// <summary>
		/// The fields are joined with no separator: UserEmail "a@b" and AppName "app" give
		/// "DEACTIVATEAPPLICATION:A@BAPP".
		/// </summary>
		public string RefState { get { return ("DEACTIVATEAPPLICATION:" + UserEmail + AppName).ToUpper(); } }
		public string UserEmail { get; set; }
		public string AppName { get; set; }

		public DS_DeactivateApplicationRequest() { }

		public DS_DeactivateApplicationRequest(byte[] value, byte[] AES_key = null)
		{
			byte[] data = Factory.GetPacketBody(MsgID, value, AES_key, false);
			if (data != null)
			{
				BytesReader r = new BytesReader(data);
				UserEmail = r.GetString();
				AppName = r.GetString();
			}
		}

		public byte[] GetBytes(byte[] AES_key = null)
		{
			BytesWriter w = new BytesWriter();
			w.SetData(UserEmail);
			w.SetData(AppName);
			return Factory.CompletePacket(MsgID, w.GetBytes(), AES_key, false);
		}
	}
}
