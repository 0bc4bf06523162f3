namespace Siemens.Welrator.Safety.Core.Log.Formatter
{
    /// <summary>
    /// Provides the log formatter
    /// </summary>
    public interface ILogFormatter<in T>
    {
        /// <summary>
        /// T is contravariant, so a formatter for a base message type can also format derived
        /// messages.
        /// </summary>
        string ApplyFormat(T logMessage);
    }
}
