/*
 * Builds the exchange list query, which has no body. GetBytes passes null as the body to
 * Factory.CompletePacket, and the byte-array constructor ignores its arguments.
 */
using System;
using System.Runtime.InteropServices;

namespace nimbleStream.DataStream
{
	/// <summary>
	/// Query which returns list of available exchanges
	/// </summary>
	[ComVisible(false)]
	public class DS_ExchangesRequest : IQuery
	{
		public byte MsgID { get { return (byte)CMD.ExchangesRequest; } }
		/// <summary>
		/// Constant, so every exchange list query shares this one key.
		/// </summary>
		public string RefState { get { return "EXCHANGES"; } }

		public DS_ExchangesRequest() { }

		public DS_ExchangesRequest(byte[] value, byte[] AES_key = null)
		{
		}

		public byte[] GetBytes(byte[] AES_key = null)
		{
			return Factory.CompletePacket(MsgID, null, AES_key, false);
		}
	}
}
