/*
 * Packet asking for an application's access parameters by AppID, BrokerName and AppName; GetBytes
 * writes the three strings in order and the byte constructor reads them back in that same order.
 */
using System;
using System.Runtime.InteropServices;

namespace nimbleStream.DataStream
{
	/// <summary>
	/// Query which returns access parameters of an application
	/// </summary>
	[ComVisible(false)]
	public class DS_ApplicationAccessRequest : IQuery
	{
		public byte MsgID { get { return (byte)CMD.ApplicationAccessRequest; } }
		/// <summary>
		/// An uppercased label plus the three values joined without separators, so AppID a1,
		/// BrokerName b and AppName c give APPLICATIONACCESS:A1BC; DS_ApplicationAccessResult
		/// reuses it.
		/// </summary>
		public string RefState { get { return ("APPLICATIONACCESS:" + AppID + BrokerName + AppName).ToUpper(); } }
		public string AppID { get; set; }
		public string BrokerName { get; set; }
		public string AppName { get; set; }

		public DS_ApplicationAccessRequest() { }

		public DS_ApplicationAccessRequest(byte[] value, byte[] AES_key = null)
		{
			byte[] data = Factory.GetPacketBody(MsgID, value, AES_key, false);
			if (data != null)
			{
				BytesReader r = new BytesReader(data);
				AppID = r.GetString();
				BrokerName = r.GetString();
				AppName = r.GetString();
			}
		}

		public byte[] GetBytes(byte[] AES_key = null)
		{
			BytesWriter w = new BytesWriter();
			w.SetData(AppID);
			w.SetData(BrokerName);
			w.SetData(AppName);
			return Factory.CompletePacket(MsgID, w.GetBytes(), AES_key, false);
		}
	}
}
