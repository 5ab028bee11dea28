/*
 * Builds and parses a query for the last quotes of several instruments on one exchange, with a
 * flag for short identifiers. The body holds Exchange, an identifier count, that many identifier
 * strings, and the flag last. The flag can therefore only be read after the loop has consumed
 * every identifier.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace nimbleStream.DataStream
{
	/// <summary>
	/// Last quotes query
	/// </summary>
	[ComVisible(false)]
	public class DS_LastQuoteArrayRequest : IQuery
	{
		public byte MsgID { get { return (byte)CMD.LastQuoteArrayRequest; } }
		/// <summary>
		/// The flag is appended as "True" or "False" before upper-casing. For example, exchange
		/// "nse" with no identifiers and the flag set gives "LASTQUOTEARRAY:NSETRUE".
		/// </summary>
		public string RefState { get { return ("LASTQUOTEARRAY:" + Exchange + (InstrumentIdentifiers == null ? string.Empty : string.Join(",", InstrumentIdentifiers)) + IsShortIdentifiers).ToUpper(); } }
		public string Exchange { get; set; }
		public List<DS_StringType> InstrumentIdentifiers { get; set; }
		public bool IsShortIdentifiers { get; set; }

		public DS_LastQuoteArrayRequest() { }

		public DS_LastQuoteArrayRequest(byte[] value, byte[] AES_key = null)
		{
			byte[] data = Factory.GetPacketBody(MsgID, value, AES_key, false);
			if(data != null)
			{
				BytesReader r = new BytesReader(data);
				Exchange = r.GetString();
				InstrumentIdentifiers = new List<DS_StringType>();
				for (int remaining = r.GetInt(); remaining > 0; remaining--)
					InstrumentIdentifiers.Add(new DS_StringType { Value = r.GetString() });
				IsShortIdentifiers = r.GetBool();
			}
		}

		public byte[] GetBytes(byte[] AES_key = null)
		{
			BytesWriter w = new BytesWriter();
			w.SetData(Exchange);
			// Null identifiers go out as count 0 and come back as an empty list.
			w.SetData(InstrumentIdentifiers == null ? 0 : InstrumentIdentifiers.Count);
			if (InstrumentIdentifiers != null)
				foreach (DS_StringType item in InstrumentIdentifiers)
					w.SetData(item.Value);
			w.SetData(IsShortIdentifiers);
			return Factory.CompletePacket(MsgID, w.GetBytes(), AES_key, false);
		}
	}
}
