/*
 * Asks for server information with an empty body. Its key is the fixed string "SERVERINFO".
 */
using System;
using System.Runtime.InteropServices;

namespace nimbleStream.DataStream
{
	/// <summary>
	/// Query which returns information about the server
	/// </summary>
	[ComVisible(false)]
	public class DS_ServerInfoRequest : IQuery
	{
		public byte MsgID { get { return (byte)CMD.ServerInfoRequest; } }
		public string RefState { get { return "SERVERINFO"; } }

		public DS_ServerInfoRequest() { }

		/// <summary>
		/// The input is ignored, because this request has no fields to read.
		/// </summary>
		public DS_ServerInfoRequest(byte[] value, byte[] AES_key = null)
		{
		}

		public byte[] GetBytes(byte[] AES_key = null)
		{
			// CompletePacket receives a null body because there is nothing to write.
			return Factory.CompletePacket(MsgID, null, AES_key, false);
		}
	}
}
