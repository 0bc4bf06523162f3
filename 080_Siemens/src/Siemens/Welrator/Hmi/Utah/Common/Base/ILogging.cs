namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// The log of an import: messages with their level.
	/// </summary>
	public interface ILogging
	{
		void WriteLine(string message, LogLevel level);
	}
}
