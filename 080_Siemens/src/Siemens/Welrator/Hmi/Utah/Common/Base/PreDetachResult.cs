namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// What a service or snap-in answers when asked whether it may be detached. The names for
	/// going ahead share one value, so callers that compare against any of them agree.
	/// </summary>
	public enum PreDetachResult
	{
		OK = 0,
		Ok = OK,
		Success = OK,
		CanClose = OK,
		CanDetach = OK,
		OkToClose = OK,
		Ready = OK,
		ReadyToUnload = OK,
		NotNeeded = OK,
		goAheadToPostDetach = OK,
		CancelDetach = 1,
		SnapInBusy = 2,
		SnapInPreventsClosing = 3,
		Disable = 4
	}
}
