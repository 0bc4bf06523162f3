using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.STL.EOM.ErrorHandling
{
    /// <summary>
    /// Returned both by the statement generator and by the error logger.
    /// </summary>
    interface IImportResultEOM
    {
        /// <summary>
        /// Specifies, wether an structurally error occured during import.
        /// </summary>
        bool Error { get; }

        IEnumerable<IErrorInfoEOM> GetLoggedErrors();
    }
}
