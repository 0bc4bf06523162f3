namespace Siemens.Welrator.Hmi.Utah.Project
{
	/// <summary>
	/// What a progress bar status event asks of the progress dialog. The sender's names (Start,
	/// Heading/StartProgress, Step, Finish) are the receiver's (CREATE, INIT, UPDATE, CLOSE).
	/// </summary>
	public enum ProgressBarStatus
	{
		CREATE,
		INIT,
		UPDATE,
		CLOSE,
		Start = CREATE,
		Heading = INIT,
		StartProgress = INIT,
		Step = UPDATE,
		Finish = CLOSE
	}
}
