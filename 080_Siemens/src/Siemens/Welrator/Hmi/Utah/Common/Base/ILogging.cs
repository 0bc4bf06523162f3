namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// The log of an import: messages with their level.
	/// </summary>
	public interface ILogging
	{
		void WriteLine(string message, LogLevel level);

		/// <summary>Writes the text (in the user's language) to the log.</summary>
		void WriteLine(MultiLanguageStringData message, LogLevel level);
	}
}
