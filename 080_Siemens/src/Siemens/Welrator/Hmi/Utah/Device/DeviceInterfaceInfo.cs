using System;

namespace Siemens.Welrator.Hmi.Utah.Device
{
	/// <summary>
	/// The interface a device is reached through for transfer: its type (serial, MPI, Ethernet,
	/// S7 Ethernet, USB, USB stick) and two parameters whose meaning depends on it (e.g. the port or
	/// drive, the address or alias).
	/// </summary>
	public struct DeviceInterfaceInfo
	{
		public string InterfaceType { get; set; }

		public string Parameter1 { get; set; }

		public string Parameter2 { get; set; }

		/// <summary>The transfer mode (holds "DOWNLOAD_FILE" where the project goes to a file first).</summary>
		public string Parameter3 { get; set; }

		/// <summary>The file of a transfer to a file; empty for a transfer to the device.</summary>
		public string Parameter4 { get; set; }
	}
}
