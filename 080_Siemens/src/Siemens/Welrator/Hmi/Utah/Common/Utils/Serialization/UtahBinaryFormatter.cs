/*
 * Turns an object graph into bytes and back with BinaryFormatter, writing a one-byte flag before
 * the payload: 0 for plain, 1 for GZip-compressed. Every Serialize overload ends in the stream
 * overload. Deserialize reads the flag first and then reads either plainly or through a
 * decompressing stream, always with the Storage context.
 */
using System.IO;
using System.IO.Compression;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace Siemens.Welrator.Hmi.Utah.Common.Utils.Serialization
{
	/// <summary>
	/// Serializes objects in the binary format of the .NET Framework; the first byte tells whether the
	/// rest is compressed (1) or not (0).
	/// </summary>
	public static class UtahBinaryFormatter
	{
		public static byte[] Serialize(object graph)
		{
			return Serialize(graph, SerializationContext.CLR, CompressionLevel.Default);
		}

		public static byte[] Serialize(object graph, SerializationContext context, CompressionLevel level)
		{
			using (MemoryStream stream = new MemoryStream())
			{
				Serialize(stream, graph, context, level);
				return stream.ToArray();
			}
		}

		public static void Serialize(Stream stream, object graph, SerializationContext context, CompressionLevel level)
		{
			BinaryFormatter formatter = CreateFormatter(context);
			if (level == CompressionLevel.Default)
			{
				// The flag 0 tells Deserialize to read the formatter output directly.
				stream.WriteByte(0);
				formatter.Serialize(stream, graph);
				return;
			}
			stream.WriteByte(1);
			// Fastest maps to GZip Fastest, and Smallest maps to Optimal.
			System.IO.Compression.CompressionLevel gzipLevel = level == CompressionLevel.Fastest
				? System.IO.Compression.CompressionLevel.Fastest
				: System.IO.Compression.CompressionLevel.Optimal;
			// leaveOpen keeps the caller's stream open, and disposing the zip stream flushes the
			// compressed tail before ToArray reads it.
			using (GZipStream zip = new GZipStream(stream, gzipLevel, true))
			{
				formatter.Serialize(zip, graph);
			}
		}

		public static object Deserialize(Stream stream)
		{
			int compressed = stream.ReadByte();
			BinaryFormatter formatter = CreateFormatter(SerializationContext.Storage);
			// Any flag but 1, including -1 for an empty stream, is read as uncompressed.
			if (compressed != 1)
			{
				return formatter.Deserialize(stream);
			}
			using (GZipStream zip = new GZipStream(stream, CompressionMode.Decompress, true))
			{
				return formatter.Deserialize(zip);
			}
		}

		public static T Deserialize<T>(byte[] data)
		{
			using (MemoryStream stream = new MemoryStream(data))
			{
				return Deserialize<T>(stream);
			}
		}

		public static T Deserialize<T>(Stream stream)
		{
			return (T)Deserialize(stream);
		}

		private static BinaryFormatter CreateFormatter(SerializationContext context)
		{
			// Storage gives the File state and CLR gives Clone, which serialized types can check
			// in their StreamingContext.
			StreamingContextStates states = context == SerializationContext.Storage ? StreamingContextStates.File : StreamingContextStates.Clone;
			return new BinaryFormatter(null, new StreamingContext(states));
		}
	}
}
