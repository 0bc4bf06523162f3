/*
 * Compresses and decompresses byte arrays with zlib deflate, optionally primed by a preset
 * dictionary chosen per data kind. Dictionaries are embedded text resources loaded lazily on first
 * use, with tabs and line breaks stripped, then UTF-8 encoded. Compressed output begins with a
 * four-byte big-endian header encoding the version type and whether a dictionary was used.
 * Decompression skips those four bytes and looks the dictionary up again by type, so both sides
 * must pass the same type.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using Siemens.Automation.Basics.Collections;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.Compression;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.Compressing
{
	public sealed class ZLib : DlcBase, IZLib
	{
		/// <summary>
		/// One lazy entry per data kind; Lazy defers the resource read until a dictionary is first
		/// needed, and by default computes its value once even under concurrent access.
		/// </summary>
		private readonly PEDictionary<DictTypes, Lazy<byte[]>> m_Dictionaries = new PEDictionary<DictTypes, Lazy<byte[]>>();

		internal ZLib()
		{
			this.m_Dictionaries.Add(DictTypes.DICT_BODYDESC, new Lazy<byte[]>(() => ZLib.LoadDictionary("Dictionary_Bodydesc.txt")));
			this.m_Dictionaries.Add(DictTypes.DICT_DEBUGINFO, new Lazy<byte[]>(() => ZLib.LoadDictionary("Dictionary_DebugInfo.txt")));
			this.m_Dictionaries.Add(DictTypes.DICT_NWC, new Lazy<byte[]>(() => ZLib.LoadDictionary("Dictionary_NWC.txt")));
			this.m_Dictionaries.Add(DictTypes.DICT_NWT, new Lazy<byte[]>(() => ZLib.LoadDictionary("Dictionary_NWT.txt")));
			this.m_Dictionaries.Add(DictTypes.DICT_INTFDESC, new Lazy<byte[]>(() => ZLib.LoadDictionary("Dictionary_IntfDesc.txt")));
			this.m_Dictionaries.Add(DictTypes.DICT_TAGINTFDESC, new Lazy<byte[]>(() => ZLib.LoadDictionary("Dictionary_IntfDescTAG.txt")));
			this.m_Dictionaries.Add(DictTypes.DICT_INTREFDATA, new Lazy<byte[]>(() => ZLib.LoadDictionary("Dictionary_IntRefData.txt")));
			this.m_Dictionaries.Add(DictTypes.DICT_EXTREFDATA, new Lazy<byte[]>(() => ZLib.LoadDictionary("Dictionary_ExtRefData.txt")));
			this.m_Dictionaries.Add(DictTypes.DICT_TAGLINECOMM, new Lazy<byte[]>(() => ZLib.LoadDictionary("Dictionary_TagLineComm.txt")));
			// Body and interface line comments share one resource file, which each of the two
			// entries loads separately.
			this.m_Dictionaries.Add(DictTypes.DICT_BODYLINECOMM, new Lazy<byte[]>(() => ZLib.LoadDictionary("Dictionary_LineComm.txt")));
			this.m_Dictionaries.Add(DictTypes.DICT_INTFLINECOMM, new Lazy<byte[]>(() => ZLib.LoadDictionary("Dictionary_LineComm.txt")));
			this.m_Dictionaries.Add(DictTypes.DICT_IDENTES, new Lazy<byte[]>(() => ZLib.LoadDictionary("Dictionary_IdentES.txt")));
			this.m_Dictionaries.Add(DictTypes.DICT_COMPSETTINGS, new Lazy<byte[]>(() => ZLib.LoadDictionary("Dictionary_CompilerSettings.txt")));
		}

		byte[] IZLib.Compress(DictTypes type, byte[] strToCompress, DictionaryVersionType dictVersionType)
		{
			if (strToCompress == null)
			{
				throw new ArgumentNullException("strToCompress");
			}
			// Empty input comes back as is, with no header, and DeCompress likewise returns empty
			// input unchanged.
			if (strToCompress.Length == 0)
			{
				return strToCompress;
			}
			byte[] result;
			using (PEMemoryStream peMemoryStream = new PEMemoryStream(2048))
			{
				// ToArray is taken only after this compress stream is disposed, so output it emits
				// on close is included.
				using (Stream stream = this.CreateCompressStream(type, peMemoryStream, dictVersionType))
				{
					stream.Write(strToCompress, 0, strToCompress.Length);
				}
				result = peMemoryStream.ToArray();
			}
			return result;
		}

		byte[] IZLib.DeCompress(DictTypes type, byte[] strToDecompress)
		{
			if (strToDecompress == null)
			{
				throw new ArgumentNullException("strToDecompress");
			}
			if (strToDecompress.Length == 0)
			{
				return strToDecompress;
			}
			// The dictionary is not recorded in the data, so the caller's type must match the one
			// used for compression.
			byte[] dictionary = this.GetDictionary(type);
			ZlibDeflateDictionary dictionary2 = (dictionary == null) ? null : new ZlibDeflateDictionary(dictionary);
			PEMemoryStream peMemoryStream = new PEMemoryStream(2048);
			// The source view starts at offset 4, skipping the header that CreateCompressStream
			// wrote before the deflate data.
			using (ZlibDeflateStream zlibDeflateStream = new ZlibDeflateStream(new PEMemoryStream(strToDecompress, 4, strToDecompress.Length - 4, false), CompressionMode.Decompress, dictionary2))
			{
				// A shared buffer is reused for the read loop; each chunk is copied out until Read
				// returns 0.
				using (SharedBuffer.SharedBufferUsage<byte> sharedBufferUsage = SharedBuffer.UseBuffer<byte>())
				{
					byte[] buffer = sharedBufferUsage.Buffer;
					int count;
					while ((count = zlibDeflateStream.Read(buffer, 0, buffer.Length)) > 0)
					{
						peMemoryStream.Write(buffer, 0, count);
					}
					return peMemoryStream.ToArray();
				}
			}
		}

		public Stream CreateCompressStream(DictTypes type, Stream outputStream, DictionaryVersionType dictVersionType)
		{
			if (outputStream == null)
			{
				throw new ArgumentNullException("outputStream");
			}
			byte[] dictionary = this.GetDictionary(type);
			// The header is written before the deflate stream is created, so it stays uncompressed
			// ahead of the data.
			outputStream.Write(ZLib.GetVersionArray(dictVersionType, dictionary != null), 0, 4);
			ZlibDeflateDictionary dictionary2 = (dictionary == null) ? null : new ZlibDeflateDictionary(dictionary);
			return new ZlibDeflateStream(outputStream, CompressionMode.Compress, dictionary2, Siemens.Automation.Compression.CompressionLevel.Maximum);
		}

		private static byte[] GetVersionArray(DictionaryVersionType version, bool withDictionary)
		{
			uint header;
			switch (version)
			{
			case DictionaryVersionType.V11Compatible:
				// For V11Compatible without a dictionary the header is 1; for any other version
				// without a dictionary it is 0.
				header = (withDictionary ? 2550136833u : 1u);
				break;
			default:
				header = (withDictionary ? 2550136834u : 0u);
				break;
			}
			// BitConverter uses machine byte order, little-endian on common platforms, so
			// reversing yields big-endian; for example a header of 1 becomes bytes 00 00 00 01.
			return Enumerable.Reverse(BitConverter.GetBytes(header)).ToArray();
		}

		private byte[] GetDictionary(DictTypes type)
		{
			Lazy<byte[]> lazy;
			// A type with no registered entry leaves lazy null and gives no dictionary, so the
			// data is compressed without one.
			this.m_Dictionaries.TryGetValue(type, out lazy);
			if (lazy == null)
			{
				return null;
			}
			return lazy.Value;
		}

		private static byte[] LoadDictionary(string filename)
		{
			// A missing resource or an empty file yields null, which leads to compression without
			// a dictionary and a header marked accordingly.
			Stream manifestResourceStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Siemens.Welrator.Lang.Compressing.Dictionaries." + filename);
			if (manifestResourceStream == null)
			{
				return null;
			}
			string text;
			using (StreamReader reader = new StreamReader(manifestResourceStream, System.Text.Encoding.UTF8))
			{
				text = reader.ReadToEnd();
			}
			if (string.IsNullOrEmpty(text))
			{
				return null;
			}
			// Only tabs, line feeds and carriage returns are removed while spaces stay, so the
			// file can span several lines without changing the dictionary bytes.
			text = text.Replace("\t", "").Replace("\n", "").Replace("\r", "");
			return System.Text.Encoding.UTF8.GetBytes(text);
		}

	}
}
