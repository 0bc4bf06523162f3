namespace Siemens.Welrator.Lang.FLDiagram.DOL.XRefCheck
{
    /// <summary>
    /// Contains the result of a check. 
    /// </summary>
    /// <remarks>
    /// Some implementations of IXRefCheck may contain no result (null), though, depending on the options (IXRefCheckOptions) chosen.
    /// </remarks>
    internal interface IXRefCheckResult
    {
        /// <summary>
        /// Gets the number of errors found while a Check run:
        /// 0 (no errors), 1+ (errors), -1 (exception).
        /// </summary>
        int ErrorCount { get; }

        /// <summary>
        /// Gets a value indicating whether no error had been found. (If an exception was found, there was no success, too!)
        /// </summary>
        bool Success { get; }

        /// <summary>
        /// Gets what had been logged inside the check code.
        /// </summary>
        /// <returns>
        /// The logged message.
        /// </returns>
        string GetLoggedMessage();
    }
}
