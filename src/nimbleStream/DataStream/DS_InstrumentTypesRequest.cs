/*
 * Serializes the instrument type query as Exchange followed by Search. GetBytes writes them and
 * the byte-array constructor reads them back in the same order. Both stay null when
 * Factory.GetPacketBody returns null.
 */
using System;
using System.Runtime.InteropServices;

namespace nimbleStream.DataStream
{
	/// <summary>
	/// Query which returns list of instrument types of an exchange
	/// </summary>
	[ComVisible(false)]
	public class DS_InstrumentTypesRequest : IQuery
	{
		public byte MsgID { get { return (byte)CMD.InstrumentTypesRequest; } }
		/// <summary>
		/// Exchange "x" and Search "fu" give "INSTRUMENTTYPES:XFU"; null parts add nothing.
		/// </summary>
		public string RefState { get { return ("INSTRUMENTTYPES:" + Exchange + Search).ToUpper(); } }
		public string Exchange { get; set; }
		public string Search { get; set; }

		public DS_InstrumentTypesRequest() { }

		public DS_InstrumentTypesRequest(byte[] value, byte[] AES_key = null)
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
