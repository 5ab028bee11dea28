/*
 * Serializes the history query that both the bar and tick results embed. GetBytes writes nine
 * fields in order, and the constructor reads them back in the same order. Periodicity travels as a
 * single byte and is cast back to HistoryType, and From and To use the nullable date overloads.
 */
using System;
using System.Runtime.InteropServices;

namespace nimbleStream.DataStream
{
	/// <summary>
	/// History query
	/// </summary>
	[ComVisible(false)]
	public class DS_HistoryRequest : IQuery
	{
		public byte MsgID { get { return (byte)CMD.HistoryRequest; } }
		/// <summary>
		/// Every field is joined with no separator. The enum and bool values appear by name, so an
		/// IsShortIdentifier of false adds "FALSE" after upper-casing, and a null From or To adds
		/// nothing.
		/// </summary>
		public string RefState { get { return ("HISTORY:" + Exchange + InstrumentIdentifier + Periodicity + Period + Max + From + To + UserState + IsShortIdentifier).ToUpper(); } }
		public string Exchange { get; set; }
		public string InstrumentIdentifier { get; set; }
		public HistoryType Periodicity { get; set; }
		public int Period { get; set; }
		public int Max { get; set; }
		public DateTime? From { get; set; }
		public DateTime? To { get; set; }
		public string UserState { get; set; }
		public bool IsShortIdentifier { get; set; }

		public DS_HistoryRequest() { }

		public DS_HistoryRequest(byte[] value, byte[] AES_key = null)
		{
			byte[] data = Factory.GetPacketBody(MsgID, value, AES_key, false);
			if(data != null)
			{
				BytesReader r = new BytesReader(data);
				Exchange = r.GetString();
				InstrumentIdentifier = r.GetString();
				// The byte is cast straight to HistoryType with no range check.
				Periodicity = (HistoryType)r.GetByte();
				Period = r.GetInt();
				Max = r.GetInt();
				From = r.GetNullableDateTime();
				To = r.GetNullableDateTime();
				UserState = r.GetString();
				IsShortIdentifier = r.GetBool();
			}
		}

		public byte[] GetBytes(byte[] AES_key = null)
		{
			BytesWriter w = new BytesWriter();
			w.SetData(Exchange);
			w.SetData(InstrumentIdentifier);
			// Only a byte is written, so HistoryType values must fit in 0 to 255 to survive the
			// round trip.
			w.SetData((byte)Periodicity);
			w.SetData(Period);
			w.SetData(Max);
			w.SetData(From);
			w.SetData(To);
			w.SetData(UserState);
			w.SetData(IsShortIdentifier);
			return Factory.CompletePacket(MsgID, w.GetBytes(), AES_key, false);
		}
	}
}
