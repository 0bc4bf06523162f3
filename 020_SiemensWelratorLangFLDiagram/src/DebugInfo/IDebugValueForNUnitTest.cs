using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo
{
    /// <summary>
    /// Provides some additional members from IDebugValue that are only for NUnitTest.
    /// </summary>
    internal interface IDebugValueForNUnitTest
    {
        /// <summary>
        /// Returns true if the IDebugValue contains a valid debug value.
        /// </summary>
        /// <param name="outputFormatIsValid">if the return value is true then this out parameter is true if the output answer, otherwise false.</param>
        /// <returns>true if a IDebugDebugValue has set in the IDebugValue otherwise false.</returns>
        bool TryGetOutputFormatValid(out bool outputFormatIsValid);

        /// <summary>
        /// Returns the current ChangeCounter of the IDebugDataAddress, beeing an answer of the IDebugValue.
        /// </summary>
        /// <param name="changeCounter">if the return value is true then this out parameter is the ChangeCounter of the active IDebugDataAddress if a IDebugDataAddress is present otherwise it is null.</param>
        /// <returns>true if a IDebugDataAddress has set in the IDebugValue otherwise false.</returns>
        bool TryGetChangeCounter(out int changeCounter);
    }
}
