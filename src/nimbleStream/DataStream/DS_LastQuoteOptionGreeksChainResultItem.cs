/*
 * Carries one contract of an option-greeks chain and converts it to and from a packet: its quote
 * fields (prices, quantities, open interest and a pre-open flag) followed by sixteen further
 * double values. The constructor reads exactly the sequence GetBytes writes: two strings, a
 * DateTime, eleven doubles, seven longs, a bool, then the sixteen doubles. Any added, removed or
 * reordered field must therefore change in both places.
 */
using System;
using System.Runtime.InteropServices;

namespace nimbleStream.DataStream
{
	/// <summary>
	/// Option chain greeks item
	/// </summary>
	[ComVisible(false)]
	public class DS_LastQuoteOptionGreeksChainResultItem : IQuery
	{
		public byte MsgID { get { return (byte)CMD.LastQuoteOptionGreeksChainResultItem; } }
		/// <summary>
		/// Empty for every item, so items cannot be told apart by key; the containing
		/// DS_LastQuoteOptionGreeksChainResult supplies the key instead.
		/// </summary>
		public string RefState { get { return string.Empty; } }
		public string Exchange { get; set; }
		public string InstrumentIdentifier { get; set; }
		/// <summary>
		/// Read right after the two strings. There is no ServerTime here, unlike
		/// DS_LastQuoteResult, so the two layouts are not interchangeable.
		/// </summary>
		public DateTime LastTradeTime { get; set; }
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
		public double Charm { get; set; }
		public double Color { get; set; }
		public double DTR { get; set; }
		public double Delta { get; set; }
		public double Gamma { get; set; }
		public double IV { get; set; }
		public double IVVwap { get; set; }
		public double Speed { get; set; }
		public double Theta { get; set; }
		public double ThetaGammaRatio { get; set; }
		public double ThetaVegaRatio { get; set; }
		public double Vanna { get; set; }
		public double Vega { get; set; }
		public double Veta { get; set; }
		public double Volga { get; set; }
		public double Zomma { get; set; }

		public DS_LastQuoteOptionGreeksChainResultItem() { }

		public DS_LastQuoteOptionGreeksChainResultItem(byte[] value, byte[] AES_key = null)
		{
			// Passes false as the last argument, matching GetBytes, while
			// DS_LastQuoteOptionGreeksResult passes true. Each type's two directions must use the
			// same flag.
			byte[] data = Factory.GetPacketBody(MsgID, value, AES_key, false);
			if(data != null)
			{
				BytesReader r = new BytesReader(data);
				Exchange = r.GetString();
				InstrumentIdentifier = r.GetString();
				LastTradeTime = r.GetDateTime();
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
				// The single bool sits between the quantity longs and the doubles from Charm on,
				// so misplacing it shifts every later value.
				PreOpen = r.GetBool();
				Charm = r.GetDouble();
				Color = r.GetDouble();
				DTR = r.GetDouble();
				Delta = r.GetDouble();
				Gamma = r.GetDouble();
				IV = r.GetDouble();
				IVVwap = r.GetDouble();
				Speed = r.GetDouble();
				Theta = r.GetDouble();
				ThetaGammaRatio = r.GetDouble();
				ThetaVegaRatio = r.GetDouble();
				Vanna = r.GetDouble();
				Vega = r.GetDouble();
				Veta = r.GetDouble();
				Volga = r.GetDouble();
				Zomma = r.GetDouble();
			}
		}

		/// <summary>
		/// Writes 2 strings, 1 DateTime, 11 doubles, 7 longs, 1 bool and 16 doubles, the same
		/// sequence the byte-array constructor reads.
		/// </summary>
		public byte[] GetBytes(byte[] AES_key = null)
		{
			BytesWriter w = new BytesWriter();
			w.SetData(Exchange);
			w.SetData(InstrumentIdentifier);
			w.SetData(LastTradeTime);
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
			w.SetData(Charm);
			w.SetData(Color);
			w.SetData(DTR);
			w.SetData(Delta);
			w.SetData(Gamma);
			w.SetData(IV);
			w.SetData(IVVwap);
			w.SetData(Speed);
			w.SetData(Theta);
			w.SetData(ThetaGammaRatio);
			w.SetData(ThetaVegaRatio);
			w.SetData(Vanna);
			w.SetData(Vega);
			w.SetData(Veta);
			w.SetData(Volga);
			w.SetData(Zomma);
			return Factory.CompletePacket(MsgID, w.GetBytes(), AES_key, false);
		}
	}
}
