using System;
using System.Runtime.InteropServices;

namespace nimbleStream.DataStream
{
	/// <summary>
	/// Query which returns list of indicators available in data storage
	/// </summary>
	[ComVisible(false)]
	public class DS_FundamentalIndicatorsRequest : IQuery
	{
		/// <summary>
		/// MsgID
		/// </summary>
		public byte MsgID { get { return (byte)CMD.FundamentalIndicatorsRequest; } }
		/// <summary>
		/// RefState
		/// </summary>
		public string RefState { get { return "FUNDAMENTALINDICATORS"; } }

		/// <summary>
		/// Empty CTOR
		/// </summary>
		public DS_FundamentalIndicatorsRequest() { }

		/// <summary>
		/// Reads packet content from incoming array of bytes
		/// </summary>
		/// <param name="value">Array of bytes</param>
		public DS_FundamentalIndicatorsRequest(byte[] value, byte[] AES_key = null)
		{
		}

		/// <summary>
		/// Returns full packet as array of bytes
		/// </summary>
		public byte[] GetBytes(byte[] AES_key = null)
		{
			// This request has no fields; the packet is only the message ID and an empty body.
			return Factory.CompletePacket(MsgID, null, AES_key, false);
		}
	}
}
