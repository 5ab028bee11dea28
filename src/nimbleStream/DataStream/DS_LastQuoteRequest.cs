/*
 * Builds and parses a query for one instrument's last quote: the exchange, the identifier and a
 * short-identifier flag, in that order on the wire.
 */
using System;
using System.Runtime.InteropServices;

namespace nimbleStream.DataStream
{
	/// <summary>
	/// Last quote query
	/// </summary>
	[ComVisible(false)]
	public class DS_LastQuoteRequest : IQuery
	{
		public byte MsgID { get { return (byte)CMD.LastQuoteRequest; } }
		/// <summary>
		/// The flag enters the key as "TRUE" or "FALSE". For example, "nse", "abc" and false give
		/// "LASTQUOTE:NSEABCFALSE"; DS_LastQuoteResult builds its key without the flag.
		/// </summary>
		public string RefState { get { return ("LASTQUOTE:" + Exchange + InstrumentIdentifier + IsShortIdentifier).ToUpper(); } }
		public string Exchange { get; set; }
		public string InstrumentIdentifier { get; set; }
		public bool IsShortIdentifier { get; set; }

		public DS_LastQuoteRequest() { }

		public DS_LastQuoteRequest(byte[] value, byte[] AES_key = null)
		{
			byte[] data = Factory.GetPacketBody(MsgID, value, AES_key, false);
			if(data != null)
			{
				BytesReader r = new BytesReader(data);
				Exchange = r.GetString();
				InstrumentIdentifier = r.GetString();
				// The flag is last, so it is read only after both strings.
				IsShortIdentifier = r.GetBool();
			}
		}

		public byte[] GetBytes(byte[] AES_key = null)
		{
			BytesWriter w = new BytesWriter();
			w.SetData(Exchange);
			w.SetData(InstrumentIdentifier);
			w.SetData(IsShortIdentifier);
			return Factory.CompletePacket(MsgID, w.GetBytes(), AES_key, false);
		}
	}
}
