namespace Siemens.Welrator.Lang.Platform.DOLInternal.Tasks
{
	/// <summary>
	/// Skip is 0, the default, so a task that does not set this never runs Prepare.
	/// </summary>
	public enum PrepareOption
	{
		Skip = 0,
		Run = 1,
		RunOutsideTransaction = 2,
		// Members the PLC languages name that this copy lacked (values follow the last one).
		SynchronousPrepareAndFinish = 3,
		// Names the platform's scheduler gives.
		NonTransactional = RunOutsideTransaction
	}
}
