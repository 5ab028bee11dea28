using System;
using System.Runtime.InteropServices;

namespace nimbleStream.DataStream
{
	/// <summary>
	/// Query which returns list of indicators available in data storage
	/// </summary>
	[ComVisible(false)]
	public class DS_FundamentalSupportedIndicatorsRequest : IQuery
	{
		/// <summary>
		/// MsgID
		/// </summary>
		public byte MsgID { get { return (byte)CMD.FundamentalSupportedIndicatorsRequest; } }
		/// <summary>
		/// RefState
		/// </summary>
		public string RefState { get { return ("FUNDAMENTALSUPPORTEDINDICATORS" + Instrument).ToUpper(); } }
		/// <summary>
		/// Instrument code for list of indicators
		/// </summary>
		public string Instrument { get; set; }

		/// <summary>
		/// Empty CTOR
		/// </summary>
		public DS_FundamentalSupportedIndicatorsRequest() { }

		/// <summary>
		/// Reads packet content from incoming array of bytes
		/// </summary>
		/// <param name="value">Array of bytes</param>
		public DS_FundamentalSupportedIndicatorsRequest(byte[] value, byte[] AES_key = null)
		{
			// Only the instrument code is carried; the RefState prefix is not sent and is rebuilt
			// from it on the receiving side.
			byte[] data = Factory.GetPacketBody(MsgID, value, AES_key, false);
			if(data != null)
			{
				BytesReader r = new BytesReader(data);

				Instrument = r.GetString();
			}
		}

		/// <summary>
		/// Returns full packet as array of bytes
		/// </summary>
		public byte[] GetBytes(byte[] AES_key = null)
		{
			BytesWriter w = new BytesWriter();

			// RefState is upper-cased, so "abc" and "ABC" give the same key
			// "FUNDAMENTALSUPPORTEDINDICATORSABC" even though the codes sent differ.
			w.SetData(Instrument);

			return Factory.CompletePacket(MsgID, w.GetBytes(), AES_key, false);
		}
	}
}
