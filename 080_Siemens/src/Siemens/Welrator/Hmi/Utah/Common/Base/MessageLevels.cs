namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// The level of a message written to the output or log.
	/// </summary>
	public enum MessageLevels
	{
		Info,
		Information,
		Inform,
		INFO,
		Succeed,
		Success,
		NoRuntimeProblem,
		Trace,
		Debug,
		LEVEL_DEBUGINFO,
		Event,
		Low,
		Medium,
		High,
		ThirdPriorityHint,
		Warning,
		Error,
		IsErrorMessage,
		Critical,
		Fatal,
		Always
	}
}
