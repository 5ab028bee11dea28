/*
 * Holds one realtime bar for a snapshot subscription: identifiers, last trade time, open, high,
 * low and close, traded quantity and open interest, plus the periodicity and period that identify
 * the subscription. Fields are read and written in one fixed order with BytesReader and
 * BytesWriter. The key mirrors DS_RealtimeSnapshotRequest's key without the Unsubscribe flag, so
 * each bar can be matched to its subscription.
 */
using System;
using System.Runtime.InteropServices;

namespace nimbleStream.DataStream
{
	/// <summary>
	/// Realtime bar
	/// </summary>
	[ComVisible(false)]
	public class DS_RealtimeSnapshotResult : IQuery
	{
		public byte MsgID { get { return (byte)CMD.RealtimeSnapshotResult; } }
		/// <summary>
		/// For example, exchange "x", identifier "y" and period 5 give "REALTIMESNAPSHOT:XY", then
		/// the upper-cased periodicity name, then "5".
		/// </summary>
		public string RefState { get { return ("REALTIMESNAPSHOT:" + Exchange + InstrumentIdentifier + Periodicity + Period).ToUpper(); } }
		public string Exchange { get; set; }
		public string InstrumentIdentifier { get; set; }
		public string BackadjustedInstrumentIdentifier { get; set; }
		public DateTime LastTradeTime { get; set; }
		public double Open { get; set; }
		public double High { get; set; }
		public double Low { get; set; }
		public double Close { get; set; }
		public long TradedQty { get; set; }
		public long OpenInterest { get; set; }
		public PeriodicityType Periodicity { get; set; }
		public int Period { get; set; }

		public DS_RealtimeSnapshotResult() { }

		public DS_RealtimeSnapshotResult(byte[] value, byte[] AES_key = null)
		{
			// This result passes true to GetPacketBody. GetBytes passes the same value to
			// CompletePacket.
			byte[] data = Factory.GetPacketBody(MsgID, value, AES_key, true);
			if(data != null)
			{
				BytesReader r = new BytesReader(data);
				Exchange = r.GetString();
				InstrumentIdentifier = r.GetString();
				BackadjustedInstrumentIdentifier = r.GetString();
				LastTradeTime = r.GetDateTime();
				Open = r.GetDouble();
				High = r.GetDouble();
				Low = r.GetDouble();
				Close = r.GetDouble();
				TradedQty = r.GetLong();
				OpenInterest = r.GetLong();
				// The field order up to this point is the same as in DS_SnapshotResultItem. The
				// periodicity byte and the period int are appended after it.
				Periodicity = (PeriodicityType)r.GetByte();
				Period = r.GetInt();
			}
		}

		public byte[] GetBytes(byte[] AES_key = null)
		{
			BytesWriter w = new BytesWriter();
			w.SetData(Exchange);
			w.SetData(InstrumentIdentifier);
			w.SetData(BackadjustedInstrumentIdentifier);
			w.SetData(LastTradeTime);
			w.SetData(Open);
			w.SetData(High);
			w.SetData(Low);
			w.SetData(Close);
			w.SetData(TradedQty);
			w.SetData(OpenInterest);
			w.SetData((byte)Periodicity);
			w.SetData(Period);
			return Factory.CompletePacket(MsgID, w.GetBytes(), AES_key, true);
		}
	}
}
