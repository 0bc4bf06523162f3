/*
 * Reuses offset 10 for IRDataPointer and, with only a parameterless constructor, always starts
 * from a zeroed 64-byte buffer.
 */
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common
{
	internal class MainContentStructSdb2008 : MainContentStruct
	{
		public int IRDataPointer{get{return BufferManager.Read16(data, 10);}set{BufferManager.Write16(data, 10, value);}}
		public MainContentStructSdb2008()
		{
		}
	}
}
