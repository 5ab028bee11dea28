using System;
using System.Runtime.InteropServices;

namespace nimbleStream.DataStream
{
	/// <summary>
	/// Query which returns fundamentals data
	/// </summary>
	[ComVisible(false)]
	public class DS_FundamentalDataRequest : IQuery
	{
		/// <summary>
		/// MsgID
		/// </summary>
		public byte MsgID { get { return (byte)CMD.FundamentalDataRequest; } }
		/// <summary>
		/// RefState
		/// </summary>
		public string RefState { get { return ("FUNDAMENTALDATA:" + Instrument + FrequrencyCode + IndicatorCode).ToUpper(); } }
		/// <summary>
		/// Instrument code
		/// </summary>
		public string Instrument { get; set; }
		/// <summary>
		/// Frequrency code. Only "ANNUAL" and "QUARTERLY" are supported as valid frequrency codes
		/// </summary>
		public string FrequrencyCode { get; set; }
		/// <summary>
		/// Indicator code
		/// </summary>
		public string IndicatorCode { get; set; }

		/// <summary>
		/// Empty CTOR
		/// </summary>
		public DS_FundamentalDataRequest() { }

		/// <summary>
		/// Reads packet content from incoming array of bytes
		/// </summary>
		/// <param name="value">Array of bytes</param>
		public DS_FundamentalDataRequest(byte[] value, byte[] AES_key = null)
		{
			// Fields are read as instrument, frequency, indicator, the same order GetBytes writes
			// them.
			byte[] data = Factory.GetPacketBody(MsgID, value, AES_key, false);
			if(data != null)
			{
				BytesReader r = new BytesReader(data);

				Instrument = r.GetString();
				FrequrencyCode = r.GetString();
				IndicatorCode = r.GetString();
			}
		}

		/// <summary>
		/// Returns full packet as array of bytes
		/// </summary>
		public byte[] GetBytes(byte[] AES_key = null)
		{
			BytesWriter w = new BytesWriter();

			w.SetData(Instrument);
			// FrequrencyCode is sent as given; nothing here checks that it is "ANNUAL" or
			// "QUARTERLY".
			w.SetData(FrequrencyCode);
			w.SetData(IndicatorCode);

			return Factory.CompletePacket(MsgID, w.GetBytes(), AES_key, false);
		}
	}
}
