/*
 * Result of an import: an error flag and the logged errors. The list is returned as received,
 * except that null is replaced by an empty list, so GetLoggedErrors never returns null.
 */
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.EOM.ErrorHandling;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.STL.EOM.Implementation.ErrorHandling
{
    internal class ImportResultEOM : IImportResultEOM
    {
        public ImportResultEOM(bool error, IList<IErrorInfoEOM> loggedErrors)
        {
            // The flag is taken as given rather than derived from the list.
            Error = error;
            m_LoggedErrors = loggedErrors ?? new List<IErrorInfoEOM>();
        }

        private readonly IList<IErrorInfoEOM> m_LoggedErrors;

        /// <inheritdoc />
        public bool Error { get; private set; }

        /// <inheritdoc />
        public IEnumerable<IErrorInfoEOM> GetLoggedErrors()
        {
            return m_LoggedErrors;
        }
    }
}
