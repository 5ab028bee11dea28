using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace nimbleStream.DataStream
{
	/// <summary>
	/// List item of packet which returns list of indicators available in data storage
	/// </summary>
	[ComVisible(false)]
	public class DS_FundamentalSupportedIndicatorsResultItem : IQuery
	{
		/// <summary>
		/// MsgID
		/// </summary>
		public byte MsgID { get { return (byte)CMD.FundamentalSupportedIndicatorsResultItem; } }
		/// <summary>
		/// RefState
		/// </summary>
		public string RefState { get { return string.Empty; } }
		/// <summary>
		/// Indicator code e.g.: GDP, TURDEF, GNY...
		/// </summary>
		public string IndicatorCode { get; set; }
		/// <summary>
		/// Indicator name
		/// </summary>
		public string IndicatorDescription { get; set; }
		/// <summary>
		/// True if indicator is annualy defined
		/// </summary>
		public bool FrequencyAnnual { get; set; }
		/// <summary>
		/// True if indicator is quarterly defined
		/// </summary>
		public bool FrequencyQuarterly { get; set; }

		/// <summary>
		/// Empty CTOR
		/// </summary>
		public DS_FundamentalSupportedIndicatorsResultItem() { }

		/// <summary>
		/// Reads packet content from incoming array of bytes
		/// </summary>
		/// <param name="value">Array of bytes</param>
		public DS_FundamentalSupportedIndicatorsResultItem(byte[] value, byte[] AES_key = null)
		{
			// The layout is code, description, annual flag, quarterly flag. There is no statement
			// field, unlike the general indicator item.
			byte[] data = Factory.GetPacketBody(MsgID, value, AES_key, false);
			if(data != null)
			{
				BytesReader r = new BytesReader(data);

				// Reads must follow the write order in GetBytes; a shifted field would misread the
				// booleans.
				IndicatorCode = r.GetString();
				IndicatorDescription = r.GetString();
				FrequencyAnnual = r.GetBool();
				FrequencyQuarterly = r.GetBool();
			}
		}

		/// <summary>
		/// Returns full packet as array of bytes
		/// </summary>
		public byte[] GetBytes(byte[] AES_key = null)
		{
			// Any change here must be made in the constructor as well, because both sides share
			// this order.
			BytesWriter w = new BytesWriter();
			w.SetData(IndicatorCode);
			w.SetData(IndicatorDescription);
			w.SetData(FrequencyAnnual);
			w.SetData(FrequencyQuarterly);
			return Factory.CompletePacket(MsgID, w.GetBytes(), AES_key, false);
		}
	}
}
