/*
 * Decodes a packet body with a UTF-8 BinaryReader over a MemoryStream; fields carry no tags, so
 * calls must follow the writer's exact order and types.
 */
using System;
using System.IO;
using System.Text;

namespace nimbleStream.DataStream
{
	/// <summary>
	/// Reads packet fields in the order BytesWriter wrote them
	/// </summary>
	public class BytesReader
	{
		readonly BinaryReader _reader;

		public BytesReader(byte[] data)
		{
			_reader = new BinaryReader(new MemoryStream(data), Encoding.UTF8);
		}

		public string GetString()
		{
			// A leading bool marks presence, so null and empty strings stay distinct.
			return _reader.ReadBoolean() ? _reader.ReadString() : null;
		}

		public bool GetBool() { return _reader.ReadBoolean(); }
		public byte GetByte() { return _reader.ReadByte(); }
		public int GetInt() { return _reader.ReadInt32(); }
		public long GetLong() { return _reader.ReadInt64(); }
		public double GetDouble() { return _reader.ReadDouble(); }
		/// <summary>
		/// FromBinary undoes the writer's ToBinary, keeping the DateTime's Kind.
		/// </summary>
		public DateTime GetDateTime() { return DateTime.FromBinary(_reader.ReadInt64()); }

		public DateTime? GetNullableDateTime()
		{
			return _reader.ReadBoolean() ? GetDateTime() : (DateTime?)null;
		}

		public int? GetNullableInt()
		{
			return _reader.ReadBoolean() ? _reader.ReadInt32() : (int?)null;
		}
	}
}
