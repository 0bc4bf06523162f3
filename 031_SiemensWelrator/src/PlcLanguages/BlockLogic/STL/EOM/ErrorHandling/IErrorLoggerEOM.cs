using Siemens.Welrator.PlcLanguages.BlockLogic.STL.EOM.Implementation.ErrorHandling;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.STL.EOM.ErrorHandling
{
    /// <summary>
    /// Collects the errors of one import. Passing abortAfterError as true stops further logging for
    /// the current statement, and reading Abort before logging avoids reporting the same error
    /// twice.
    /// </summary>
    interface IErrorLoggerEOM
    {
        /// <summary>
        /// Indicates if the error occured during veryfying a statement or
        /// a statement data item.
        /// If this property is set to true, no error logging should take
        /// place (bacause the error has already been reported).
        /// </summary>
        bool Abort
        {
            // Relevant after a LogError call with abortAfterError set to true.
            get;
        }

        /// <summary>
        /// Inserts the given error into this ErrorLogger.
        /// </summary>
        /// <param name="elementType">The element type for which the error occured.</param>
        /// <param name="errorKind">The kind of error which occured.</param>
        /// <param name="extendedErrorInfo">Optional extended information
        /// about the error which occured.</param>
        /// <param name="abortAfterError">Should be set to true if the current
        /// statement should be skipped and no more errors for this statement
        /// should be logged.</param>
        void LogError(ElementTypeEOM elementType, ErrorKindEOM errorKind, IExtendedErrorInfoEOM extendedErrorInfo = null, bool abortAfterError = false);

        /// <summary>
        /// Returns an import result that contains all errors that have been logged
        /// up to this point.
        /// </summary>
        /// <returns>Returns the import result (see further comment).</returns>
        IImportResultEOM GetLoggingResult();
    }
}
