/*
 * Serializes the exchange snapshot query as seven fields. GetBytes writes them in a fixed order
 * and the byte-array constructor reads them back in that same order. Period, From and To use the
 * nullable read and write overloads, so a missing value survives the round trip.
 */
using System;
using System.Runtime.InteropServices;

namespace nimbleStream.DataStream
{
	/// <summary>
	/// Exchange snapshot query
	/// </summary>
	[ComVisible(false)]
	public class DS_ExchangeSnapshotRequest : IQuery
	{
		public byte MsgID { get { return (byte)CMD.ExchangeSnapshotRequest; } }
		/// <summary>
		/// Null strings and nullable values with no value add nothing, and dates are formatted by
		/// DateTime.ToString under the current culture. For example, Exchange "abc", Periodicity
		/// "minute" and every other field null give "EXCHANGESNAPSHOT:ABCMINUTE".
		/// </summary>
		public string RefState { get { return ("EXCHANGESNAPSHOT:" + Exchange + Periodicity + Period + InstrumentType + From + To + Search).ToUpper(); } }
		public string Exchange { get; set; }
		public string Periodicity { get; set; }
		public int? Period { get; set; }
		public string InstrumentType { get; set; }
		public DateTime? From { get; set; }
		public DateTime? To { get; set; }
		public string Search { get; set; }

		public DS_ExchangeSnapshotRequest() { }

		public DS_ExchangeSnapshotRequest(byte[] value, byte[] AES_key = null)
		{
			byte[] data = Factory.GetPacketBody(MsgID, value, AES_key, false);
			if(data != null)
			{
				BytesReader r = new BytesReader(data);
				Exchange = r.GetString();
				Periodicity = r.GetString();
				// Period is read with the nullable overload to mirror the nullable write in
				// GetBytes.
				Period = r.GetNullableInt();
				InstrumentType = r.GetString();
				From = r.GetNullableDateTime();
				To = r.GetNullableDateTime();
				Search = r.GetString();
			}
		}

		public byte[] GetBytes(byte[] AES_key = null)
		{
			BytesWriter w = new BytesWriter();
			w.SetData(Exchange);
			w.SetData(Periodicity);
			w.SetData(Period);
			w.SetData(InstrumentType);
			w.SetData(From);
			w.SetData(To);
			w.SetData(Search);
			return Factory.CompletePacket(MsgID, w.GetBytes(), AES_key, false);
		}
	}
}
