/*
 * Reuses the greeks layout and parsing of DS_LastQuoteOptionGreeksResult, changing only the
 * message ID and the key.
 */
using System;
using System.Runtime.InteropServices;

namespace nimbleStream.DataStream
{
	/// <summary>
	/// Realtime option greeks
	/// </summary>
	[ComVisible(false)]
	public class DS_RealtimeGreeksResult : DS_LastQuoteOptionGreeksResult
	{
		public override byte MsgID { get { return (byte)CMD.RealtimeGreeksResult; } }
		/// <summary>
		/// Unlike the request key, this one has no Unsubscribe suffix.
		/// </summary>
		public override string RefState { get { return ("REALTIMEGREEKS:" + Exchange + Token).ToUpper(); } }

		public DS_RealtimeGreeksResult() { }

		public DS_RealtimeGreeksResult(byte[] value, byte[] AES_key = null) : base(value, AES_key) { }
	}
}
