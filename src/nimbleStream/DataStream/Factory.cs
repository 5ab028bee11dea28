/*
 * Frames messages as a message-id byte, a four-byte body length in the running machine's byte
 * order (BitConverter), and then the body. When sending, the body is GZip-compressed first and
 * AES-encrypted second; when parsing, it is decrypted and then decompressed. Both ends therefore
 * need the same key and compressed flag. A second format strings length-prefixed blocks together
 * and splits them apart again.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;

namespace nimbleStream.DataStream
{
	/// <summary>
	/// Packet framing: MsgID, body length, body (optionally GZip-compressed, then AES-encrypted)
	/// </summary>
	public static class Factory
	{
		/// <summary>
		/// A null body is framed as empty. For example, 3 plain bytes with no key and no
		/// compression give 8 bytes: the id, the length 3 in four bytes, then the body.
		/// </summary>
		public static byte[] CompletePacket(byte msgId, byte[] body, byte[] AES_key, bool compressed)
		{
			if (body == null)
				body = new byte[0];
			if (compressed)
				body = Zip(body, CompressionMode.Compress);
			if (AES_key != null)
				body = Crypt(body, AES_key, true);

			byte[] result = new byte[5 + body.Length];
			result[0] = msgId;
			Buffer.BlockCopy(BitConverter.GetBytes(body.Length), 0, result, 1, 4);
			Buffer.BlockCopy(body, 0, result, 5, body.Length);
			return result;
		}

		public static byte[] GetPacketBody(byte msgId, byte[] value, byte[] AES_key, bool compressed)
		{
			// A wrong id, a short header, a negative length or a cut-off body gives null instead
			// of an exception; bytes past the declared body are ignored.
			if (value == null || value.Length < 5 || value[0] != msgId)
				return null;
			int length = BitConverter.ToInt32(value, 1);
			if (length < 0 || value.Length < 5 + length)
				return null;

			byte[] body = new byte[length];
			Buffer.BlockCopy(value, 5, body, 0, length);
			if (AES_key != null)
				body = Crypt(body, AES_key, false);
			if (compressed)
				body = Zip(body, CompressionMode.Decompress);
			return body;
		}

		public static List<byte[]> GetBlockPackages(byte[] data)
		{
			var result = new List<byte[]>();
			int position = 0;
			// Each block is a four-byte length followed by that many bytes. Null data gives an
			// empty list, and one to three bytes left after the last block are skipped.
			while (data != null && position + 4 <= data.Length)
			{
				int length = BitConverter.ToInt32(data, position);
				byte[] block = new byte[length];
				Buffer.BlockCopy(data, position + 4, block, 0, length);
				result.Add(block);
				position += 4 + length;
			}
			return result;
		}

		public static byte[] GetBytesBlock<T>(List<T> items) where T : IQuery
		{
			byte[] result = new byte[0];
			if (items != null)
				foreach (T item in items)
					result = BytesWriter.InsertBytes(item.GetBytes(), result);
			return result;
		}

		public static DateTime ParseDateSpec(string value)
		{
			return DateTime.ParseExact(value, "M/d/yyyy h:mm:ss tt", CultureInfo.InvariantCulture);
		}

		static byte[] Zip(byte[] data, CompressionMode mode)
		{
			using (var output = new MemoryStream())
			{
				if (mode == CompressionMode.Compress)
					using (var zip = new GZipStream(output, mode))
						zip.Write(data, 0, data.Length);
				else
					using (var zip = new GZipStream(new MemoryStream(data), mode))
						zip.CopyTo(output);
				// ToArray runs after the using has disposed the GZipStream, which flushes the
				// final compressed block; MemoryStream.ToArray still works on the stream that
				// disposal closed.
				return output.ToArray();
			}
		}

		static byte[] Crypt(byte[] data, byte[] key, bool encrypt)
		{
			using (var aes = Aes.Create())
			{
				aes.Key = key;
				if (encrypt)
				{
					// Each encryption gets a fresh IV, stored as the first 16 bytes of the result;
					// decryption reads it back from there and decrypts only the bytes after it.
					aes.GenerateIV();
					using (var transform = aes.CreateEncryptor())
					{
						byte[] cipher = transform.TransformFinalBlock(data, 0, data.Length);
						byte[] result = new byte[aes.IV.Length + cipher.Length];
						Buffer.BlockCopy(aes.IV, 0, result, 0, aes.IV.Length);
						Buffer.BlockCopy(cipher, 0, result, aes.IV.Length, cipher.Length);
						return result;
					}
				}
				byte[] iv = new byte[16];
				Buffer.BlockCopy(data, 0, iv, 0, 16);
				aes.IV = iv;
				using (var transform = aes.CreateDecryptor())
					return transform.TransformFinalBlock(data, 16, data.Length - 16);
			}
		}
	}
}
