/*
 * Builds and parses a query for the last option greeks of several tokens on one exchange. Tokens
 * travel as a count followed by that many strings.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace nimbleStream.DataStream
{
	/// <summary>
	/// Last option greeks array query
	/// </summary>
	[ComVisible(false)]
	public class DS_LastQuoteArrayOptionGreeksRequest : IQuery
	{
		public byte MsgID { get { return (byte)CMD.LastQuoteArrayOptionGreeksRequest; } }
		/// <summary>
		/// A null token list adds nothing to the key. Otherwise each token's string form is joined
		/// with commas before the whole key is upper-cased.
		/// </summary>
		public string RefState { get { return ("LASTQUOTEARRAYOPTIONGREEKS:" + Exchange + (Tokens == null ? string.Empty : string.Join(",", Tokens))).ToUpper(); } }
		public string Exchange { get; set; }
		public List<DS_StringType> Tokens { get; set; }

		public DS_LastQuoteArrayOptionGreeksRequest() { }

		public DS_LastQuoteArrayOptionGreeksRequest(byte[] value, byte[] AES_key = null)
		{
			byte[] data = Factory.GetPacketBody(MsgID, value, AES_key, false);
			if(data != null)
			{
				BytesReader r = new BytesReader(data);
				Exchange = r.GetString();
				Tokens = new List<DS_StringType>();
				// A count of zero or less yields an empty list rather than null.
				for (int remaining = r.GetInt(); remaining > 0; remaining--)
					Tokens.Add(new DS_StringType { Value = r.GetString() });
			}
		}

		public byte[] GetBytes(byte[] AES_key = null)
		{
			BytesWriter w = new BytesWriter();
			w.SetData(Exchange);
			// A null list is sent as count 0, so it reads back as an empty list.
			w.SetData(Tokens == null ? 0 : Tokens.Count);
			if (Tokens != null)
				foreach (DS_StringType item in Tokens)
					w.SetData(item.Value);
			return Factory.CompletePacket(MsgID, w.GetBytes(), AES_key, false);
		}
	}
}
