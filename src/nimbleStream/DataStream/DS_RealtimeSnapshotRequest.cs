/*
 * Subscribes to realtime bars for one instrument at a given periodicity and period, or cancels the
 * subscription when Unsubscribe is set. The body is two strings, one periodicity byte, an int
 * period and a bool.
 */
using System;
using System.Runtime.InteropServices;

namespace nimbleStream.DataStream
{
	/// <summary>
	/// Realtime bar subscription query
	/// </summary>
	[ComVisible(false)]
	public class DS_RealtimeSnapshotRequest : IQuery
	{
		public byte MsgID { get { return (byte)CMD.RealtimeSnapshotRequest; } }
		/// <summary>
		/// Periodicity appears in the key under its enum name, and Period as a number. For example,
		/// period 5 with Unsubscribe false makes the key end in "5FALSE".
		/// </summary>
		public string RefState { get { return ("REALTIMESNAPSHOT:" + Exchange + InstrumentIdentifier + Periodicity + Period + Unsubscribe).ToUpper(); } }
		public string Exchange { get; set; }
		public string InstrumentIdentifier { get; set; }
		public PeriodicityType Periodicity { get; set; }
		public int Period { get; set; }
		public bool Unsubscribe { get; set; }

		public DS_RealtimeSnapshotRequest() { }

		public DS_RealtimeSnapshotRequest(byte[] value, byte[] AES_key = null)
		{
			byte[] data = Factory.GetPacketBody(MsgID, value, AES_key, false);
			if(data != null)
			{
				BytesReader r = new BytesReader(data);
				Exchange = r.GetString();
				InstrumentIdentifier = r.GetString();
				// Periodicity travels as a single byte. The cast back accepts any byte value, even
				// one that matches no enum member.
				Periodicity = (PeriodicityType)r.GetByte();
				Period = r.GetInt();
				Unsubscribe = r.GetBool();
			}
		}

		public byte[] GetBytes(byte[] AES_key = null)
		{
			BytesWriter w = new BytesWriter();
			w.SetData(Exchange);
			w.SetData(InstrumentIdentifier);
			w.SetData((byte)Periodicity);
			w.SetData(Period);
			w.SetData(Unsubscribe);
			return Factory.CompletePacket(MsgID, w.GetBytes(), AES_key, false);
		}
	}
}
