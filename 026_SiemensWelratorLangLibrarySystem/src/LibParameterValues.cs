namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL
{
    /// <summary>
    /// Fixed values of the PLC library service.
    /// </summary>
    internal static class LibParameterValues
    {
        /// <summary>
        /// The feedback number the library service logs its own texts under with the feedback service number 4711: the
        /// number the program's other direct texts of that service take (036's Logger, 046's VAT data exchange
        /// feedback: 4711, 101).
        /// </summary>
        internal const int DatFileNumber = 101;
    }
}
