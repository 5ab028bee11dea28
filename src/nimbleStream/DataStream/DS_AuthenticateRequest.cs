/*
 * Serializes and parses the authentication query, whose body holds only the Key string. GetBytes
 * writes Key through BytesWriter and Factory.CompletePacket, and the byte-array constructor
 * reverses this through Factory.GetPacketBody and BytesReader. Key stays null when GetPacketBody
 * returns null.
 */
using System;
using System.Runtime.InteropServices;

namespace nimbleStream.DataStream
{
	/// <summary>
	/// Query which authenticates the client with its key
	/// </summary>
	[ComVisible(false)]
	public class DS_AuthenticateRequest : IQuery
	{
		public byte MsgID { get { return (byte)CMD.AuthenticateRequest; } }
		/// <summary>
		/// Key "ab1" gives "AUTHENTICATE:AB1"; a null Key gives "AUTHENTICATE:", because string
		/// concatenation treats null as empty.
		/// </summary>
		public string RefState { get { return ("AUTHENTICATE:" + Key).ToUpper(); } }
		public string Key { get; set; }

		public DS_AuthenticateRequest() { }

		public DS_AuthenticateRequest(byte[] value, byte[] AES_key = null)
		{
			byte[] data = Factory.GetPacketBody(MsgID, value, AES_key, false);
			if (data != null)
			{
				BytesReader r = new BytesReader(data);
				Key = r.GetString();
			}
		}

		public byte[] GetBytes(byte[] AES_key = null)
		{
			BytesWriter w = new BytesWriter();
			w.SetData(Key);
			return Factory.CompletePacket(MsgID, w.GetBytes(), AES_key, false);
		}
	}
}
