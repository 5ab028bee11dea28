/*
 * Carries one market message entry and converts it to and from a packet: exchange, market type,
 * session id and server time. Fields are read in the order GetBytes writes them.
 */
using System;
using System.Runtime.InteropServices;

namespace nimbleStream.DataStream
{
	/// <summary>
	/// Market message
	/// </summary>
	[ComVisible(false)]
	public class DS_LastMarketMessagesResultItem : IQuery
	{
		public byte MsgID { get { return (byte)CMD.LastMarketMessagesResultItem; } }
		/// <summary>
		/// The key depends on Exchange alone, so two items for the same exchange share it. For
		/// example, "nse" gives "LASTMARKETMESSAGE:NSE".
		/// </summary>
		public string RefState { get { return ("LASTMARKETMESSAGE:" + Exchange).ToUpper(); } }
		public string Exchange { get; set; }
		public string MarketType { get; set; }
		public string SessionID { get; set; }
		public DateTime ServerTime { get; set; }

		public DS_LastMarketMessagesResultItem() { }

		public DS_LastMarketMessagesResultItem(byte[] value, byte[] AES_key = null)
		{
			// A null body leaves every field at its default, with ServerTime at DateTime.MinValue.
			byte[] data = Factory.GetPacketBody(MsgID, value, AES_key, false);
			if (data != null)
			{
				BytesReader r = new BytesReader(data);
				Exchange = r.GetString();
				MarketType = r.GetString();
				SessionID = r.GetString();
				ServerTime = r.GetDateTime();
			}
		}

		public byte[] GetBytes(byte[] AES_key = null)
		{
			BytesWriter w = new BytesWriter();
			w.SetData(Exchange);
			w.SetData(MarketType);
			w.SetData(SessionID);
			w.SetData(ServerTime);
			return Factory.CompletePacket(MsgID, w.GetBytes(), AES_key, false);
		}
	}
}
