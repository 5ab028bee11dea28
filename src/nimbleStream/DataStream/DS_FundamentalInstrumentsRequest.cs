/*
 * Builds and reads the parameterless request for the fundamental instruments list; the byte
 * constructor reads nothing, and GetBytes completes a packet with a null body.
 */
using System.Runtime.InteropServices;

namespace nimbleStream.DataStream
{
	/// <summary>
	/// Query which returns a complete list of available fundamental instruments
	/// </summary>
	[ComVisible(false)]
	public class DS_FundamentalInstrumentsRequest : IQuery
	{
		public byte MsgID { get { return (byte)CMD.FundamentalInstrumentsRequest; } }
		public string RefState { get { return "FUNDAMENTALINSTRUMENTS"; } }

		public DS_FundamentalInstrumentsRequest() { }

		/// <summary>
		/// The arguments are ignored because this packet carries no fields to read.
		/// </summary>
		public DS_FundamentalInstrumentsRequest(byte[] value, byte[] AES_key = null)
		{
		}

		public byte[] GetBytes(byte[] AES_key = null)
		{
			return Factory.CompletePacket(MsgID, null, AES_key, false);
		}
	}
}
