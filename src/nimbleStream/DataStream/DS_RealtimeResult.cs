/*
 * Reuses the quote layout and parsing of DS_LastQuoteResult, changing only the message ID and the
 * key.
 */
using System;
using System.Runtime.InteropServices;

namespace nimbleStream.DataStream
{
	/// <summary>
	/// Realtime quote
	/// </summary>
	[ComVisible(false)]
	public class DS_RealtimeResult : DS_LastQuoteResult
	{
		public override byte MsgID { get { return (byte)CMD.RealtimeResult; } }
		/// <summary>
		/// The key drops the request's Unsubscribe suffix, giving for example "REALTIME:XABC".
		/// </summary>
		public override string RefState { get { return ("REALTIME:" + Exchange + InstrumentIdentifier).ToUpper(); } }

		public DS_RealtimeResult() { }

		public DS_RealtimeResult(byte[] value, byte[] AES_key = null) : base(value, AES_key) { }
	}
}
