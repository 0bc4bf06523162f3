namespace Siemens.Welrator.Hmi.Utah.Common.Services
{
	/// <summary>
	/// The level of a message shown by the UI error service, which decides its icon. The callers
	/// name the levels in several spellings; each spelling is the same level.
	/// </summary>
	public enum UIErrorServiceLevel
	{
		Information,
		Info = Information,
		info = Information,
		Question,
		ask = Question,
		Warning,
		Exclamation = Warning,
		warn = Warning,
		Error,
		ERROR = Error,
		error = Error,
		ErrorNonFatal,
		Severe,
		Severity = Severe
	}
}
