/*
 * Registers an application by sending six strings in a fixed order: user name, e-mail, phone, app
 * ID, broker name and app name. The constructor reads them back in that same order.
 */
using System;
using System.Runtime.InteropServices;

namespace nimbleStream.DataStream
{
	/// <summary>
	/// Query which registers an application
	/// </summary>
	[ComVisible(false)]
	public class DS_RegisterApplicationRequest : IQuery
	{
		public byte MsgID { get { return (byte)CMD.RegisterApplicationRequest; } }
		/// <summary>
		/// All six fields are concatenated with no separator. Different splits of the same text
		/// therefore give the same key: UserName "ab" with UserEmail "c" matches UserName "a" with
		/// UserEmail "bc".
		/// </summary>
		public string RefState { get { return ("REGISTERAPPLICATION:" + UserName + UserEmail + PhoneNumber + AppID + BrokerName + AppName).ToUpper(); } }
		public string UserName { get; set; }
		public string UserEmail { get; set; }
		public string PhoneNumber { get; set; }
		public string AppID { get; set; }
		public string BrokerName { get; set; }
		public string AppName { get; set; }

		public DS_RegisterApplicationRequest() { }

		public DS_RegisterApplicationRequest(byte[] value, byte[] AES_key = null)
		{
			// If GetPacketBody returns null, all six strings stay null.
			byte[] data = Factory.GetPacketBody(MsgID, value, AES_key, false);
			if (data != null)
			{
				BytesReader r = new BytesReader(data);
				UserName = r.GetString();
				UserEmail = r.GetString();
				PhoneNumber = r.GetString();
				AppID = r.GetString();
				BrokerName = r.GetString();
				AppName = r.GetString();
			}
		}

		public byte[] GetBytes(byte[] AES_key = null)
		{
			BytesWriter w = new BytesWriter();
			w.SetData(UserName);
			w.SetData(UserEmail);
			w.SetData(PhoneNumber);
			w.SetData(AppID);
			w.SetData(BrokerName);
			w.SetData(AppName);
			return Factory.CompletePacket(MsgID, w.GetBytes(), AES_key, false);
		}
	}
}
