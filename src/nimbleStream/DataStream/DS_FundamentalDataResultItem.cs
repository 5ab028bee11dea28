using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace nimbleStream.DataStream
{
	/// <summary>
	/// List item of DS_FundamentalDataResult packet
	/// </summary>
	[ComVisible(false)]
	public class DS_FundamentalDataResultItem : IQuery
	{
		/// <summary>
		/// MsgID
		/// </summary>
		public byte MsgID { get { return (byte)CMD.FundamentalDataResultItem; } }
		/// <summary>
		/// RefState
		/// </summary>
		public string RefState { get { return string.Empty; } }
		/// <summary>
		/// Frequrency code
		/// </summary>
		public string FrequrencyCode { get; set; }
		/// <summary>
		/// Indicator code
		/// </summary>
		public string IndicatorCode { get; set; }
		/// <summary>
		/// Period on which is fundamental datum
		/// </summary>
		public DateTime Period { get; set; }
		/// <summary>
		/// Standalone value
		/// </summary>
		public double Standalone { get; set; }
		/// <summary>
		/// Consolidated value
		/// </summary>
		public double Consolidated { get; set; }

		/// <summary>
		/// Empty CTOR
		/// </summary>
		public DS_FundamentalDataResultItem() { }

		/// <summary>
		/// Reads packet content from incoming array of bytes
		/// </summary>
		/// <param name="value">Array of bytes</param>
		public DS_FundamentalDataResultItem(byte[] value, byte[] AES_key = null)
		{
			byte[] data = Factory.GetPacketBody(MsgID, value, AES_key, false);
			if(data != null)
			{
				BytesReader r = new BytesReader(data);

				FrequrencyCode = r.GetString();
				IndicatorCode = r.GetString();
				// Period travels as text, so the write format and this parsing must agree.
				Period = Factory.ParseDateSpec(r.GetString());
				Standalone = r.GetDouble();
				Consolidated = r.GetDouble();
			}
		}

		/// <summary>
		/// Returns full packet as array of bytes
		/// </summary>
		public byte[] GetBytes(byte[] AES_key = null)
		{
			BytesWriter w = new BytesWriter();

			w.SetData(FrequrencyCode);
			w.SetData(IndicatorCode);
			// The invariant culture and fixed pattern keep the text independent of the local
			// culture, e.g. "3/31/2020 12:00:00 AM". Sub-second parts and the time zone kind are
			// lost.
			w.SetData(Period.ToString("M/d/yyyy h:mm:ss tt", System.Globalization.CultureInfo.InvariantCulture));
			// Standalone comes before Consolidated; swapping them would exchange the two values
			// silently, since both are doubles.
			w.SetData(Standalone);
			w.SetData(Consolidated);

			return Factory.CompletePacket(MsgID, w.GetBytes(), AES_key, false);
		}
	}
}
