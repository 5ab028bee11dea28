/*
 * Serializes one instrument as eleven strings, from Identifier through UnderlyingAssetExpiry.
 * GetBytes writes them in the declared order and the byte-array constructor reads them in that
 * same order. Because every field is a string, a reordering would not fail but would silently land
 * values in the wrong properties. All fields stay null when Factory.GetPacketBody returns null.
 */
using System;
using System.Runtime.InteropServices;

namespace nimbleStream.DataStream
{
	/// <summary>
	/// List item of the instruments packet
	/// </summary>
	[ComVisible(false)]
	public class DS_InstrumentsResultItem : IQuery
	{
		public byte MsgID { get { return (byte)CMD.InstrumentsResultItem; } }
		/// <summary>
		/// Always empty; items are keyed only through the enclosing DS_InstrumentsResult.
		/// </summary>
		public string RefState { get { return string.Empty; } }
		public string Identifier { get; set; }
		public string Name { get; set; }
		public string IndexName { get; set; }
		public string Product { get; set; }
		public string ProductMonth { get; set; }
		public string Expiry { get; set; }
		public string OptionType { get; set; }
		public string StrikePrice { get; set; }
		public string PriceQuotationUnit { get; set; }
		public string UnderlyingAsset { get; set; }
		public string UnderlyingAssetExpiry { get; set; }

		public DS_InstrumentsResultItem() { }

		public DS_InstrumentsResultItem(byte[] value, byte[] AES_key = null)
		{
			byte[] data = Factory.GetPacketBody(MsgID, value, AES_key, false);
			if (data != null)
			{
				// Reads follow the exact order of the SetData calls in GetBytes.
				BytesReader r = new BytesReader(data);
				Identifier = r.GetString();
				Name = r.GetString();
				IndexName = r.GetString();
				Product = r.GetString();
				ProductMonth = r.GetString();
				Expiry = r.GetString();
				OptionType = r.GetString();
				StrikePrice = r.GetString();
				PriceQuotationUnit = r.GetString();
				UnderlyingAsset = r.GetString();
				UnderlyingAssetExpiry = r.GetString();
			}
		}

		public byte[] GetBytes(byte[] AES_key = null)
		{
			BytesWriter w = new BytesWriter();
			w.SetData(Identifier);
			w.SetData(Name);
			w.SetData(IndexName);
			w.SetData(Product);
			w.SetData(ProductMonth);
			w.SetData(Expiry);
			w.SetData(OptionType);
			w.SetData(StrikePrice);
			w.SetData(PriceQuotationUnit);
			w.SetData(UnderlyingAsset);
			w.SetData(UnderlyingAssetExpiry);
			return Factory.CompletePacket(MsgID, w.GetBytes(), AES_key, false);
		}
	}
}
