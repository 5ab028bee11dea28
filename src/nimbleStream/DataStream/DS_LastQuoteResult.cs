/*
 * Carries one instrument's last quote and converts it to and from a packet: prices, quantities,
 * open interest, a pre-open flag and a back-adjusted identifier. It is the item type of both the
 * last-quotes array result and the option-chain result, where it is parsed from nested packets
 * without AES_key. The constructor reads two strings, two DateTimes, eleven doubles, seven longs,
 * a bool and a final string, exactly the sequence GetBytes writes, so the two methods must change
 * together.
 */
using System;
using System.Runtime.InteropServices;

namespace nimbleStream.DataStream
{
	/// <summary>
	/// Last quote
	/// </summary>
	[ComVisible(false)]
	public class DS_LastQuoteResult : IQuery
	{
		/// <summary>
		/// Virtual and used by the byte-array constructor, so a derived type's override governs
		/// which id the base constructor checks.
		/// </summary>
		public virtual byte MsgID { get { return (byte)CMD.LastQuoteResult; } }
		/// <summary>
		/// Built from Exchange and InstrumentIdentifier only. For example, "nse" and "abc" give
		/// "LASTQUOTE:NSEABC".
		/// </summary>
		public virtual string RefState { get { return ("LASTQUOTE:" + Exchange + InstrumentIdentifier).ToUpper(); } }
		public string Exchange { get; set; }
		public string InstrumentIdentifier { get; set; }
		public DateTime LastTradeTime { get; set; }
		public DateTime ServerTime { get; set; }
		public double AverageTradedPrice { get; set; }
		public double BuyPrice { get; set; }
		public double Close { get; set; }
		public double High { get; set; }
		public double Low { get; set; }
		public double Open { get; set; }
		public double LastTradePrice { get; set; }
		public double SellPrice { get; set; }
		public double Value { get; set; }
		public double PriceChange { get; set; }
		public double PriceChangePercentage { get; set; }
		public long BuyQty { get; set; }
		public long LastTradeQty { get; set; }
		public long OpenInterest { get; set; }
		public long QuotationLot { get; set; }
		public long SellQty { get; set; }
		public long TotalQtyTraded { get; set; }
		public long OpenInterestChange { get; set; }
		public bool PreOpen { get; set; }
		public string BackadjustedInstrumentIdentifier { get; set; }

		public DS_LastQuoteResult() { }

		public DS_LastQuoteResult(byte[] value, byte[] AES_key = null)
		{
			// Passes true, the same flag GetBytes gives CompletePacket.
			byte[] data = Factory.GetPacketBody(MsgID, value, AES_key, true);
			if(data != null)
			{
				BytesReader r = new BytesReader(data);
				Exchange = r.GetString();
				InstrumentIdentifier = r.GetString();
				LastTradeTime = r.GetDateTime();
				// ServerTime follows LastTradeTime directly; the greeks chain item has no such
				// field.
				ServerTime = r.GetDateTime();
				AverageTradedPrice = r.GetDouble();
				BuyPrice = r.GetDouble();
				Close = r.GetDouble();
				High = r.GetDouble();
				Low = r.GetDouble();
				Open = r.GetDouble();
				LastTradePrice = r.GetDouble();
				SellPrice = r.GetDouble();
				Value = r.GetDouble();
				PriceChange = r.GetDouble();
				PriceChangePercentage = r.GetDouble();
				BuyQty = r.GetLong();
				LastTradeQty = r.GetLong();
				OpenInterest = r.GetLong();
				QuotationLot = r.GetLong();
				SellQty = r.GetLong();
				TotalQtyTraded = r.GetLong();
				OpenInterestChange = r.GetLong();
				PreOpen = r.GetBool();
				// The back-adjusted identifier is the last field, so it is read only after every
				// number and the pre-open flag.
				BackadjustedInstrumentIdentifier = r.GetString();
			}
		}

		public byte[] GetBytes(byte[] AES_key = null)
		{
			BytesWriter w = new BytesWriter();
			w.SetData(Exchange);
			w.SetData(InstrumentIdentifier);
			w.SetData(LastTradeTime);
			w.SetData(ServerTime);
			w.SetData(AverageTradedPrice);
			w.SetData(BuyPrice);
			w.SetData(Close);
			w.SetData(High);
			w.SetData(Low);
			w.SetData(Open);
			w.SetData(LastTradePrice);
			w.SetData(SellPrice);
			w.SetData(Value);
			w.SetData(PriceChange);
			w.SetData(PriceChangePercentage);
			w.SetData(BuyQty);
			w.SetData(LastTradeQty);
			w.SetData(OpenInterest);
			w.SetData(QuotationLot);
			w.SetData(SellQty);
			w.SetData(TotalQtyTraded);
			w.SetData(OpenInterestChange);
			w.SetData(PreOpen);
			w.SetData(BackadjustedInstrumentIdentifier);
			return Factory.CompletePacket(MsgID, w.GetBytes(), AES_key, true);
		}
	}
}
