/*
 * Address handler that never reacts to ident notifications; all of its behaviour comes from
 * UpdateNullObject.
 */
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification;

namespace Siemens.Welrator.Lang.VatService.Businesslogic.IdentChanges
{
    internal sealed class UpdateNullAddress : UpdateNullObject, IUpdateAddressOnIdentChange
    {
        #region IUpdateAddressOnIdentChange Members
        #endregion
   }
}
