/*
 * Holds the account's general limits and converts them to and from a packet: hourly and monthly
 * bandwidth and call allowances, an enabled flag and an optional expiration. The four longs, the
 * bool and the nullable DateTime are written and read in one fixed order.
 */
using System;
using System.Runtime.InteropServices;

namespace nimbleStream.DataStream
{
	/// <summary>
	/// General limitations of the account
	/// </summary>
	[ComVisible(false)]
	public class DS_LimitationGeneralParams : IQuery
	{
		public byte MsgID { get { return (byte)CMD.LimitationGeneralParams; } }
		public string RefState { get { return string.Empty; } }
		public long AllowedBandwidthPerHour { get; set; }
		public long AllowedCallsPerHour { get; set; }
		public long AllowedBandwidthPerMonth { get; set; }
		public long AllowedCallsPerMonth { get; set; }
		public bool Enabled { get; set; }
		/// <summary>
		/// Nullable, so it is read with GetNullableDateTime and written through SetData with a
		/// DateTime? argument; the two must stay paired.
		/// </summary>
		public DateTime? ExpirationDate { get; set; }

		public DS_LimitationGeneralParams() { }

		public DS_LimitationGeneralParams(byte[] value, byte[] AES_key = null)
		{
			// With no body, every limit stays 0, Enabled stays false and ExpirationDate stays
			// null.
			byte[] data = Factory.GetPacketBody(MsgID, value, AES_key, false);
			if (data != null)
			{
				BytesReader r = new BytesReader(data);
				AllowedBandwidthPerHour = r.GetLong();
				AllowedCallsPerHour = r.GetLong();
				AllowedBandwidthPerMonth = r.GetLong();
				AllowedCallsPerMonth = r.GetLong();
				Enabled = r.GetBool();
				ExpirationDate = r.GetNullableDateTime();
			}
		}

		public byte[] GetBytes(byte[] AES_key = null)
		{
			BytesWriter w = new BytesWriter();
			w.SetData(AllowedBandwidthPerHour);
			w.SetData(AllowedCallsPerHour);
			w.SetData(AllowedBandwidthPerMonth);
			w.SetData(AllowedCallsPerMonth);
			w.SetData(Enabled);
			w.SetData(ExpirationDate);
			return Factory.CompletePacket(MsgID, w.GetBytes(), AES_key, false);
		}
	}
}
