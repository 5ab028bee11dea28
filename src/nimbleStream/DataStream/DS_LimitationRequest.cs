/*
 * Asks for the account's limitations. The whole body is one flag, Xml, which is written and read
 * back as a single bool.
 */
using System;
using System.Runtime.InteropServices;

namespace nimbleStream.DataStream
{
	/// <summary>
	/// Query which returns limitations of the account
	/// </summary>
	[ComVisible(false)]
	public class DS_LimitationRequest : IQuery
	{
		public byte MsgID { get { return (byte)CMD.LimitationRequest; } }
		/// <summary>
		/// The key is built from the flag's text. For example, Xml set to true gives
		/// "LIMITATION:TRUE". DS_LimitationResult reuses this key for its answer.
		/// </summary>
		public string RefState { get { return ("LIMITATION:" + Xml).ToUpper(); } }
		public bool Xml { get; set; }

		public DS_LimitationRequest() { }

		public DS_LimitationRequest(byte[] value, byte[] AES_key = null)
		{
			byte[] data = Factory.GetPacketBody(MsgID, value, AES_key, false);
			if (data != null)
			{
				BytesReader r = new BytesReader(data);
				Xml = r.GetBool();
			}
		}

		public byte[] GetBytes(byte[] AES_key = null)
		{
			BytesWriter w = new BytesWriter();
			w.SetData(Xml);
			return Factory.CompletePacket(MsgID, w.GetBytes(), AES_key, false);
		}
	}
}
