/*
 * Extends the 64-byte header with four 16-bit pointer fields at offsets 10, 12, 14 and 16,
 * directly after NumberOfPointers; the array constructor passes its input to the base, which keeps
 * it only when it is 64 bytes long.
 */
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common
{
	internal class MainContentStructSdb2003 : MainContentStruct
	{
		public MainContentStructSdb2003()
		{
		}

		public MainContentStructSdb2003(byte[] _data) : base(_data)
		{
		}
		public int IODevicePointer{get{return BufferManager.Read16(data, 10);}set{BufferManager.Write16(data, 10, value);}}
		public int ARTablePointer{get{return BufferManager.Read16(data, 12);}set{BufferManager.Write16(data, 12, value);}}
		public int iDeviceTablePointer{get{return BufferManager.Read16(data,14);}set{BufferManager.Write16(data, 14, value);}}
		public int StationNameAliasTablePointer{get{return BufferManager.Read16(data, 16);}set{BufferManager.Write16(data, 16, value);}}
	}
}
