/*
 * Serializes the instrument list query as seven strings and one bool. GetBytes writes them in a
 * fixed order, with OnlyActive between StrikePrice and Search, and the byte-array constructor
 * reads them back in that same order. The fields keep their defaults when Factory.GetPacketBody
 * returns null.
 */
using System;
using System.Runtime.InteropServices;

namespace nimbleStream.DataStream
{
	/// <summary>
	/// Query which returns list of instruments
	/// </summary>
	[ComVisible(false)]
	public class DS_InstrumentsRequest : IQuery
	{
		public byte MsgID { get { return (byte)CMD.InstrumentsRequest; } }
		/// <summary>
		/// OnlyActive always contributes "TRUE" or "FALSE". For example, Exchange "x", OnlyActive
		/// true and the other strings null give "INSTRUMENTS:XTRUE".
		/// </summary>
		public string RefState { get { return ("INSTRUMENTS:" + Exchange + InstrumentType + Product + Expiry + OptionType + StrikePrice + OnlyActive + Search).ToUpper(); } }
		public string Exchange { get; set; }
		public string InstrumentType { get; set; }
		public string Product { get; set; }
		public string Expiry { get; set; }
		public string OptionType { get; set; }
		public string StrikePrice { get; set; }
		public bool OnlyActive { get; set; }
		public string Search { get; set; }

		public DS_InstrumentsRequest() { }

		public DS_InstrumentsRequest(byte[] value, byte[] AES_key = null)
		{
			byte[] data = Factory.GetPacketBody(MsgID, value, AES_key, false);
			if (data != null)
			{
				BytesReader r = new BytesReader(data);
				Exchange = r.GetString();
				InstrumentType = r.GetString();
				Product = r.GetString();
				Expiry = r.GetString();
				OptionType = r.GetString();
				StrikePrice = r.GetString();
				// The bool is read in the same slot it is written in GetBytes; moving it would
				// misread Search.
				OnlyActive = r.GetBool();
				Search = r.GetString();
			}
		}

		public byte[] GetBytes(byte[] AES_key = null)
		{
			BytesWriter w = new BytesWriter();
			w.SetData(Exchange);
			w.SetData(InstrumentType);
			w.SetData(Product);
			w.SetData(Expiry);
			w.SetData(OptionType);
			w.SetData(StrikePrice);
			w.SetData(OnlyActive);
			w.SetData(Search);
			return Factory.CompletePacket(MsgID, w.GetBytes(), AES_key, false);
		}
	}
}
