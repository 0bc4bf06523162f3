using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Ipi
{
    /// <summary>
    /// Null object transition. It is never exportable, never exported, has no IPI object and no log
    /// entries, so callers need no null checks.
    /// </summary>
    internal sealed class InvalidTransition : IExportTransition
    {
        /// <summary>
        /// No IPI object available, because it is the invalid transition.
        /// </summary>
        public ICoreObject IpiObject
        {
            [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods",
                Justification = "null check is not necessary since IpiObject must be null in this transition case.")]
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Its not available in this scenario, due to that this class is only handling the invalid export case.
        /// </summary>
        public IList<Siemens.Automation.CommonServices.PersistentLogging.LogEntryData> ErrorLogs
        {
            get
            {
                // A new empty list is built on every access, so entries added to it are lost.
                return new List<Siemens.Automation.CommonServices.PersistentLogging.LogEntryData>(0);
            }
        }

        /// <summary>
        /// It is not exportable because this implementation does not provide this functionality.
        /// </summary>
        public bool IsExportable
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// It is never exported because this implementation does not provide this functionality.
        /// </summary>
        public bool IsExported
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// No operation is performed - can never be exported, because of this current implementation, which handles the invalid export transition case.
        /// </summary>
        /// <returns>This export returns always false and indicates this transition state, operation was never executed.</returns>
        public bool Export()
        {
            return false;
        }
    }
}
