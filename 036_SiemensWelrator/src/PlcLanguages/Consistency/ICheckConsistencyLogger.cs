using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.CrossReference.DOLInternal.Database;
using Siemens.Welrator.PlcLanguages.Consistency.XRef.Internal;
using Siemens.Welrator.Lang.Common.DOLExternal.ErrorHandling;

namespace Siemens.Welrator.PlcLanguages.Consistency
{
    /// <summary>
    /// This is the logging device of checkconsistency. it is used to properly deliver handled log entries to the end user. It is also used to collect String Messages or Aspects for linking in the CrossReference.
    /// </summary>
    /// 
    public interface ICheckConsistencyLogger
    {
        /// <summary>
        /// Each overload adds an entry under parentInfo and returns it, so the caller can pass it
        /// as the parent of nested entries.
        /// </summary>
        ICheckConsistencyInfo LogMessage(ICheckConsistencyInfo parentInfo, IConsistencyMessage message, params object[] messageParameters);
        ICheckConsistencyInfo LogMessage(ICheckConsistencyInfo parentInfo, IConsistencyMessage message, Siemens.Automation.CommonServices.ILocationNavigator gotoNavigator, params object[] messageParameters);
        ICheckConsistencyInfo LogActionMessage(ICheckConsistencyInfo parentInfo, string formatText, params object[] parameters);
        /// <summary>
        /// Records a success entry under parentInfo.
        /// </summary>
        void ReportSuccess(ICheckConsistencyInfo parentInfo);
        /// <summary>
        /// Top of the message tree; every hierarchy of entries starts from here.
        /// </summary>
        ICheckConsistencyInfo RootInfoObject { get; }
    }
}
