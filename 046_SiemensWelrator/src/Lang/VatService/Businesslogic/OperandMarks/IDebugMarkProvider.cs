using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.Lang.VatService.Businesslogic.OperandMarks
{
    /// <summary>
    /// Looks up debug marks for debug addresses.
    /// </summary>
    internal interface IDebugMarkProvider
    {
        /// <summary>
        /// Gets the debug mark of a address, ignoring the range of the address (return always active debug mark if exist).
        /// </summary>
        /// <param name="address">The debug address.</param>
        IDebugMark GetDebugMark(IDebugDataAddress address);
    }
}
