/*
 * Subscribes to realtime greeks for one token on one exchange, or cancels the subscription when
 * Unsubscribe is set. The body is two strings followed by a bool, in that order.
 */
using System;
using System.Runtime.InteropServices;

namespace nimbleStream.DataStream
{
	/// <summary>
	/// Realtime greeks subscription query
	/// </summary>
	[ComVisible(false)]
	public class DS_RealtimeGreeksRequest : IQuery
	{
		public byte MsgID { get { return (byte)CMD.RealtimeGreeksRequest; } }
		/// <summary>
		/// Unsubscribe is part of the key. For example, "x", "123" and true give
		/// "REALTIMEGREEKS:X123TRUE", so a subscribe and an unsubscribe for the same token get
		/// different keys.
		/// </summary>
		public string RefState { get { return ("REALTIMEGREEKS:" + Exchange + Token + Unsubscribe).ToUpper(); } }
		public string Exchange { get; set; }
		public string Token { get; set; }
		public bool Unsubscribe { get; set; }

		public DS_RealtimeGreeksRequest() { }

		public DS_RealtimeGreeksRequest(byte[] value, byte[] AES_key = null)
		{
			byte[] data = Factory.GetPacketBody(MsgID, value, AES_key, false);
			if(data != null)
			{
				BytesReader r = new BytesReader(data);
				Exchange = r.GetString();
				Token = r.GetString();
				Unsubscribe = r.GetBool();
			}
		}

		public byte[] GetBytes(byte[] AES_key = null)
		{
			BytesWriter w = new BytesWriter();
			w.SetData(Exchange);
			w.SetData(Token);
			w.SetData(Unsubscribe);
			return Factory.CompletePacket(MsgID, w.GetBytes(), AES_key, false);
		}
	}
}
