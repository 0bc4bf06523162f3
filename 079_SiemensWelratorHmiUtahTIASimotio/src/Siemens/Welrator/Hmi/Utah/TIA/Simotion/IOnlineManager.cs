using System;

namespace Siemens.Welrator.Hmi.Utah.TIA.Simotion
{
	/// <summary>Takes the HMI devices online or downloads to them through the motion-control workbench.</summary>
	public interface IOnlineManager
	{
		/// <summary>Starts going online or downloading; whether it started.</summary>
		bool StartAction(OnlineDownload what);

		/// <summary>Downloads to the devices of the given objects.</summary>
		void LoadTargetDevice(ref Guid[] objectIds);
	}
}
