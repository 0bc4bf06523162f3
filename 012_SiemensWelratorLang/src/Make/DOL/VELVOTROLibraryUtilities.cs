using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.Make.DOL
{
    /// <summary>
    /// public interface for PLCLibraryUtilities (private project dependency overwriting).
    /// </summary>
    internal interface VELVOTROLibraryUtilities
    {
        /// <summary>
        /// Returns all matches in the controller target, so the array may hold several objects or
        /// none.
        /// </summary>
        ICoreObject[] FindLibraryTypeInPlcProgram(string originalPartName, ICoreObject controllerTarget);
    }
}
