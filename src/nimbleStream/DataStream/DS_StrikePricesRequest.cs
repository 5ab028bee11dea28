/*
 * Asks for strike prices for one option series. The body is five strings in order: exchange,
 * instrument type, product, expiry and option type.
 */
using System;
using System.Runtime.InteropServices;

namespace nimbleStream.DataStream
{
	/// <summary>
	/// Query which returns list of strike prices
	/// </summary>
	[ComVisible(false)]
	public class DS_StrikePricesRequest : IQuery
	{
		public byte MsgID { get { return (byte)CMD.StrikePricesRequest; } }
		/// <summary>
		/// The five fields are joined with no separator and upper-cased. For example, "x", "opt",
		/// "p", "1", "ce" gives "STRIKEPRICES:XOPTP1CE". A null field adds nothing.
		/// </summary>
		public string RefState { get { return ("STRIKEPRICES:" + Exchange + InstrumentType + Product + Expiry + OptionType).ToUpper(); } }
		public string Exchange { get; set; }
		public string InstrumentType { get; set; }
		public string Product { get; set; }
		public string Expiry { get; set; }
		public string OptionType { get; set; }

		public DS_StrikePricesRequest() { }

		public DS_StrikePricesRequest(byte[] value, byte[] AES_key = null)
		{
			byte[] data = Factory.GetPacketBody(MsgID, value, AES_key, false);
			// If GetPacketBody returns null, all five strings stay null.
			if (data != null)
			{
				BytesReader r = new BytesReader(data);
				Exchange = r.GetString();
				InstrumentType = r.GetString();
				Product = r.GetString();
				Expiry = r.GetString();
				OptionType = r.GetString();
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
			return Factory.CompletePacket(MsgID, w.GetBytes(), AES_key, false);
		}
	}
}
