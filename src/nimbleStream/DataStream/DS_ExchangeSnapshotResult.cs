/*
 * Holds a snapshot answer: the request it answers plus a list of DS_ExchangeSnapshotResultItem.
 * The body has two blocks, the request packet and a block of item packets built by
 * Factory.GetBytesBlock. The constructor unpacks these with nested Factory.GetBlockPackages calls.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace nimbleStream.DataStream
{
	/// <summary>
	/// Exchange snapshot
	/// </summary>
	[ComVisible(false)]
	public class DS_ExchangeSnapshotResult : IQuery
	{
		public byte MsgID { get { return (byte)CMD.ExchangeSnapshotResult; } }
		public string RefState { get { return Request == null ? string.Empty : Request.RefState; } }
		public DS_ExchangeSnapshotRequest Request { get; set; }
		public List<DS_ExchangeSnapshotResultItem> Result { get; set; }

		public DS_ExchangeSnapshotResult() { }

		public DS_ExchangeSnapshotResult(byte[] value, byte[] AES_key = null)
		{
			byte[] data = Factory.GetPacketBody(MsgID, value, AES_key, true);
			if(data != null)
			{
				List<byte[]> values = Factory.GetBlockPackages(data);

				if (values.Count > 0)
					Request = new DS_ExchangeSnapshotRequest(values[0]);

				// Created whenever a body was decoded, so Result is an empty list rather than null
				// when the second block is missing; it stays null only if GetPacketBody returned
				// null.
				Result = new List<DS_ExchangeSnapshotResultItem>();

				if (values.Count > 1)
					foreach (byte[] item in Factory.GetBlockPackages(values[1]))
						Result.Add(new DS_ExchangeSnapshotResultItem(item));
			}
		}

		public byte[] GetBytes(byte[] AES_key = null)
		{
			// Request must be set; it is packed with no key, ahead of the item block.
			byte[] result = BytesWriter.InsertBytes(Request.GetBytes(), new byte[0]);
			result = BytesWriter.InsertBytes(Factory.GetBytesBlock(Result), result);

			return Factory.CompletePacket(MsgID, result, AES_key, true);
		}
	}
}
