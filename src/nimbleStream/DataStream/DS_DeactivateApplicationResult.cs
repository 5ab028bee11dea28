/*
 * Wraps the deactivation outcome together with the request it answers. GetBytes emits the request
 * packet as one block and a BytesWriter buffer holding Message as a second block. The constructor
 * splits the body with Factory.GetBlockPackages and rebuilds each block in that same order.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace nimbleStream.DataStream
{
	/// <summary>
	/// Packet with the result of an application deactivation
	/// </summary>
	[ComVisible(false)]
	public class DS_DeactivateApplicationResult : IQuery
	{
		public byte MsgID { get { return (byte)CMD.DeactivateApplicationResult; } }
		/// <summary>
		/// Reuses the request's key, so a result and its request report the same RefState; it is
		/// empty when no request was decoded.
		/// </summary>
		public string RefState { get { return (Request == null) ? string.Empty : Request.RefState; } }
		public DS_DeactivateApplicationRequest Request { get; set; }
		public string Message { get; set; }

		public DS_DeactivateApplicationResult() { }

		public DS_DeactivateApplicationResult(byte[] value, byte[] AES_key = null)
		{
			byte[] data = Factory.GetPacketBody(MsgID, value, AES_key, true);
			if (data != null)
			{
				List<byte[]> values = Factory.GetBlockPackages(data);
				if (values.Count > 0)
					Request = new DS_DeactivateApplicationRequest(values[0]);
				if (values.Count > 1)
				{
					// The second block is a plain BytesWriter buffer, not a packet, so it is read
					// directly.
					BytesReader r = new BytesReader(values[1]);
					Message = r.GetString();
				}
			}
		}

		public byte[] GetBytes(byte[] AES_key = null)
		{
			byte[] result = new byte[0];
			// Request must be set, since its GetBytes is called directly; it is built without
			// AES_key, and only the outer CompletePacket call receives the key.
			result = BytesWriter.InsertBytes(Request.GetBytes(), result);
			BytesWriter w = new BytesWriter();
			w.SetData(Message);
			result = BytesWriter.InsertBytes(w.GetBytes(), result);
			return Factory.CompletePacket(MsgID, result, AES_key, true);
		}
	}
}
