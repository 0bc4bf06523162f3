/*
 * Declares what it takes to read a compiled-help file as structured storage: an instance of
 * TStorage is cast to ITStorage, its StgOpenStorage opens the file by name with STGM mode bits,
 * and the returned IStorage opens inner streams by name as ComTypes.IStream. Each interface's
 * declared order fixes its vtable slots, so inserting, dropping or reordering a method calls the
 * wrong native function.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace Siemens.Welrator.Hmi.Utah.Common.Utils.Win32
{
	/// <summary>The storage modes (STGM_*) the compiled-help storage is opened with.</summary>
	public static class InteropContants
	{
		/// <summary>
		/// STGM_READ is zero, so read access is the default and a mode is built by OR-ing in a
		/// share flag: STGM_READ | STGM_SHARE_DENY_WRITE is 0x20.
		/// </summary>
		public const int STGM_READ = 0x00000000;
		public const int STGM_WRITE = 0x00000001;
		public const int STGM_READWRITE = 0x00000002;
		public const int STGM_SHARE_DENY_NONE = 0x00000040;
		/// <summary>
		/// The share modes are one field, not separate bits: DENY_READ 0x30 holds the bits of both
		/// DENY_WRITE 0x20 and EXCLUSIVE 0x10, so compare them by equality.
		/// </summary>
		public const int STGM_SHARE_DENY_READ = 0x00000030;
		public const int STGM_SHARE_DENY_WRITE = 0x00000020;
		public const int STGM_SHARE_EXCLUSIVE = 0x00000010;
	}

	/// <summary>
	/// A structured storage (COM IStorage), as the compiled-help (CHM) storage gives it: its
	/// streams are opened by name. The methods are in the interface's order.
	/// </summary>
	[ComImport]
	[Guid("0000000B-0000-0000-C000-000000000046")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IStorage
	{
		/// <summary>
		/// Without PreserveSig, a failing HRESULT raises COMException and the declared return value
		/// comes from the native out parameter.
		/// </summary>
		IStream CreateStream([MarshalAs(UnmanagedType.LPWStr)] string name, uint mode, uint reserved1, uint reserved2);

		/// <summary>
		/// The reserved arguments are expected to be zero; mode is a uint, so the int values of
		/// InteropContants are cast.
		/// </summary>
		IStream OpenStream([MarshalAs(UnmanagedType.LPWStr)] string name, IntPtr reserved1, uint mode, uint reserved2);

		IStorage CreateStorage([MarshalAs(UnmanagedType.LPWStr)] string name, uint mode, uint reserved1, uint reserved2);

		IStorage OpenStorage([MarshalAs(UnmanagedType.LPWStr)] string name, IntPtr priority, uint mode, IntPtr exclude, uint reserved);

		void CopyTo(uint excludeCount, IntPtr excludeIds, IntPtr exclude, IStorage destination);

		void MoveElementTo([MarshalAs(UnmanagedType.LPWStr)] string name, IStorage destination, [MarshalAs(UnmanagedType.LPWStr)] string newName, uint flags);

		void Commit(uint commitFlags);

		void Revert();

		void EnumElements(uint reserved1, IntPtr reserved2, uint reserved3, out IntPtr enumerator);

		void DestroyElement([MarshalAs(UnmanagedType.LPWStr)] string name);

		void RenameElement([MarshalAs(UnmanagedType.LPWStr)] string oldName, [MarshalAs(UnmanagedType.LPWStr)] string newName);

		void SetElementTimes([MarshalAs(UnmanagedType.LPWStr)] string name, IntPtr creation, IntPtr access, IntPtr modification);

		void SetClass(ref Guid classId);

		void SetStateBits(uint stateBits, uint mask);

		/// <summary>
		/// statFlag chooses whether Stat also returns the element's name.
		/// </summary>
		void Stat(out System.Runtime.InteropServices.ComTypes.STATSTG statistics, uint statFlag);
	}

	/// <summary>
	/// The opener of compiled-help storages (InfoTech storage system, itss.dll). The methods are
	/// in the interface's order.
	/// </summary>
	[ComImport]
	[Guid("88CC31DE-27AB-11D0-9DF9-00A0C922E6EC")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface ITStorage
	{
		IStorage StgCreateDocfile([MarshalAs(UnmanagedType.LPWStr)] string name, int mode, int reserved);

		IStorage StgCreateDocfileOnILockBytes(IntPtr lockBytes, int mode, int reserved);

		int StgIsStorageFile([MarshalAs(UnmanagedType.LPWStr)] string name);

		int StgIsStorageILockBytes(IntPtr lockBytes);

		/// <summary>
		/// priority and exclude are raw pointers, where IntPtr.Zero means none.
		/// </summary>
		IStorage StgOpenStorage([MarshalAs(UnmanagedType.LPWStr)] string name, IntPtr priority, int mode, IntPtr exclude, int reserved);

		IStorage StgOpenStorageOnILockBytes(IntPtr lockBytes, IntPtr priority, int mode, IntPtr exclude, int reserved);

		void StgSetTimes([MarshalAs(UnmanagedType.LPWStr)] string name, IntPtr creation, IntPtr access, IntPtr modification);

		void SetControlData(IntPtr controlData);

		void DefaultControlData(out IntPtr controlData);

		void Compact([MarshalAs(UnmanagedType.LPWStr)] string name, int compactionLevel);
	}

	/// <summary>The InfoTech storage system's COM class (creates an <see cref="ITStorage"/>).</summary>
	[ComImport]
	[Guid("5D02926A-212E-11D0-9DF9-00A0C922E6EC")]
	public class TStorage
	{
	}
}
