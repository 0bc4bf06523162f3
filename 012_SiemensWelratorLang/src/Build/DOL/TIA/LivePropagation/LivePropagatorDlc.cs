using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.Build.DOL.TIA.DocumentBased.LivePropagation;
using Siemens.Welrator.Lang.Build.DOLExternal;
using Siemens.Welrator.Lang.Build.DOLInternal;
using Siemens.Welrator.Lang.Common.Toolbox;
using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.Service;
using Siemens.Welrator.Lang.SwTarget.DOLExternal;
using Siemens.Welrator.Lang.SwTarget.DOLExternal.SwTarget;
using Siemens.Welrator.Lang.SwTarget.DOLInternal.TargetService;
using Siemens.Welrator.Lang.SwTarget.DOLInternal.TargetService.Notification;
using System.Collections.Generic;
using System.Linq;


namespace Siemens.Welrator.Lang.Build.DOL.TIA.LivePropagation
{
    // ---------------------------------------------------------------------------
    //
    // Summary:
    //      LivePropagatorDlc implements IMakeLivePropagation interface, which is
    //      responsible for participation in propagation process for Live Check and
    //      Revalidate (LCRV).
    //
    // ---------------------------------------------------------------------------
    internal class LivePropagatorDlc : AbstractDlc, IMakeLivePropagation, ISwTargetNotificationHandler
    {
        #region Variables
        /// <summary>
        /// Names of controllers whose documents changed while the project was closed. Set before
        /// Start, consumed once by it and then reset to empty, so later starts do not rebuild them
        /// again.
        /// </summary>
        private IEnumerable<string> m_PLCsWithDocumentChanges = Enumerable.Empty<string>();
        #endregion


        #region Properties
        /// <summary>
        /// Null until Start runs and again after Stop; target notifications received outside that
        /// window are ignored.
        /// </summary>
        internal ISwTargetChangeHandlerForLiveMakePropagation LiveMakePropagation { get; set; }
        #endregion


        // ---------------------------------------------------------------------------
        //
        // Summary:
        //      Provide new instance of LivePropagatorDlc.
        //
        protected override IDlc OnRequestNewInstance()
        {
            return new LivePropagatorDlc();
        }


        // ---------------------------------------------------------------------------
        //
        // Summary:
        //      Specify documents that need propagation due to changes at PLC level.
        //
        // Remarks:
        //      To be called before starting make propagation process.
        //
        void IMakeLivePropagation.ForceMakeRunDueToChangesInFileSystemOnStart(IEnumerable<string> plcsWithChangesInFileSystemWhileProjectClosed)
        {
            // Only stores the list; it takes effect on the next Start, which must follow this
            // call.
            this.m_PLCsWithDocumentChanges = plcsWithChangesInFileSystemWhileProjectClosed;
        }


        // ---------------------------------------------------------------------------
        //
        // Summary:
        //      Notified on targets changed.
        //
        void ISwTargetNotificationHandler.OnSwTargetChanged(IEnumerable<ISwTargetNotificationChangeInfo> changeInfos, bool readOnlyContext)
        {
            // Forwarded only while propagation is running; before Start or after Stop the handler
            // is null and the change is dropped.
            this.LiveMakePropagation?.OnTargetChanged(changeInfos, readOnlyContext);
        }


        // ---------------------------------------------------------------------------
        //
        // Summary:
        //      Start the process of live propagation.
        //
        // Remarks:
        //      This will make targets represent themselves as PLCs needing live
        //      make propagation.
        //
        void IMakeLivePropagation.Start()
        {
            // The handler is built before the document change handlers run, so its constructor
            // sees the same pending list and rebuilds those controllers first.
            var swTargetService = WorkingContext.DlcResolver.Get<ISwTargetService>();

            LoadRequiredServices(swTargetService);

            if (m_PLCsWithDocumentChanges.Any())
            {
                // Names are matched ignoring case here. The handler's constructor uses the default
                // comparison, so a name that differs only in case triggers the project open
                // notification but no make run.
                var targets = swTargetService.Targets.Where(b => m_PLCsWithDocumentChanges.Contains(b.Name, System.StringComparer.OrdinalIgnoreCase)).Cast<ISplSwTarget>();

                var documentChangedHandlers = WorkingContext.DlcResolver.GetAll<IDocumentChangedHandler>();
                foreach (var handler in documentChangedHandlers)
                {
                    handler.OnProjectOpen(targets);
                }
            }
            // Reset after use so a second Start without a new call to
            // ForceMakeRunDueToChangesInFileSystemOnStart rebuilds nothing.
            m_PLCsWithDocumentChanges = Enumerable.Empty<string>();
        }


        // ---------------------------------------------------------------------------
        //
        // Summary:
        //      Stops the process of live propagation.
        //
        // Remarks:
        //      This will make targets represent themselves as not needing live
        //      propagation.
        //
        void IMakeLivePropagation.Stop()
        {
            // Each target drops its subscription to named value type changes before the handler is
            // released.
            this.LiveMakePropagation?.UnregisterAllTargets();
            this.LiveMakePropagation = null;
        }


        // ---------------------------------------------------------------------------
        //
        // Summary:
        //      Loads required services if necessary for the handler to be working.
        //
        private void LoadRequiredServices(ISwTargetService swTargetService)
        {
            var makeSystem = WorkingContext.DlcResolver.Get<IMakeSystem>();
            var namedValueTypesServiceFactory = WorkingContext.DlcResolver.Get<INamedValueTypesServiceFactory>();
            var coreObjectSupport = (Automation.DomainObject.ObjectFrameLegacy.IDomainToCoreObjectSupport)WorkingContext.DlcManager.Load("Siemens.Welrator.Lang.SwTarget.SplSwTargetProvider");
            var persistentMakeModelInfoProvider = WorkingContext.DlcResolver.Get<Siemens.Welrator.Lang.SwTarget.DOLInternal.TargetService.IPersistentMakeModelInfoProvider>();

            // Replaces any previous handler without unregistering its targets, so Stop should run
            // before a repeated Start.
            this.LiveMakePropagation = new SwTargetChangeHandlerForLiveMakePropagation(swTargetService, makeSystem, this.m_PLCsWithDocumentChanges, namedValueTypesServiceFactory, coreObjectSupport, persistentMakeModelInfoProvider);
        }
    }
}
