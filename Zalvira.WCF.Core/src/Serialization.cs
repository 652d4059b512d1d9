/*
 * Object-copy and string helpers. Sync copies properties by reflection, and Clone round-trips an
 * object through DataContractSerializer bytes or XmlSerializer text. Compress and Decompress pack
 * a UTF-8 string as a 4-byte length header plus gzip data, Base64-encoded behind a COMPRESSED::
 * prefix. Decompress returns unprefixed text unchanged, so plain and packed strings can go through
 * the same call.
 */
namespace Zalvira.WCF.Core
{
	using System;
	using System.IO;
	using System.Runtime.Serialization;
	using System.Xml.Serialization;
	using System.IO.Compression;
	using System.Text;
	using System.Reflection;

	public static class Serialization
	{
		/// <summary>
		/// Syncs (copies) the values of all properties from the source to the destination
		/// </summary>
		/// <typeparam name="T">The type of the object being synced</typeparam>
		/// <param name="destination">The object to be populated</param>
		/// <param name="source">The object from which to drive the values</param>
		/// <returns>The new destination object</returns>
		public static T Sync<T>(this T destination, T source)
		{
			// Uses the static type T, so properties that exist only on a derived runtime type are
			// skipped; values are assigned directly, so reference-typed properties end up shared.
			foreach (var prop in typeof(T).GetProperties())
			{
				if (prop.CanRead && prop.CanWrite)
				{
					var val = typeof(T).GetProperty(prop.Name).GetValue(source, null);
					typeof(T).GetProperty(prop.Name).SetValue(destination, val, null);
				}
			}
			return destination;
		}

		public enum SerializationTypes
		{
			Binary = 0,
			XML = 1
		}

		/// <summary>
		/// The destination argument is overwritten, never read, so callers must use the return
		/// value; Binary means the DataContractSerializer bytes from ToByteArray.
		/// </summary>
		public static T Clone<T>(this T destination, T source, SerializationTypes type = SerializationTypes.Binary)
		{
			switch (type)
			{
				case SerializationTypes.Binary:
					destination = Serialization.Deserialize<T>(Serialization.ToByteArray(source));
					break;
				case SerializationTypes.XML:
					// XmlSerializer needs a public parameterless constructor and copies only
					// public read-write members.
					destination = Serialization.Deserialize<T>(source.ToXML());
					break;
				default:
					throw new Exception("Unknown serialization type");
			}

			return destination;
		}

		public static string ToXML(this object source)
		{
			using (var stringWriter = new StringWriter())
			{
				var serializer = new XmlSerializer(source.GetType());
				serializer.Serialize(stringWriter, source);
				return stringWriter.ToString();
			}
		}

		public static byte[] ToByteArray(this object source)
		{
			using (var mem = new MemoryStream())
			{
				var serializer = new DataContractSerializer(source.GetType());
				serializer.WriteObject(mem, source);
				return mem.ToArray();
			}
		}

		public static T Deserialize<T>(string value)
		{
			using (var stringReader = new StringReader(value))
			{
				return (T)new XmlSerializer(typeof(T)).Deserialize(stringReader);
			}
		}

		public static T Deserialize<T>(byte[] data)
		{
			using (var mem = new MemoryStream(data))
			{
				return (T)new DataContractSerializer(typeof(T)).ReadObject(mem);
			}
		}

		public static string Compress(this string text)
		{
			byte[] bytes = Encoding.UTF8.GetBytes(text);
			MemoryStream mem = new MemoryStream();
			// leaveOpen is true so mem survives; the gzip stream must be closed first so its final
			// block is flushed.
			using (GZipStream gZipStream = new GZipStream(mem, CompressionMode.Compress, true))
			{
				gZipStream.Write(bytes, 0, bytes.Length);
			}
			mem.Position = 0;
			var compressedData = new byte[mem.Length];
			mem.Read(compressedData, 0, compressedData.Length);
			// Layout: bytes 0–3 hold the uncompressed length in BitConverter's platform byte
			// order, and the gzip data follows; for "abc" the length is 3.
			byte[] gZipBuffer = new byte[compressedData.Length + 4];
			Buffer.BlockCopy(compressedData, 0, gZipBuffer, 4, compressedData.Length);
			Buffer.BlockCopy(BitConverter.GetBytes(bytes.Length), 0, gZipBuffer, 0, 4);
			return string.Format("COMPRESSED::{0}", Convert.ToBase64String(gZipBuffer));
		}

		public static string Decompress(this string compressedText)
		{
			if (!compressedText.StartsWith("COMPRESSED::"))
			{
				return compressedText;
			}
			// Base64 output never contains a colon, so Replace can only strip the prefix text.
			compressedText = compressedText.Replace("COMPRESSED::", string.Empty);
			byte[] gZipBuffer = Convert.FromBase64String(compressedText);
			using (var mem = new MemoryStream())
			{
				int dataLength = BitConverter.ToInt32(gZipBuffer, 0);
				mem.Write(gZipBuffer, 4, gZipBuffer.Length - 4);

				var buffer = new byte[dataLength];

				mem.Position = 0;
				using (GZipStream gZipStream = new GZipStream(mem, CompressionMode.Decompress))
				{
					int offset = 0;
					int read;
					// A single Read may return fewer bytes than requested, so reading loops until
					// the buffer is full or the stream ends.
					while (offset < buffer.Length && (read = gZipStream.Read(buffer, offset, buffer.Length - offset)) > 0)
					{
						offset += read;
					}
				}

				return Encoding.UTF8.GetString(buffer);
			}
		}
		
		public static bool IsNullOrEmpty(this string value)
		{
			return String.IsNullOrEmpty(value);
		}

		public static bool IsNotNullOrEmpty(this string value)
		{
			return !IsNullOrEmpty(value);
		}
	}
}
