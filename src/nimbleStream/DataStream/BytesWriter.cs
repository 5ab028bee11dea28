/*
 * Serialises fields into an in-memory UTF-8 BinaryWriter with a presence flag before every
 * nullable value, and joins serialised blocks into length-prefixed sequences.
 */
using System;
using System.IO;
using System.Text;

namespace nimbleStream.DataStream
{
	/// <summary>
	/// Writes packet fields in order; BytesReader reads them back in the same order
	/// </summary>
	public class BytesWriter
	{
		readonly MemoryStream _stream = new MemoryStream();
		readonly BinaryWriter _writer;

		public BytesWriter()
		{
			_writer = new BinaryWriter(_stream, Encoding.UTF8);
		}

		public void SetData(string value)
		{
			// A false flag alone stands for null; otherwise the string follows with BinaryWriter's
			// own length prefix.
			_writer.Write(value != null);
			if (value != null)
				_writer.Write(value);
		}

		public void SetData(bool value) { _writer.Write(value); }
		public void SetData(byte value) { _writer.Write(value); }
		public void SetData(int value) { _writer.Write(value); }
		public void SetData(long value) { _writer.Write(value); }
		public void SetData(double value) { _writer.Write(value); }
		public void SetData(DateTime value) { _writer.Write(value.ToBinary()); }

		public void SetData(DateTime? value)
		{
			_writer.Write(value.HasValue);
			if (value.HasValue)
				SetData(value.Value);
		}

		public void SetData(int? value)
		{
			_writer.Write(value.HasValue);
			if (value.HasValue)
				_writer.Write(value.Value);
		}

		public byte[] GetBytes()
		{
			// Flush pushes any buffered bytes into the stream before copying, and each call
			// returns everything written so far.
			_writer.Flush();
			return _stream.ToArray();
		}

		/// <summary>
		/// Returns target followed by the length of block and block itself
		/// </summary>
		public static byte[] InsertBytes(byte[] block, byte[] target)
		{
			if (block == null)
				block = new byte[0];
			// Example: a 3-byte target and a 2-byte block give 9 bytes, namely the target, then 2
			// as a 4-byte BitConverter integer in the platform's byte order, then the block; a
			// null block becomes length 0.
			byte[] result = new byte[target.Length + 4 + block.Length];
			Buffer.BlockCopy(target, 0, result, 0, target.Length);
			Buffer.BlockCopy(BitConverter.GetBytes(block.Length), 0, result, target.Length, 4);
			Buffer.BlockCopy(block, 0, result, target.Length + 4, block.Length);
			return result;
		}
	}
}
