using System;
using System.Runtime.InteropServices;

namespace nimbleStream.DataStream
{
	/// <summary>
	/// Packet with the list of instruments found by a search
	/// </summary>
	[ComVisible(false)]
	public class DS_InstrumentsOnSearchResult : DS_InstrumentsResult
	{
		public override byte MsgID { get { return (byte)CMD.InstrumentsOnSearchResult; } }

		public DS_InstrumentsOnSearchResult() { }

		public DS_InstrumentsOnSearchResult(byte[] value, byte[] AES_key = null) : base(value, AES_key) { }
	}
}
