using System;
using System.Runtime.InteropServices;

namespace Siemens.Welrator.Hmi.Utah.TIA.Simotion
{
	/// <summary>
	/// The workbench's clipboard record of copied objects as one flat block (at most 100
	/// objects): the tree drag-drop manager writes the HMI objects in it so the workbench can
	/// paste them. Ids and types are 16 bytes per object.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct UmcDataObjects2
	{
		/// <summary>Most objects the record holds.</summary>
		public const int MaxObjects = 100;

		/// <summary>0 copy, 1 move.</summary>
		public int bMove;

		public int dwCount;

		[MarshalAs(UnmanagedType.ByValArray, SizeConst = MaxObjects * 16)]
		public byte[] objIDs;

		[MarshalAs(UnmanagedType.ByValArray, SizeConst = MaxObjects * 16)]
		public byte[] typeIDs;

		[MarshalAs(UnmanagedType.ByValArray, SizeConst = MaxObjects)]
		public int[] stateFlags;

		[MarshalAs(UnmanagedType.ByValArray, SizeConst = MaxObjects)]
		public int[] bObjectIsSrc;

		[MarshalAs(UnmanagedType.ByValArray, SizeConst = MaxObjects)]
		public int[] linkID;

		[MarshalAs(UnmanagedType.ByValArray, SizeConst = MaxObjects * 56)]
		public byte[] linkData;

		public int lDataBufLen;

		[MarshalAs(UnmanagedType.ByValArray, SizeConst = MaxObjects)]
		public UInt64[] linkDataStart;

		[MarshalAs(UnmanagedType.ByValArray, SizeConst = MaxObjects)]
		public UInt64[] linkDataLen;
	}
}
