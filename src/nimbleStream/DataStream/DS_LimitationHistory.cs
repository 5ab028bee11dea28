/*
 * Carries the account's history-request limits: which bar periodicities are enabled (week, month,
 * day, tick, and a fixed set of hour and minute intervals) and three maximum counts. The byte
 * constructor unwraps a packet with Factory.GetPacketBody and reads each field with BytesReader.
 * GetBytes writes the same fields with BytesWriter and wraps them with Factory.CompletePacket.
 * Fields are read back purely by position, so the read sequence and the write sequence must stay
 * aligned field for field.
 */
using System;
using System.Runtime.InteropServices;

namespace nimbleStream.DataStream
{
	/// <summary>
	/// Limitations of history requests
	/// </summary>
	[ComVisible(false)]
	public class DS_LimitationHistory : IQuery
	{
		public byte MsgID { get { return (byte)CMD.LimitationHistory; } }
		/// <summary>
		/// Empty reference key. DS_LimitationResult builds this object from the fifth block of its
		/// own body.
		/// </summary>
		public string RefState { get { return string.Empty; } }
		public bool WeekEnabled { get; set; }
		public bool MonthEnabled { get; set; }
		public bool DayEnabled { get; set; }
		public bool TickEnabled { get; set; }
		/// <summary>
		/// The three int limits sit on the wire between the four leading flags and the hour flags,
		/// not after all the flags.
		/// </summary>
		public int MaxEOD { get; set; }
		public int MaxIntraday { get; set; }
		public int MaxTicks { get; set; }
		public bool Hour_12Enabled { get; set; }
		public bool Hour_1Enabled { get; set; }
		public bool Hour_2Enabled { get; set; }
		public bool Hour_3Enabled { get; set; }
		public bool Hour_4Enabled { get; set; }
		public bool Hour_6Enabled { get; set; }
		public bool Hour_8Enabled { get; set; }
		public bool Minute_1Enabled { get; set; }
		public bool Minute_2Enabled { get; set; }
		public bool Minute_3Enabled { get; set; }
		public bool Minute_4Enabled { get; set; }
		public bool Minute_5Enabled { get; set; }
		public bool Minute_6Enabled { get; set; }
		public bool Minute_10Enabled { get; set; }
		public bool Minute_12Enabled { get; set; }
		public bool Minute_15Enabled { get; set; }
		public bool Minute_20Enabled { get; set; }
		public bool Minute_30Enabled { get; set; }

		public DS_LimitationHistory() { }

		public DS_LimitationHistory(byte[] value, byte[] AES_key = null)
		{
			// If GetPacketBody returns null, every property keeps its default of false or 0.
			byte[] data = Factory.GetPacketBody(MsgID, value, AES_key, false);
			if (data != null)
			{
				// The read order is four bools, three ints, seven hour flags, then eleven minute
				// flags. A new field needs its read here and its write in GetBytes at the same
				// position.
				BytesReader r = new BytesReader(data);
				WeekEnabled = r.GetBool();
				MonthEnabled = r.GetBool();
				DayEnabled = r.GetBool();
				TickEnabled = r.GetBool();
				MaxEOD = r.GetInt();
				MaxIntraday = r.GetInt();
				MaxTicks = r.GetInt();
				Hour_12Enabled = r.GetBool();
				Hour_1Enabled = r.GetBool();
				Hour_2Enabled = r.GetBool();
				Hour_3Enabled = r.GetBool();
				Hour_4Enabled = r.GetBool();
				Hour_6Enabled = r.GetBool();
				Hour_8Enabled = r.GetBool();
				Minute_1Enabled = r.GetBool();
				Minute_2Enabled = r.GetBool();
				Minute_3Enabled = r.GetBool();
				Minute_4Enabled = r.GetBool();
				Minute_5Enabled = r.GetBool();
				Minute_6Enabled = r.GetBool();
				Minute_10Enabled = r.GetBool();
				Minute_12Enabled = r.GetBool();
				Minute_15Enabled = r.GetBool();
				Minute_20Enabled = r.GetBool();
				Minute_30Enabled = r.GetBool();
			}
		}

		public byte[] GetBytes(byte[] AES_key = null)
		{
			BytesWriter w = new BytesWriter();
			w.SetData(WeekEnabled);
			w.SetData(MonthEnabled);
			w.SetData(DayEnabled);
			w.SetData(TickEnabled);
			w.SetData(MaxEOD);
			w.SetData(MaxIntraday);
			w.SetData(MaxTicks);
			w.SetData(Hour_12Enabled);
			w.SetData(Hour_1Enabled);
			w.SetData(Hour_2Enabled);
			w.SetData(Hour_3Enabled);
			w.SetData(Hour_4Enabled);
			w.SetData(Hour_6Enabled);
			w.SetData(Hour_8Enabled);
			w.SetData(Minute_1Enabled);
			w.SetData(Minute_2Enabled);
			w.SetData(Minute_3Enabled);
			w.SetData(Minute_4Enabled);
			w.SetData(Minute_5Enabled);
			w.SetData(Minute_6Enabled);
			w.SetData(Minute_10Enabled);
			w.SetData(Minute_12Enabled);
			w.SetData(Minute_15Enabled);
			w.SetData(Minute_20Enabled);
			w.SetData(Minute_30Enabled);
			// The final false argument matches the one in the constructor's GetPacketBody call.
			// Both sides must agree for a round trip to work.
			return Factory.CompletePacket(MsgID, w.GetBytes(), AES_key, false);
		}
	}
}
