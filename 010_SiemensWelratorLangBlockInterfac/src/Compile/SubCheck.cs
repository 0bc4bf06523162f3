/*
 * Ties a master consistency tracker to one external type it depends on. The master is told about
 * the external type's consistency state, about dirty and undo notifications for interface, unit
 * code and data changes of the external object, and about progression-information changes of both
 * unit code elements. Every subscription except the consistency event is stored as a disposable.
 * Dispose(master) removes the event handler and disposes the stored subscriptions, so the same
 * master must be passed there as at construction.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Notifications;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.BlockInterface.Compile
{
    internal sealed class SubCheck
    {
        /// <summary>
        /// Holds one disposable per subscription, and disposing an entry ends that subscription.
        /// </summary>
        private readonly List<IDisposable> m_ChangeEvents;

        public SubCheck(IConsistencyInfoInternal master, ICoreObject externalType, ICoreObject externalRoot,
            IIecplObjectNotificationService iecplNotificationService)
        {
            m_ChangeEvents = new List<IDisposable>();
            ExternalRoot = externalRoot;
            var blockInterfaceInternal = InterfaceModelHelper.GetBlockInterfaceInternal(externalType);
            Checker = blockInterfaceInternal.GetService<IConsistencyInfo>();
            if (Checker != null)
            {
                Checker.ConsistencyStateChanged += master.OnDependentConsistencyChanged;
            }

            // External types marked IsTRef get no object notifications, only the consistency event
            // and the master's own unit code subscriptions.
            if (!externalType.IsTRef)
            {
                var externalIecplData = externalType.GetIECPLObject();
                var writeId = iecplNotificationService.SubscribeForObject(NotificationType.DirtyEvent, IecplObjectChangeTypes.None
                    | IecplObjectChangeTypes.InterfaceChanged
                    | IecplObjectChangeTypes.UnitCodeChanged
                    | IecplObjectChangeTypes.DataModified,
                    externalIecplData, master.OnDependencyChanged);
                // The lambda captures this subscription's id, so disposing the entry unsubscribes
                // exactly this registration.
                m_ChangeEvents.Add(OnDispose.Invoke(() => iecplNotificationService.UnsubscribeNotification(writeId)));
                var undoId = iecplNotificationService.SubscribeForObject(NotificationType.Undo, IecplObjectChangeTypes.None
                    | IecplObjectChangeTypes.InterfaceChanged
                    | IecplObjectChangeTypes.UnitCodeChanged
                    | IecplObjectChangeTypes.DataModified,
                    externalIecplData, master.OnDependencyChangedUndo);
                m_ChangeEvents.Add(OnDispose.Invoke(() => iecplNotificationService.UnsubscribeNotification(undoId)));

                var sourceElement = externalIecplData.UnitCodeElement as ISplSwUnitCodeElement;
                var notProvider = sourceElement?.NotificationProvider;
                if (notProvider != null)
                {
                    m_ChangeEvents.Add(notProvider.Subscribe(NotificationType.DirtyEvent, SplSwUnitChangeType.ProgressionInformation, master.OnUnitAccessibilityChanged));
                    m_ChangeEvents.Add(notProvider.Subscribe(NotificationType.Undo, SplSwUnitChangeType.ProgressionInformation, master.OnUnitAccessibilityChangedUndo));
                }
            }

            // The master's own unit code element is subscribed regardless of IsTRef, and skipped
            // when the master has no unit code element or provider.
            var provider = master.UnitCodeElement?.NotificationProvider;
            if (provider != null)
            {
                m_ChangeEvents.Add(provider.Subscribe(NotificationType.DirtyEvent, SplSwUnitChangeType.ProgressionInformation, master.OnUnitAccessibilityChanged));
                m_ChangeEvents.Add(provider.Subscribe(NotificationType.Undo, SplSwUnitChangeType.ProgressionInformation, master.OnUnitAccessibilityChangedUndo));
            }
        }

        public ICoreObject ExternalRoot { get; private set; }
        public IConsistencyInfo Checker { get; private set; }
        /// <summary>
        /// Without a checker, the dependency counts as up to date.
        /// </summary>
        public bool IsUpToDate => Checker == null || Checker.IsUpToDate;

        public void UpdateExternalRoot(ICoreObject newRoot)
        {
            ExternalRoot = newRoot ?? throw new ArgumentNullException(nameof(newRoot));
        }

        /// <summary>
        /// Checker is set to null and the list is cleared, so a second call removes and disposes
        /// nothing again.
        /// </summary>
        public void Dispose(ConsistencyInfo master)
        {
            if (Checker != null)
            {
                Checker.ConsistencyStateChanged -= master.OnDependentConsistencyChanged;
                Checker = null;
            }
            foreach (var disposable in m_ChangeEvents)
            {
                disposable?.Dispose();
            }
            m_ChangeEvents.Clear();
        }
    }
}
