/*
 * Logs a general error or warning by service id and message id with MessageCellParameters, and
 * returns the resulting IMessageCell.
 */
using Siemens.Automation.CommonServices;

namespace Siemens.Welrator.Lang.Build.DOLInternal.TIA.MakeWorkflow.Logging
{
    public interface ITiaCompileLogger
    {
        IMessageCell LogGeneralError(string serviceId, string messageId, MessageCellParameters parameters);

        IMessageCell LogGeneralWarning(string serviceId, string messageId, MessageCellParameters parameters);
    }
}
