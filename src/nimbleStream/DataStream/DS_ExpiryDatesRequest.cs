/*
 * Serializes the expiry date query as four strings: Exchange, InstrumentType, Product and Search.
 * They are written and read in that exact order, so a change on one side must be mirrored on the
 * other. The fields stay null when Factory.GetPacketBody returns null.
 */
using System;
using System.Runtime.InteropServices;

namespace nimbleStream.DataStream
{
	/// <summary>
	/// Query which returns list of expiry dates
	/// </summary>
	[ComVisible(false)]
	public class DS_ExpiryDatesRequest : IQuery
	{
		public byte MsgID { get { return (byte)CMD.ExpiryDatesRequest; } }
		/// <summary>
		/// Null fields add nothing: Exchange "x" and Product "fut" with the rest null give
		/// "EXPIRYDATES:XFUT".
		/// </summary>
		public string RefState { get { return ("EXPIRYDATES:" + Exchange + InstrumentType + Product + Search).ToUpper(); } }
		public string Exchange { get; set; }
		public string InstrumentType { get; set; }
		public string Product { get; set; }
		public string Search { get; set; }

		public DS_ExpiryDatesRequest() { }

		public DS_ExpiryDatesRequest(byte[] value, byte[] AES_key = null)
		{
			byte[] data = Factory.GetPacketBody(MsgID, value, AES_key, false);
			if (data != null)
			{
				BytesReader r = new BytesReader(data);
				Exchange = r.GetString();
				InstrumentType = r.GetString();
				Product = r.GetString();
				Search = r.GetString();
			}
		}

		public byte[] GetBytes(byte[] AES_key = null)
		{
			BytesWriter w = new BytesWriter();
			w.SetData(Exchange);
			w.SetData(InstrumentType);
			w.SetData(Product);
			w.SetData(Search);
			return Factory.CompletePacket(MsgID, w.GetBytes(), AES_key, false);
		}
	}
}
