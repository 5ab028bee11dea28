/*
 * Builds and parses a query for the last option greeks of one token on an exchange, written and
 * read as Exchange then Token.
 */
using System;
using System.Runtime.InteropServices;

namespace nimbleStream.DataStream
{
	/// <summary>
	/// Last option greeks query
	/// </summary>
	[ComVisible(false)]
	public class DS_LastQuoteOptionGreeksRequest : IQuery
	{
		public byte MsgID { get { return (byte)CMD.LastQuoteOptionGreeksRequest; } }
		/// <summary>
		/// Uses the same prefix and fields as DS_LastQuoteOptionGreeksResult.RefState, so a reply's
		/// key equals its query's key. For example, "nfo" and "t1" give
		/// "LASTQUOTEOPTIONGREEKS:NFOT1".
		/// </summary>
		public string RefState { get { return ("LASTQUOTEOPTIONGREEKS:" + Exchange + Token).ToUpper(); } }
		public string Exchange { get; set; }
		public string Token { get; set; }

		public DS_LastQuoteOptionGreeksRequest() { }

		public DS_LastQuoteOptionGreeksRequest(byte[] value, byte[] AES_key = null)
		{
			byte[] data = Factory.GetPacketBody(MsgID, value, AES_key, false);
			if(data != null)
			{
				BytesReader r = new BytesReader(data);
				Exchange = r.GetString();
				Token = r.GetString();
			}
		}

		public byte[] GetBytes(byte[] AES_key = null)
		{
			BytesWriter w = new BytesWriter();
			w.SetData(Exchange);
			w.SetData(Token);
			return Factory.CompletePacket(MsgID, w.GetBytes(), AES_key, false);
		}
	}
}
