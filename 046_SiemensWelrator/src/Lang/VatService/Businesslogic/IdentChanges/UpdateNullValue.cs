/*
 * Value handler that ignores ident notifications and also the operand-changed hint, so UpdateLine
 * can call it unconditionally.
 */
using Siemens.Automation.ObjectFrame.Notification;

namespace Siemens.Welrator.Lang.VatService.Businesslogic.IdentChanges
{
    internal sealed class UpdateNullValue : UpdateNullObject, IUpdateValueOnIdentChange
    {
        #region IUpdateValueOnIdentChange Members

        public void PrepareBecauseOperandChanged(bool addressOperandHasChanged)
        { }

        #endregion
    }
}
