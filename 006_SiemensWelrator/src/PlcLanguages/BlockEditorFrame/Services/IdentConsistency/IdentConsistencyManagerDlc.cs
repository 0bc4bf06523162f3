/*
 * Implements IIdentConsistencyManager by forwarding every member to an inner manager chosen in
 * Attach. In a server working context the inner manager is a NullIdentConsistencyManager.
 * Otherwise it is an IdentConsistencyManager built from the undo UI support, wrapped in an
 * AdaptConsistencyService, and the SPL online service. Every forwarded member first calls
 * EnsureIsAttached, so calls belong between Attach and Detach. Detach disposes the inner manager
 * when it is disposable.
 */
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.IdentConsistency
{
    #region Using Directives

    using System;
    using Siemens.Automation.Basics;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using Siemens.Welrator.PlcLanguages.Utilities;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
    using Siemens.Automation.CommonServices;
    using Siemens.Automation.CommonServices.Undo;
    using Siemens.Welrator.PlcLanguages.Online;

    #endregion Using Directives

    #region DLC info

    [Dlc(Id = IdentConsistencyManagerDlcIds.Id)]

    #endregion DLC info
    internal sealed class IdentConsistencyManagerDlc : DlcBase, IIdentConsistencyManager
    {
        #region Private methods/events

        protected override void Attach()
        {
            base.Attach();
            // The server branch returns early, so no undo or online services are loaded for it.
            if (this.WorkingContext.WorkingContextEnvironment == WorkingContextEnvironment.Server)
            {
                m_IdentConsistencyManager = new NullIdentConsistencyManager();
                return;
            }
            // The undo support is loaded by its DLC id through the DLC manager, before the online
            // service is looked up.
            IUndoUISupport undoSupportService = this.DlcManager.LoadByDlcId<IUndoUISupport>(DlcIds.Platform.CommonServices.UndoUISupport);
            var adaptConsistencyService = new AdaptConsistencyService(undoSupportService);
            var splOnlineServiceProvider = this.DlcManager.LoadByDlcId<IServiceProvider>(DlcIds.Iecpl.SplOnlineServiceProvider);
            // The online service is requested by type from the provider loaded under its DLC id,
            // then cast to ISplOnlineService.
            var splOnlineService = (ISplOnlineService)splOnlineServiceProvider.GetService(typeof(ISplOnlineService));
            m_IdentConsistencyManager = new IdentConsistencyManager(adaptConsistencyService, splOnlineService);
        }

        /// <summary>
        /// The inner manager is disposed before the base class detaches.
        /// </summary>
        protected override void Detach()
        {
            (m_IdentConsistencyManager as IDisposable)?.Dispose();
            base.Detach();
        }

        event EventHandler<IdentConsistencyChangedEventArgs> IIdentConsistencyManager.ConsistencyChanged
        {
            // Handlers subscribe directly on the inner manager, so they are tied to the instance
            // that the latest Attach created.
            add { this.EnsureIsAttached(); m_IdentConsistencyManager.ConsistencyChanged += value; }
            remove { this.EnsureIsAttached(); m_IdentConsistencyManager.ConsistencyChanged -= value; }
        }

        bool IIdentConsistencyManager.IsConsistent(IIECPLObject iecplObject)
        {
            this.EnsureIsAttached();
            return m_IdentConsistencyManager.IsConsistent(iecplObject);
        }

        /// <summary>
        /// The int results of BeginEdit and EndEdit come unchanged from the inner manager.
        /// </summary>
        int IIdentConsistencyManager.BeginEdit(IIECPLObject iecplObject)
        {
            this.EnsureIsAttached();
            return m_IdentConsistencyManager.BeginEdit(iecplObject);
        }

        int IIdentConsistencyManager.EndEdit(IIECPLObject iecplObject)
        {
            this.EnsureIsAttached();
            return m_IdentConsistencyManager.EndEdit(iecplObject);
        }

        /// <summary>
        /// The invalidIdents and anythingChanged flags go to the inner manager unchanged.
        /// </summary>
        void IIdentConsistencyManager.BeginAdapt(IIECPLObject iecplObject, bool invalidIdents)
        {
            this.EnsureIsAttached();
            m_IdentConsistencyManager.BeginAdapt(iecplObject, invalidIdents);
        }

        void IIdentConsistencyManager.EndAdapt(IIECPLObject iecplObject, bool anythingChanged)
        {
            this.EnsureIsAttached();
            m_IdentConsistencyManager.EndAdapt(iecplObject, anythingChanged);
        }

        /// <summary>
        /// The undo inconsistency flag is set and removed only through the inner manager, which
        /// holds all the state.
        /// </summary>
        void IIdentConsistencyManager.SetUndoKhpInconsistencyFlag(IIECPLObject iecplObject)
        {
            this.EnsureIsAttached();
            m_IdentConsistencyManager.SetUndoKhpInconsistencyFlag(iecplObject);
        }

        void IIdentConsistencyManager.RemoveUndoKhpInconsistencyFlag(IIECPLObject iecplObject)
        {
            this.EnsureIsAttached();
            m_IdentConsistencyManager.RemoveUndoKhpInconsistencyFlag(iecplObject);
        }

        #endregion Private methods/events

        #region Fields

        /// <summary>
        /// Assigned only in Attach and null before it, which is why every member checks attachment
        /// first.
        /// </summary>
        private IIdentConsistencyManager m_IdentConsistencyManager;

        #endregion Fields
    }
}
