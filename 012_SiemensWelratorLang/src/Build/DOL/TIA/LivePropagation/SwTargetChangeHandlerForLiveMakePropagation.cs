/*
 * Keeps one LivePropagationTarget per software target, keyed by target id, while live propagation
 * runs. The constructor registers every current target and first runs a make-level propagation for
 * targets whose names are in the given PLC list. Later Created notifications register the new
 * target, running a make model update first when its persistent make model is not initialized, and
 * Deleted notifications unregister it. Make runs use a compile scope that puts everything in scope
 * and a DummyFeedbackLogger. UnregisterAllTargets ends NVT change registration for every entry and
 * empties the map.
 */
using Siemens.Automation.DomainObject;
using Siemens.Automation.DomainObject.ObjectFrameLegacy;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Build.DOLInternal;
using Siemens.Welrator.Lang.Build.DOLInternal.MakeEntityProvider;
using Siemens.Welrator.Lang.Build.DOLInternal.Logging;
using Siemens.Welrator.Lang.Build.DOLInternal.MakeModel;
using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal;
using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.Service;
using Siemens.Welrator.Lang.SwTarget.Core.LegacyInternal;
using Siemens.Welrator.Lang.SwTarget.DOLExternal;
using Siemens.Welrator.Lang.SwTarget.DOLExternal.SwTarget;
using Siemens.Welrator.Lang.SwTarget.DOLInternal.TargetService;
using Siemens.Welrator.Lang.SwTarget.DOLInternal.TargetService.Notification;
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.Build.DOL.TIA.DocumentBased;
using Siemens.Welrator.Lang.Build.DOL.TIA.DocumentBased.LivePropagation;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.Lang.Build.DOLInternal.CompileScope;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.LivePropagation
{
    // ---------------------------------------------------------------------------
    //
    // Summary:
    //      SwTargetChangeHandlerForLiveMakePropagation implements
    //      ISwTargetChangeHandlerForLiveMakePropagation interface, which is
    //      responsible for monitoring targets changes and propagation process
    //      in context of Live Check and Revalidate (LCRV).
    //
    internal class SwTargetChangeHandlerForLiveMakePropagation : ISwTargetChangeHandlerForLiveMakePropagation
    {
        #region Variables
        private readonly IDomainToCoreObjectSupport m_DomainToCoreObjectSupport;
        private readonly INamedValueTypesServiceFactory m_NamedValueTypesServiceFactory;
        /// <summary>
        /// Assigning through the indexer replaces any entry already stored for the same id.
        /// </summary>
        private readonly Dictionary<ISwTargetId, LivePropagationTarget> m_PropagatingTargets = new Dictionary<ISwTargetId, LivePropagationTarget>();
        private IPersistentMakeModelInfoProvider m_PersistentMakeModelInfoProvider;
        #endregion


        #region Properties
        internal ISwTargetService SwTargetService { get; }
        internal IMakeSystem MakeSystem { get; }
        #endregion


        // ---------------------------------------------------------------------------
        //
        // Summary:
        //      Initializes an instance of SwTargetChangeHandlerForLiveMakePropagation.
        //
        public SwTargetChangeHandlerForLiveMakePropagation(
            ISwTargetService swTargetService,
            IMakeSystem makeSystem,
            IEnumerable<string> plcsWithDocumentChanges,
            INamedValueTypesServiceFactory namedValueTypesServiceFactory,
            IDomainToCoreObjectSupport domainToCoreObjectSupport,
            IPersistentMakeModelInfoProvider persistentMakeModelInfoProvider)
        {
            if (plcsWithDocumentChanges == null)
            {
                throw new ArgumentNullException(nameof(plcsWithDocumentChanges));
            }

            this.m_DomainToCoreObjectSupport = domainToCoreObjectSupport ?? throw new ArgumentNullException(nameof(domainToCoreObjectSupport));
            this.m_NamedValueTypesServiceFactory = namedValueTypesServiceFactory ?? throw new ArgumentNullException(nameof(namedValueTypesServiceFactory));

            this.SwTargetService = swTargetService ?? throw new ArgumentNullException(nameof(swTargetService));
            this.MakeSystem = makeSystem ?? throw new ArgumentNullException(nameof(makeSystem));
            this.m_PersistentMakeModelInfoProvider = persistentMakeModelInfoProvider ?? throw new ArgumentNullException(nameof(persistentMakeModelInfoProvider));

            foreach (var target in this.SwTargetService.Targets)
            {
                // Contains uses the default, case-sensitive string comparison of names. Passing
                // true for propagateMakeLevel makes any run here a PropagateMakeLevel call.
                this.AddPropagationTarget(target.Id, plcsWithDocumentChanges.Contains(target.Name), true);
            }
        }


        // ---------------------------------------------------------------------------
        //
        // Summary:
        //      Handle target changes.
        //
        public void OnTargetChanged(IEnumerable<ISwTargetNotificationChangeInfo> changeInfos, bool readOnlyContext)
        {
            // Notifications raised in a read-only context are ignored entirely.
            if (readOnlyContext)
            {
                return;
            }

            foreach (var changeInfo in changeInfos)
            {
                // Created is tested first, so a change flagged both Created and Deleted is treated
                // only as a creation.
                if ((changeInfo.ChangeTypes & SwTargetChangeType.Created) == SwTargetChangeType.Created)
                {
                    // Passing false for propagateMakeLevel makes the run an UpdateMakeModel call
                    // rather than a make-level propagation.
                    this.AddPropagationTarget(changeInfo.Target, !this.m_PersistentMakeModelInfoProvider.IsModelInitialized(changeInfo.Target), false);
                }
                else if ((changeInfo.ChangeTypes & SwTargetChangeType.Deleted) == SwTargetChangeType.Deleted)
                {
                    this.RemovePropagationTarget(changeInfo.Target);
                }
            }
        }


        // ---------------------------------------------------------------------------
        //
        // Summary:
        //      Unregister handler.
        //
        public void UnregisterAllTargets()
        {
            foreach (var target in this.m_PropagatingTargets.Values)
            {
                target.UnregisterForNvtChanges();
            }

            // Clearing after the loop ensures every stored target has been unregistered before it
            // is dropped.
            this.m_PropagatingTargets.Clear();
        }

        /// <summary>
        /// An id the target service cannot resolve is skipped: no make run and no registration.
        /// </summary>
        private void AddPropagationTarget(ISwTargetId swTargetId, bool executeMakeRun, bool propagateMakeLevel = true)
        {
            var newTarget = this.SwTargetService.TryGetTarget(swTargetId);

            if (newTarget != null)
            {
                if (executeMakeRun)
                {
                    // The make run finishes before the target is registered.
                    ExecuteMakeRun(newTarget, propagateMakeLevel);
                }

                this.m_PropagatingTargets[swTargetId] = new LivePropagationTarget(new LivePropagationSwTargetWrapper(newTarget, this.m_DomainToCoreObjectSupport), this.m_NamedValueTypesServiceFactory.CreateCookie(newTarget), this.MakeSystem);
            }
        }

        private void RemovePropagationTarget(ISwTargetId swTargetId)
        {
            // Unknown ids are ignored; a known target is unregistered from NVT changes before its
            // entry is removed.
            this.m_PropagatingTargets.TryGetValue(swTargetId, out LivePropagationTarget target);
            if (target != null)
            {
                target.UnregisterForNvtChanges();

                this.m_PropagatingTargets.Remove(swTargetId);
            }
        }

        private void ExecuteMakeRun(ISwTarget target, bool propagateMakeLevel = true)
        {
            if (propagateMakeLevel)
            {
                this.MakeSystem.PropagateMakeLevel(target, new Siemens.Welrator.Lang.Build.DOL.TIA.DocumentBased.LivePropagation.DummyFeedbackLogger(), new MakePropagationCompileScope());
            }
            else
            {
                this.MakeSystem.UpdateMakeModel(target, new Siemens.Welrator.Lang.Build.DOL.TIA.DocumentBased.LivePropagation.DummyFeedbackLogger(), new MakePropagationCompileScope());
            }
        }

        /// <summary>
        /// Adapts a software target for LivePropagationTarget and reports it as deleted once its
        /// core object can no longer be resolved.
        /// </summary>
        private class LivePropagationSwTargetWrapper : LivePropagationTarget.ITarget
        {
            #region Variables
            private readonly IDomainToCoreObjectSupport m_DomainToCoreObjectSupport;
            #endregion


            #region Properties
            public ISwTarget SwTarget { get; }
            #endregion


            public LivePropagationSwTargetWrapper(ISwTarget target, IDomainToCoreObjectSupport domainToCoreObjectSupport)
            {
                this.SwTarget = target ?? throw new ArgumentNullException(nameof(target));
                this.m_DomainToCoreObjectSupport = domainToCoreObjectSupport ?? throw new ArgumentNullException(nameof(domainToCoreObjectSupport));
            }

            public bool IsDeleted
            {
                get
                {
                    // Each read of IsDeleted queries the core object again; nothing is cached.
                    var cabinet = this.m_DomainToCoreObjectSupport.TryGetCoreObject(typeof(ISplSwTarget), ((ISplSwTarget)this.SwTarget).EntityId);

                    return cabinet == null;
                }
            }
        }
    }
}
