/*
 * Subscribes to realtime quotes for one instrument on one exchange, or cancels the subscription
 * when Unsubscribe is set. The body is two strings followed by a bool, in that order.
 */
using System;
using System.Runtime.InteropServices;

namespace nimbleStream.DataStream
{
	/// <summary>
	/// Realtime quote subscription query
	/// </summary>
	[ComVisible(false)]
	public class DS_RealtimeRequest : IQuery
	{
		public byte MsgID { get { return (byte)CMD.RealtimeRequest; } }
		/// <summary>
		/// For example, "x", "abc" and false give "REALTIME:XABCFALSE". Because the flag is
		/// included, subscribe and unsubscribe requests have distinct keys.
		/// </summary>
		public string RefState { get { return ("REALTIME:" + Exchange + InstrumentIdentifier + Unsubscribe).ToUpper(); } }
		public string Exchange { get; set; }
		public string InstrumentIdentifier { get; set; }
		public bool Unsubscribe { get; set; }

		public DS_RealtimeRequest() { }

		public DS_RealtimeRequest(byte[] value, byte[] AES_key = null)
		{
			byte[] data = Factory.GetPacketBody(MsgID, value, AES_key, false);
			if(data != null)
			{
				BytesReader r = new BytesReader(data);
				Exchange = r.GetString();
				InstrumentIdentifier = r.GetString();
				Unsubscribe = r.GetBool();
			}
		}

		public byte[] GetBytes(byte[] AES_key = null)
		{
			BytesWriter w = new BytesWriter();
			w.SetData(Exchange);
			w.SetData(InstrumentIdentifier);
			w.SetData(Unsubscribe);
			return Factory.CompletePacket(MsgID, w.GetBytes(), AES_key, false);
		}
	}
}
