using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.Lang.Debug.DOL.BreakpointService
{
    /// <summary>
    /// Interface for creating a message cell. Must be implemented by expert api.
    /// </summary>
    internal interface IBreakpointInformationCreator
    {
        /// <summary>
        /// Builds a message cell for the given message id and breakpoint, for example to pass to a
        /// BreakpointErrorHandler.
        /// </summary>
        IMessageCell CreateMessageCell(string messageId, IBreakPoint breakpoint);
    }
}
