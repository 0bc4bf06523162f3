/*
 * Declares the COM IMalloc interface, so the object SHGetMalloc fills in can be cast to it and
 * called directly.
 */
using System;
using System.Runtime.InteropServices;


namespace Siemens.Welrator.Hmi.Utah.Common.Utils.Win32
{
	/// <summary>
	/// COM interfaces the program uses directly (the shell's memory allocator).
	/// </summary>
	public static class Com
	{
		[ComImport]
		[Guid("00000002-0000-0000-C000-000000000046")]
		[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
		public interface IMalloc
		{
			/// <summary>
			/// PreserveSig returns each raw native result instead of raising on failure.
			/// </summary>
			[PreserveSig]
			IntPtr Alloc(int cb);

			[PreserveSig]
			IntPtr Realloc(IntPtr pv, int cb);

			[PreserveSig]
			void Free(IntPtr pv);

			[PreserveSig]
			int GetSize(IntPtr pv);

			[PreserveSig]
			int DidAlloc(IntPtr pv);

			[PreserveSig]
			void HeapMinimize();
		}
	}
}
