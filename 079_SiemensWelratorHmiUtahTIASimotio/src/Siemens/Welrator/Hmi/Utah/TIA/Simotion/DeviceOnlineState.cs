using System;

namespace Siemens.Welrator.Hmi.Utah.TIA.Simotion
{
	/// <summary>How taking an HMI device online or offline ended, as the host is told.</summary>
	public enum DeviceOnlineState
	{
		OnlineSuccessful,
		OnlineNotPossibleTransferError,
		OnlineDeviceError,
		OnlineWillNotNotGoOnline,
		OnlineStopped
	}
}
