using Siemens.Welrator.Hmi.Utah.Common.Base;


namespace Siemens.Welrator.Hmi.Utah.Framework
{
	/// <summary>
	/// The state of a silent (smart) start of the engineering system in the background: the
	/// markers and the semaphore it keeps in files, and whether it listens, was cancelled or runs.
	/// </summary>
	public interface ISmartStartState
	{
		void SetWaitNotification();
		void RemoveWaitNotifcation();
		bool IsWaitNotificationSet();
		void AttachToConfigService(IConfiguration configService);
		void DetachFromConfigService();
		bool UseSmartStart();
		bool IsSmartStartPossibleInSettings();
		bool IsSmartStartPossibleInConfiguration();
		void RemoveSilentBackgroundStartMarker();
		void SetSilentBackgroundStartMarker();
		ISmartStartSemaphore SetSemaphore();
		void ReleaseSemaphore();
		bool IsAnotherProcessStartingSilent(out ISmartStartSemaphore semaphore);
		bool IsInListeningMode { get; set; }
		bool IsCanceled { get; set; }
		bool IsStartingSilently { get; }
	}
}
