/*
 * Asks for snapshot bars for a list of instruments on one exchange at a given periodicity and
 * period. The body is the exchange string, an int count followed by that many identifier strings,
 * a periodicity byte, an int period and a bool. The constructor reads back the identifiers into
 * DS_StringType objects holding only Value.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace nimbleStream.DataStream
{
	/// <summary>
	/// Snapshot query
	/// </summary>
	[ComVisible(false)]
	public class DS_SnapshotRequest : IQuery
	{
		public byte MsgID { get { return (byte)CMD.SnapshotRequest; } }
		/// <summary>
		/// Identifiers are joined with commas through DS_StringType.ToString. For example, "a" and
		/// "b" become "A,B" in the key, and a null list adds nothing.
		/// </summary>
		public string RefState { get { return ("SNAPSHOT:" + Exchange + (InstrumentIdentifiers == null ? string.Empty : string.Join(",", InstrumentIdentifiers)) + Periodicity + Period + IsShortIdentifiers).ToUpper(); } }
		public string Exchange { get; set; }
		public List<DS_StringType> InstrumentIdentifiers { get; set; }
		public PeriodicityType Periodicity { get; set; }
		public int Period { get; set; }
		public bool IsShortIdentifiers { get; set; }

		public DS_SnapshotRequest() { }

		public DS_SnapshotRequest(byte[] value, byte[] AES_key = null)
		{
			byte[] data = Factory.GetPacketBody(MsgID, value, AES_key, false);
			if(data != null)
			{
				BytesReader r = new BytesReader(data);
				Exchange = r.GetString();
				InstrumentIdentifiers = new List<DS_StringType>();
				// The count prefix drives the loop, so a zero or negative count gives an empty
				// list. A decoded request therefore never has a null list.
				for (int remaining = r.GetInt(); remaining > 0; remaining--)
					InstrumentIdentifiers.Add(new DS_StringType { Value = r.GetString() });
				Periodicity = (PeriodicityType)r.GetByte();
				Period = r.GetInt();
				IsShortIdentifiers = r.GetBool();
			}
		}

		public byte[] GetBytes(byte[] AES_key = null)
		{
			BytesWriter w = new BytesWriter();
			w.SetData(Exchange);
			// A null list is written as count 0. It reads back as an empty list, not null.
			w.SetData(InstrumentIdentifiers == null ? 0 : InstrumentIdentifiers.Count);
			if (InstrumentIdentifiers != null)
				foreach (DS_StringType item in InstrumentIdentifiers)
					w.SetData(item.Value);
			w.SetData((byte)Periodicity);
			w.SetData(Period);
			w.SetData(IsShortIdentifiers);
			return Factory.CompletePacket(MsgID, w.GetBytes(), AES_key, false);
		}
	}
}
