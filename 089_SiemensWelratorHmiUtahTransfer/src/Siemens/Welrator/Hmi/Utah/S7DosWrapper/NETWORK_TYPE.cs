using System;

namespace Siemens.Welrator.Hmi.Utah.S7DosWrapper
{
	/// <summary>The network a device is reached through; IF_INVALID (-1) while none is chosen.</summary>
	public enum NETWORK_TYPE
	{
		IF_INVALID = -1,
		NETWORK_TYPE_MPI,
		IF_ISO_TCP,
		INDUSTRIAL_ETHERNET,
		TT_NETWORK_TYPE_ETHERNET,
		NT_IP_ONLY
	}
}
