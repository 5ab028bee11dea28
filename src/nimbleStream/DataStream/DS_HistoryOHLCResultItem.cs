/*
 * Serializes one bar as a DateTime, four doubles and three longs in a fixed sequence:
 * LastTradeTime, Open, High, Low, Close, TradedQty, OpenInterest, QuotationLot. The constructor
 * reads them in that same sequence, so adding or moving a field must be done identically in both
 * places. When Factory.GetPacketBody returns null, every value stays at its default.
 */
using System;
using System.Runtime.InteropServices;

namespace nimbleStream.DataStream
{
	/// <summary>
	/// Historical bar
	/// </summary>
	[ComVisible(false)]
	public class DS_HistoryOHLCResultItem : IQuery
	{
		public byte MsgID { get { return (byte)CMD.HistoryOHLCResultItem; } }
		/// <summary>
		/// Always empty; bars are keyed only through the enclosing DS_HistoryOHLCResult.
		/// </summary>
		public string RefState { get { return string.Empty; } }
		public DateTime LastTradeTime { get; set; }
		public double Open { get; set; }
		public double High { get; set; }
		public double Low { get; set; }
		public double Close { get; set; }
		public long TradedQty { get; set; }
		public long OpenInterest { get; set; }
		public long QuotationLot { get; set; }

		public DS_HistoryOHLCResultItem() { }

		public DS_HistoryOHLCResultItem(byte[] value, byte[] AES_key = null)
		{
			byte[] data = Factory.GetPacketBody(MsgID, value, AES_key, false);
			if(data != null)
			{
				// Each read consumes the next value, so a mismatch with the write order shifts
				// every later field.
				BytesReader r = new BytesReader(data);
				LastTradeTime = r.GetDateTime();
				Open = r.GetDouble();
				High = r.GetDouble();
				Low = r.GetDouble();
				Close = r.GetDouble();
				TradedQty = r.GetLong();
				OpenInterest = r.GetLong();
				QuotationLot = r.GetLong();
			}
		}

		public byte[] GetBytes(byte[] AES_key = null)
		{
			BytesWriter w = new BytesWriter();
			w.SetData(LastTradeTime);
			w.SetData(Open);
			w.SetData(High);
			w.SetData(Low);
			w.SetData(Close);
			w.SetData(TradedQty);
			w.SetData(OpenInterest);
			w.SetData(QuotationLot);
			return Factory.CompletePacket(MsgID, w.GetBytes(), AES_key, false);
		}
	}
}
