using System;
using Siemens.Automation.DomainObject.ObjectFrameLegacy;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.SwTarget.DOLExternal;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.Toolbox.SPL.Legacy.DomainModel
{
    /// <summary>
    /// Gives the software target (the PLC program's domain entity) of a target object, through the
    /// core-to-domain-object support of the target's working context.
    /// </summary>
    public sealed class DomainEntityAccess : IDomainEntityAccess
    {
        private const string s_CoreToSplDomainObjectSupportDlcId = "Siemens.Welrator.Lang.SwTarget.Legacy.CoreToSplDomainObjectSupport";
        private const string s_SplSwTargetProviderDlcId = "Siemens.Welrator.Lang.SwTarget.SplSwTargetProvider";

        public static IDomainEntityAccess Instance { get; } = new DomainEntityAccess();

        private DomainEntityAccess()
        {
        }

        /// <summary>
        /// Throws when the target has no software target.
        /// </summary>
        public ISplSwTarget GetSplSwTarget(ICoreObject target)
        {
            return TryGetSplSwTarget(target)
                ?? throw new InvalidOperationException("The object has no software target.");
        }

        /// <summary>
        /// Null for a null target or one without a software target.
        /// </summary>
        public ISplSwTarget TryGetSplSwTarget(ICoreObject target)
        {
            if (target == null)
            {
                return null;
            }
            var coreToDomainObjectSupport = target.LoadDlc<ICoreToDomainObjectSupport>(s_CoreToSplDomainObjectSupportDlcId);
            return coreToDomainObjectSupport?.TryGetDomainObject(typeof(ISplSwTarget), target) as ISplSwTarget;
        }

        /// <summary>
        /// The other way round, through the software target provider of the working context: null for a null target or
        /// one the provider has no object for.
        /// </summary>
        public ICoreObject TryGetCoreObject(ISplSwTarget target, Siemens.Automation.Basics.IWorkingContext workingContext)
        {
            if (target == null || workingContext == null)
            {
                return null;
            }
            var domainToCoreObjectSupport = workingContext.DlcManager.Load(s_SplSwTargetProviderDlcId) as IDomainToCoreObjectSupport;
            return domainToCoreObjectSupport?.TryGetCoreObject(typeof(ISplSwTarget), target);
        }
    }
}
