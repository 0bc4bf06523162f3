using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using System.Collections.Generic;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification;

namespace Siemens.Welrator.PlcLanguages.PLInterface
{
    /// <summary>
    /// The operand update info access of the PLC languages (named by AdaptIdentChangesDlc, OperandUpdateInfoAccess).
    /// </summary>
    public interface IOperandUpdateInfoAccess
    {
        IEnumerable<OperandUpdateInfo> ConvertFrom(IIdentChangeCollection identChanges);
    }
}
