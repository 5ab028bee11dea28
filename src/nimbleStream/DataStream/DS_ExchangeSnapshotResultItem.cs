/*
 * Groups snapshot entries under one trade time held as a long. GetBytes writes LastTradeTime alone
 * into a BytesWriter buffer as the first block, and the DS_SnapshotResultItem list as the second.
 * The constructor reads the long back from the first block with its own BytesReader and decodes
 * each entry from the second.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace nimbleStream.DataStream
{
	/// <summary>
	/// Exchange snapshot bars of one trade time
	/// </summary>
	[ComVisible(false)]
	public class DS_ExchangeSnapshotResultItem : IQuery
	{
		public byte MsgID { get { return (byte)CMD.ExchangeSnapshotResultItem; } }
		public string RefState { get { return string.Empty; } }
		public long LastTradeTime { get; set; }
		public List<DS_SnapshotResultItem> Result { get; set; }

		public DS_ExchangeSnapshotResultItem() { }

		public DS_ExchangeSnapshotResultItem(byte[] value, byte[] AES_key = null)
		{
			byte[] data = Factory.GetPacketBody(MsgID, value, AES_key, false);
			if(data != null)
			{
				List<byte[]> values = Factory.GetBlockPackages(data);

				if (values.Count > 0)
					LastTradeTime = new BytesReader(values[0]).GetLong();

				// Empty rather than null whenever a body was decoded, even if the entry block is
				// absent.
				Result = new List<DS_SnapshotResultItem>();

				if (values.Count > 1)
					foreach (byte[] item in Factory.GetBlockPackages(values[1]))
						Result.Add(new DS_SnapshotResultItem(item));
			}
		}

		public byte[] GetBytes(byte[] AES_key = null)
		{
			BytesWriter w = new BytesWriter();
			w.SetData(LastTradeTime);
			// The long goes in as a bare buffer so the constructor can read values[0] with
			// BytesReader instead of as a packet.
			byte[] result = BytesWriter.InsertBytes(w.GetBytes(), new byte[0]);
			result = BytesWriter.InsertBytes(Factory.GetBytesBlock(Result), result);

			return Factory.CompletePacket(MsgID, result, AES_key, false);
		}
	}
}
