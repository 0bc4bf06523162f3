/*
 * Reacts to ident-manager change notifications for objects of the VarTableData or
 * VarTableForceData type and passes merged operands on to the table update logic. Attach rejects
 * any working context that is not persistent or is a view context. HandleIdentChanges builds the
 * default helpers and delegates to HandleIdentChangesInternal. That method filters by the context
 * object's type and by the Modified notification, converts the merges into OperandUpdateInfo
 * entries, and hands them with the table object to UpdateVarTableOnIdentChange. Both helpers are
 * parameters of the internal method, so other implementations can be passed in.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.Model.Debugging;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.VatService.Businesslogic.IdentChanges;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.VatService.Exceptions;

namespace Siemens.Welrator.Lang.VatService.Consistency.Idents
{
    /// <summary>
    /// Dlc that changes internal data if any ident changes happen.
    /// </summary>
    internal class AdaptIdentChangesDlc : DlcBase, IIdentChangeHandler
    {
        /// <summary>
        /// Performs a check on <see cref="DlcBase.WorkingContext"/>
        /// WorkingContextEnv must be Persistent
        /// IsViewContext must be false
        /// </summary>
        protected override void Attach()
        {
            // The base attach runs before the check, so a rejected context throws only after
            // base.Attach has already run.
            base.Attach();

            var workingContext = WorkingContext;
            if (workingContext.WorkingContextEnvironment != WorkingContextEnvironment.Persistence || workingContext.IsViewContext)
            {
                throw new VatServiceInvalidOperationException("The parameter shall be defined with WorkingContextEnvironment='" + 
                                                              nameof(WorkingContextEnvironment.Persistence) + "' and IsViewContext='false' but was WorkingContextEnvironment='" + 
                                                              workingContext.WorkingContextEnvironment + "' and IsViewContext='" + workingContext.IsViewContext + "'");
            }
        }

        /// <summary>
        /// called for each ident manager (e.g. vartab manager) being used by PlcLanguages.
        /// We react only on VarTab identmanager
        ///
        /// In case of Merge, we trigger an assign address update on VarTab
        /// </summary>
        public void HandleIdentChanges(NotificationType notificationType, IIdentChangeCollection identChanges)
        {
            var handleIdentChanges = new HandleIdentChanges();
            var operandUpdateInfoAccess = new OperandUpdateInfoAccess();
            HandleIdentChangesInternal(handleIdentChanges, operandUpdateInfoAccess, notificationType, identChanges);
        }

        /// <summary>
        /// The helpers are checked before any filter runs, so a null helper throws even for a
        /// notification that would otherwise be ignored.
        /// </summary>
        internal void HandleIdentChangesInternal(IHandleIdentChanges handleIdentChanges, IOperandUpdateInfoAccess operandUpdateInfoAccess, NotificationType notificationType, IIdentChangeCollection identChanges)
        {
            if (handleIdentChanges == null)
            {
                throw new ArgumentNullException(nameof(handleIdentChanges));
            }
            if (operandUpdateInfoAccess == null)
            {
                throw new ArgumentNullException(nameof(operandUpdateInfoAccess));
            }

            // Any link in this chain may be null, including identChanges itself; a null anywhere,
            // or a context object that is not an ICoreObject, ends the call without an error.
            var coreObject = identChanges?.IdentManager?.ExternalContext?.ContextObject as ICoreObject;
            if (coreObject == null)
            {
                return;
            }

            if (!coreObject.IsTypeOf(VarTableData.FullName) && 
                !coreObject.IsTypeOf(VarTableForceData.FullName))
            {
                return;
            }

            // Only Modified notifications are handled, and every other notification type is
            // ignored.
            if (notificationType != NotificationType.Modified)
            {
                return;
            }
            // The default converter returns null when there are no merged idents, so no update is
            // started in that case.
            var operandUpdateInfos = operandUpdateInfoAccess.ConvertFrom(identChanges);
            if (operandUpdateInfos == null)
            {
                return;
            }
            handleIdentChanges.UpdateVarTableOnIdentChange(coreObject, operandUpdateInfos);
        }
    }
}
