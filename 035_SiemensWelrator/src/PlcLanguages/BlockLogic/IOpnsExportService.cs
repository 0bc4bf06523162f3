using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Decides whether an object may be exported.
    /// </summary>
    [PublicUse]
    public interface IOpnsExportService
    {
        /// <summary>
        /// Checks if the ObjectFrame.ICoreObject can be exported
        /// The caller have to make sure that the correct object is supplied.
        /// Example: In case of PLCs the actual S7Project is obtained.
        /// </summary>
        bool IsExportAllowed(ICoreObject objectToExport);
    }
}
