/*
 * Builds and parses a query for last quotes across an option chain, filtered by exchange, product,
 * expiry, option type and strike price, all held as strings. The five fields are written and read
 * in the same order, so adding one means changing both methods.
 */
using System;
using System.Runtime.InteropServices;

namespace nimbleStream.DataStream
{
	/// <summary>
	/// Option chain last quotes query
	/// </summary>
	[ComVisible(false)]
	public class DS_LastQuoteOptionChainRequest : IQuery
	{
		public byte MsgID { get { return (byte)CMD.LastQuoteOptionChainRequest; } }
		/// <summary>
		/// The key joins the five fields in upper case. For example, "nfo", "abc", "e1", "ce" and
		/// "100" give "LASTQUOTEOPTIONCHAIN:NFOABCE1CE100".
		/// </summary>
		public string RefState { get { return ("LASTQUOTEOPTIONCHAIN:" + Exchange + Product + Expiry + OptionType + StrikePrice).ToUpper(); } }
		public string Exchange { get; set; }
		public string Product { get; set; }
		public string Expiry { get; set; }
		public string OptionType { get; set; }
		public string StrikePrice { get; set; }

		public DS_LastQuoteOptionChainRequest() { }

		public DS_LastQuoteOptionChainRequest(byte[] value, byte[] AES_key = null)
		{
			byte[] data = Factory.GetPacketBody(MsgID, value, AES_key, false);
			if(data != null)
			{
				BytesReader r = new BytesReader(data);
				Exchange = r.GetString();
				Product = r.GetString();
				Expiry = r.GetString();
				OptionType = r.GetString();
				StrikePrice = r.GetString();
			}
		}

		public byte[] GetBytes(byte[] AES_key = null)
		{
			BytesWriter w = new BytesWriter();
			w.SetData(Exchange);
			w.SetData(Product);
			w.SetData(Expiry);
			w.SetData(OptionType);
			w.SetData(StrikePrice);
			return Factory.CompletePacket(MsgID, w.GetBytes(), AES_key, false);
		}
	}
}
