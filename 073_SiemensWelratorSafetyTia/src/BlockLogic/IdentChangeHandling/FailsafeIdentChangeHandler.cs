/*
 * Forwards ident changes from a block's ident manager to failsafe ident changers. Merges are
 * collected only when the manager's context object is a block that can be wrapped as an F block.
 * They then go to each changer from the registered factory that reports it needs to change that
 * block.
 */
using System;
using System.Linq;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification;

namespace Siemens.Welrator.Safety.Tia.BlockLogic.IdentChangeHandling
{
    internal class FailsafeIdentChangeHandler : AbstractDlc, IIdentChangeHandler
    {
        private FailsafeIdentChangeHandler()
        {
        }

        protected override void OnPostAttach()
        {
            base.OnPostAttach();
            // Must run before HandleIdentChanges, which resolves this factory on every call.
            Register<IFailsafeIdentChangeHandlerFactory, FailsafeIdentChangeHandlerFactory>();
        }

        public void HandleIdentChanges(NotificationType notificationType, IIdentChangeCollection identChanges)
        {
            if (identChanges == null)
            {
                // A null change collection is rejected before its ident manager is read.
                throw new ArgumentNullException("identChanges");
            }

            if (identChanges.IdentManager.ExternalContext.ContextObject_IsABlock)
            {
                Siemens.Welrator.Safety.Interface.FOM.IFBlock fBlock;
                if (FailsafeObjectFactory.TryCreate(identChanges.IdentManager.ExternalContext.ContextObject, out fBlock))
                {
                    // Materialized once, so every selected changer receives the same list instead
                    // of re-enumerating GetIdentMerges.
                    var mergeInfos = identChanges.GetIdentMerges().ToList();
                    foreach (IFailsafeIdentChanger failsafeIdentChanger in
                        Resolve<IFailsafeIdentChangeHandlerFactory>().GetFailsafeIdentChangers().Where(t => t.NeedsChange(fBlock)))
                    {
                        failsafeIdentChanger.ChangeIdents(fBlock, mergeInfos);
                    }
                }
            }
        }
    }
}
