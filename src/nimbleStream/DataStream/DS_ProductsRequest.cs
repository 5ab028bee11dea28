/*
 * Asks for a product list filtered by exchange, instrument type and search text. These are written
 * and read as three strings in that order.
 */
using System;
using System.Runtime.InteropServices;

namespace nimbleStream.DataStream
{
	/// <summary>
	/// Query which returns list of products
	/// </summary>
	[ComVisible(false)]
	public class DS_ProductsRequest : IQuery
	{
		public byte MsgID { get { return (byte)CMD.ProductsRequest; } }
		/// <summary>
		/// The key joins the three filters with no separator and upper-cases them. For example,
		/// "x", "fut" and "ab" give "PRODUCTS:XFUTAB". A null filter adds nothing to the key.
		/// </summary>
		public string RefState { get { return ("PRODUCTS:" + Exchange + InstrumentType + Search).ToUpper(); } }
		public string Exchange { get; set; }
		public string InstrumentType { get; set; }
		public string Search { get; set; }

		public DS_ProductsRequest() { }

		public DS_ProductsRequest(byte[] value, byte[] AES_key = null)
		{
			byte[] data = Factory.GetPacketBody(MsgID, value, AES_key, false);
			if (data != null)
			{
				BytesReader r = new BytesReader(data);
				Exchange = r.GetString();
				InstrumentType = r.GetString();
				Search = r.GetString();
			}
		}

		public byte[] GetBytes(byte[] AES_key = null)
		{
			BytesWriter w = new BytesWriter();
			w.SetData(Exchange);
			w.SetData(InstrumentType);
			w.SetData(Search);
			return Factory.CompletePacket(MsgID, w.GetBytes(), AES_key, false);
		}
	}
}
