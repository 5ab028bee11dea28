using System;

namespace nimbleStream.DataStream
{
	/// <summary>
	/// A packet that can be written to and read from the wire
	/// </summary>
	public interface IQuery
	{
		byte MsgID { get; }
		string RefState { get; }
		byte[] GetBytes(byte[] AES_key = null);
	}
}
