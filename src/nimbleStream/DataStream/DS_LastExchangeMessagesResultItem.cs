/*
 * Carries one exchange message and converts it to and from a packet: its exchange, identifier,
 * message text and server time. The byte-array constructor reads these four fields in the order
 * GetBytes writes them, so the two methods must change together.
 */
using System;
using System.Runtime.InteropServices;

namespace nimbleStream.DataStream
{
	/// <summary>
	/// Exchange message
	/// </summary>
	[ComVisible(false)]
	public class DS_LastExchangeMessagesResultItem : IQuery
	{
		public byte MsgID { get { return (byte)CMD.LastExchangeMessagesResultItem; } }
		/// <summary>
		/// Upper-cased key built from the exchange and the identifier. For example, "nse" and "x1"
		/// give "LASTEXCHANGEMESSAGE:NSEX1".
		/// </summary>
		public string RefState { get { return ("LASTEXCHANGEMESSAGE:" + Exchange + Identifier).ToUpper(); } }
		public string Exchange { get; set; }
		public string Identifier { get; set; }
		public string Message { get; set; }
		public DateTime ServerTime { get; set; }

		public DS_LastExchangeMessagesResultItem() { }

		public DS_LastExchangeMessagesResultItem(byte[] value, byte[] AES_key = null)
		{
			byte[] data = Factory.GetPacketBody(MsgID, value, AES_key, false);
			if (data != null)
			{
				BytesReader r = new BytesReader(data);
				Exchange = r.GetString();
				Identifier = r.GetString();
				Message = r.GetString();
				ServerTime = r.GetDateTime();
			}
		}

		public byte[] GetBytes(byte[] AES_key = null)
		{
			BytesWriter w = new BytesWriter();
			w.SetData(Exchange);
			w.SetData(Identifier);
			w.SetData(Message);
			w.SetData(ServerTime);
			return Factory.CompletePacket(MsgID, w.GetBytes(), AES_key, false);
		}
	}
}
