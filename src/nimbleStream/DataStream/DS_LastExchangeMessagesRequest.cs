/*
 * Serializes the last exchange messages query as Exchange followed by Search. GetBytes writes them
 * and the byte-array constructor reads them back in the same order. Both stay null when
 * Factory.GetPacketBody returns null.
 */
using System;
using System.Runtime.InteropServices;

namespace nimbleStream.DataStream
{
	/// <summary>
	/// Query which returns last exchange messages
	/// </summary>
	[ComVisible(false)]
	public class DS_LastExchangeMessagesRequest : IQuery
	{
		public byte MsgID { get { return (byte)CMD.LastExchangeMessagesRequest; } }
		/// <summary>
		/// Exchange "x" with a null Search gives "LASTEXCHANGEMESSAGES:X".
		/// </summary>
		public string RefState { get { return ("LASTEXCHANGEMESSAGES:" + Exchange + Search).ToUpper(); } }
		public string Exchange { get; set; }
		public string Search { get; set; }

		public DS_LastExchangeMessagesRequest() { }

		public DS_LastExchangeMessagesRequest(byte[] value, byte[] AES_key = null)
		{
			byte[] data = Factory.GetPacketBody(MsgID, value, AES_key, false);
			if (data != null)
			{
				BytesReader r = new BytesReader(data);
				Exchange = r.GetString();
				Search = r.GetString();
			}
		}

		public byte[] GetBytes(byte[] AES_key = null)
		{
			BytesWriter w = new BytesWriter();
			w.SetData(Exchange);
			w.SetData(Search);
			return Factory.CompletePacket(MsgID, w.GetBytes(), AES_key, false);
		}
	}
}
