using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace nimbleStream.DataStream
{
	/// <summary>
	/// List item of DS_FundametalIndicatorsResult packet
	/// </summary>
	[ComVisible(false)]
	public class DS_FundamentalIndicatorsResultItem : IQuery
	{
		/// <summary>
		/// MsgID
		/// </summary>
		public byte MsgID { get { return (byte)CMD.FundamentalIndicatorsResultItem; } }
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
		public string IndicatorName { get; set; }
		/// <summary>
		/// Statement on which is indicator defined
		/// </summary>
		public string Statement { get; set; }
		/// <summary>
		/// If indicator is annualy available
		/// </summary>
		public bool FrequencyAnnual { get; set; }
		/// <summary>
		/// If indicator is quarterly available
		/// </summary>
		public bool FrequencyQuarterly { get; set; }

		/// <summary>
		/// Empty CTOR
		/// </summary>
		public DS_FundamentalIndicatorsResultItem() { }

		/// <summary>
		/// Reads packet content from incoming array of bytes
		/// </summary>
		/// <param name="value">Array of bytes</param>
		public DS_FundamentalIndicatorsResultItem(byte[] value, byte[] AES_key = null)
		{
			// Items sit inside an already decrypted outer packet, so the key is normally not
			// passed here.
			byte[] data = Factory.GetPacketBody(MsgID, value, AES_key, false);
			if(data != null)
			{
				BytesReader r = new BytesReader(data);
				// Fields are read in fixed order: code, name, statement, annual flag, quarterly
				// flag. It must match GetBytes exactly.
				IndicatorCode = r.GetString();
				IndicatorName = r.GetString();
				Statement = r.GetString();
				FrequencyAnnual = r.GetBool();
				FrequencyQuarterly = r.GetBool();
			}
		}

		/// <summary>
		/// Returns full packet as array of bytes
		/// </summary>
		public byte[] GetBytes(byte[] AES_key = null)
		{
			BytesWriter w = new BytesWriter();

			// Changing this order or adding a field breaks items from the other side that still
			// use the five-field layout.
			w.SetData(IndicatorCode); //<Indicator code>
			w.SetData(IndicatorName); //<Indicator name>
			w.SetData(Statement); //<Statement identifier on which is indicator defined>
			w.SetData(FrequencyAnnual); //<If indicator is annualy available>
			w.SetData(FrequencyQuarterly); //<If indicator is quarterly available>

			return Factory.CompletePacket(MsgID, w.GetBytes(), AES_key, false);
		}
	}
}
