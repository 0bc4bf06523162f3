/*
 * Holds a 64-byte header block with 16-bit fields at offsets 0, 2, 4 and 8 and a single byte at 6,
 * all accessed through BufferManager; the derived classes add pointer fields from offset 10.
 */
using System;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common
{
	internal class MainContentStruct
	{
		protected byte[] data = new byte[64];
		public MainContentStruct()
		{
		}
		/// <summary>
		/// The array is adopted only when it is exactly 64 bytes long; any other size is ignored
		/// and the zeroed default buffer stays in use.
		/// </summary>
		public MainContentStruct(byte[] _data)
		{
			if (_data.Length == 64)
			{
				this.data = _data;
			}
		}
		public int Length{get{return data.Length;}}

		public byte[] ToByteArray{get {return data;}}
		public int BlockLength{get{return BufferManager.Read16(data, 0);}set{BufferManager.Write16(data, 0, value);}}
		public int Version{get{return BufferManager.Read16(data, 2);}set{BufferManager.Write16(data, 2, value);}}
		public int StationNr{get{return BufferManager.Read16(data, 4);}set{BufferManager.Write16(data, 4, value);}}
		public int IOSystemNr{get{return BufferManager.Read8(data, 6);}set{BufferManager.Write8(data, 6, value);}}
		public int NumberOfPointers{get{return BufferManager.Read16(data, 8);}set{BufferManager.Write16(data, 8, value);}}
	}
}
