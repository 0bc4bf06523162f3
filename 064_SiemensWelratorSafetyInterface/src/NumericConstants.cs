namespace Siemens.Welrator.Safety.Interface
{
    /// <summary>
    /// Numeric constants shared between classic ANSI-C and .NET code
    /// </summary>
    public class NumericConstants
    {
        /// <summary>
        /// Maximum size of the unpadded UTF8 encoded user name at FHistoryEntry.FWriteHistory.Username
        /// </summary>
        public const int UsernameForFChangeHistoryMaxLength = 256;
    }
}
