/*
 * Serializes one tick as LastTradeTime, LastTradePrice, TradedQty, BuyPrice, BuyQty, SellPrice,
 * SellQty, OpenInterest and QuotationLot, with prices as doubles and quantities as longs. The
 * constructor reads exactly that sequence, so reordering one side shifts every later value. All
 * fields keep their defaults when Factory.GetPacketBody returns null.
 */
using System;
using System.Runtime.InteropServices;

namespace nimbleStream.DataStream
{
	/// <summary>
	/// Historical tick
	/// </summary>
	[ComVisible(false)]
	public class DS_HistoryTickResultItem : IQuery
	{
		public byte MsgID { get { return (byte)CMD.HistoryTickResultItem; } }
		/// <summary>
		/// Always empty; ticks are keyed only through the enclosing DS_HistoryTickResult.
		/// </summary>
		public string RefState { get { return string.Empty; } }
		public DateTime LastTradeTime { get; set; }
		public double LastTradePrice { get; set; }
		public long TradedQty { get; set; }
		public double BuyPrice { get; set; }
		public long BuyQty { get; set; }
		public double SellPrice { get; set; }
		public long SellQty { get; set; }
		public long OpenInterest { get; set; }
		public long QuotationLot { get; set; }

		public DS_HistoryTickResultItem() { }

		public DS_HistoryTickResultItem(byte[] value, byte[] AES_key = null)
		{
			byte[] data = Factory.GetPacketBody(MsgID, value, AES_key, false);
			if(data != null)
			{
				// Prices and quantities alternate here, so a swapped pair would read a double's
				// bytes as a long.
				BytesReader r = new BytesReader(data);
				LastTradeTime = r.GetDateTime();
				LastTradePrice = r.GetDouble();
				TradedQty = r.GetLong();
				BuyPrice = r.GetDouble();
				BuyQty = r.GetLong();
				SellPrice = r.GetDouble();
				SellQty = r.GetLong();
				OpenInterest = r.GetLong();
				QuotationLot = r.GetLong();
			}
		}

		public byte[] GetBytes(byte[] AES_key = null)
		{
			BytesWriter w = new BytesWriter();
			w.SetData(LastTradeTime);
			w.SetData(LastTradePrice);
			w.SetData(TradedQty);
			w.SetData(BuyPrice);
			w.SetData(BuyQty);
			w.SetData(SellPrice);
			w.SetData(SellQty);
			w.SetData(OpenInterest);
			w.SetData(QuotationLot);
			return Factory.CompletePacket(MsgID, w.GetBytes(), AES_key, false);
		}
	}
}
