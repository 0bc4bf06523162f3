namespace Siemens.Welrator.PlcLanguages.FingerprintService.Trace
{
    /// <summary>
    /// Interface for Trace operations
    /// </summary>
    internal interface ITrace
    {
        /// <summary>
        /// Log trace message
        /// </summary>
        /// <param name="sourceMethod"></param>
        /// <param name="message"></param>
        void Trace(string sourceMethod, string message);
    }
}
