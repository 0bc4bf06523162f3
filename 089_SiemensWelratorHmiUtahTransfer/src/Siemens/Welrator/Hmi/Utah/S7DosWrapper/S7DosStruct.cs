using System;
using System.Runtime.InteropServices;

namespace Siemens.Welrator.Hmi.Utah.S7DosWrapper
{
	/// <summary>The structures the S7 DOS network layer hands back (device identification, network nodes).</summary>
	public static class S7DosStruct
	{
		/// <summary>The answer of a device to the identify request of the S7 industrial-Ethernet discovery.</summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct S7IE_RES_Identify
		{
		}

		/// <summary>A node of the network (a device found on the bus).</summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct CD7NODESTRUCT
		{
		}
	}
}
