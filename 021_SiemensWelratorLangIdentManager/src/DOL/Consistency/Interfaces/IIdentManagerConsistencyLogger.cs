/*
 * Declares the consistency-check logging surface: a root info entry, the underlying logger,
 * formatted action messages under an optional parent, and success reporting.
 */
using Siemens.Welrator.PlcLanguages.Consistency;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Consistency.Interfaces
{
    public interface IIdentManagerConsistencyLogger
    {
        ICheckConsistencyInfo RootInfoObject { get; }
        ICheckConsistencyLogger BaseLogger { get; }

        ICheckConsistencyInfo LogActionMessage(ICheckConsistencyInfo parentInfo, string formatText, params object[] parameters);
        ICheckConsistencyInfo LogActionMessage(string formatText, params object[] parameters);

        /// <summary>
        /// parentInfo defaults to null, so callers may omit it.
        /// </summary>
        void ReportSuccess(ICheckConsistencyInfo parentInfo = null);
    }
}
