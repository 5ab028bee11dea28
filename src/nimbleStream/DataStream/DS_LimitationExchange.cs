/*
 * Describes an exchange's limits for the account and packs them as one packet: its name, a data
 * delay, an allowed instrument count and the instruments used in this session. The used
 * instruments travel as an int count followed by that many strings.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace nimbleStream.DataStream
{
	/// <summary>
	/// Limitations of an exchange
	/// </summary>
	[ComVisible(false)]
	public class DS_LimitationExchange : IQuery
	{
		public byte MsgID { get { return (byte)CMD.LimitationExchange; } }
		/// <summary>
		/// Always empty, so this packet carries no key of its own.
		/// </summary>
		public string RefState { get { return string.Empty; } }
		public string ExchangeName { get; set; }
		public int DataDelay { get; set; }
		public int AllowedInstruments { get; set; }
		public List<DS_StringType> UsedInstrumentsInThisSession { get; set; }

		public DS_LimitationExchange() { }

		public DS_LimitationExchange(byte[] value, byte[] AES_key = null)
		{
			byte[] data = Factory.GetPacketBody(MsgID, value, AES_key, false);
			if (data != null)
			{
				BytesReader r = new BytesReader(data);
				ExchangeName = r.GetString();
				DataDelay = r.GetInt();
				AllowedInstruments = r.GetInt();
				UsedInstrumentsInThisSession = new List<DS_StringType>();
				// A count of zero or less skips the loop, leaving an empty list.
				int count = r.GetInt();
				for (int index = 0; index < count; index++)
					UsedInstrumentsInThisSession.Add(new DS_StringType { Value = r.GetString() });
			}
		}

		public byte[] GetBytes(byte[] AES_key = null)
		{
			BytesWriter w = new BytesWriter();
			w.SetData(ExchangeName);
			w.SetData(DataDelay);
			w.SetData(AllowedInstruments);
			// A null list is written as count 0 and reads back as an empty list, not null.
			w.SetData(UsedInstrumentsInThisSession == null ? 0 : UsedInstrumentsInThisSession.Count);
			if (UsedInstrumentsInThisSession != null)
				foreach (DS_StringType item in UsedInstrumentsInThisSession)
					w.SetData(item.Value);
			return Factory.CompletePacket(MsgID, w.GetBytes(), AES_key, false);
		}
	}
}
