/*
 * Reports whether one named function is enabled, as a packet holding the name followed by a bool.
 */
using System;
using System.Runtime.InteropServices;

namespace nimbleStream.DataStream
{
	/// <summary>
	/// Limitation of a function
	/// </summary>
	[ComVisible(false)]
	public class DS_LimitationFunction : IQuery
	{
		public byte MsgID { get { return (byte)CMD.LimitationFunction; } }
		/// <summary>
		/// Always empty, so this packet has no key.
		/// </summary>
		public string RefState { get { return string.Empty; } }
		public string FunctionName { get; set; }
		public bool IsEnabled { get; set; }

		public DS_LimitationFunction() { }

		public DS_LimitationFunction(byte[] value, byte[] AES_key = null)
		{
			// If no body is returned, FunctionName stays null and IsEnabled stays false.
			byte[] data = Factory.GetPacketBody(MsgID, value, AES_key, false);
			if (data != null)
			{
				BytesReader r = new BytesReader(data);
				FunctionName = r.GetString();
				IsEnabled = r.GetBool();
			}
		}

		public byte[] GetBytes(byte[] AES_key = null)
		{
			BytesWriter w = new BytesWriter();
			w.SetData(FunctionName);
			// The bool comes after the name, matching the constructor's read order.
			w.SetData(IsEnabled);
			return Factory.CompletePacket(MsgID, w.GetBytes(), AES_key, false);
		}
	}
}
