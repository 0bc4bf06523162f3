using Siemens.Automation.Basics;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.IPI.Export
{
    /// <summary>
    /// Provides access to methods for validation of target device for export.
    /// </summary>
    internal interface IExportValidation
    {
        /// <summary>
        /// Checks the validity of the target for export.
        /// </summary>
        /// <param name="errorMessage">The error message.</param>
        /// <returns>Returns the result of the validity check.</returns>
        bool CanExport(out MultilingualText errorMessage);
    }
}
