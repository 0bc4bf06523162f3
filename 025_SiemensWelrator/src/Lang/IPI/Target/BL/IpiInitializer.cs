/*
 * Prepares a controller target's persistence objects once its initialization context has been
 * checked, and reports detected changes to subscribers. Initialize rejects a missing context, a
 * target proxy that is absent or not controller target data, and a missing remote target. It then
 * builds a change detector around a muxable-object collector for that proxy. The detector is
 * handed two delegates: a work step and a callback that re-raises each change argument as
 * IpiTargetObjectChanged. The work step prepares every instance proxy, flushes pending structure
 * notifications, subscribes the target notification service, and prepares muxable types only when
 * database multiplexing is toggled on.
 */
using System;
using Siemens.Automation.CommonServices.IPI.BL;
using Siemens.Automation.CommonServices.IPI.Plugin;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockInterface;
using Siemens.Welrator.Lang.Common.Toolbox;
using Siemens.Welrator.Lang.IPI.BL;
using Siemens.Welrator.Lang.IPI.DOLInternal.Notifications;
using Siemens.Welrator.Lang.IPI.File.BL;
using Siemens.Welrator.Lang.IPI.Target.Notification;
using Siemens.Welrator.Lang.IPI.Utilities;
using Toggles = Siemens.Welrator.Lang.IPI.Utilities.Toggles;

namespace Siemens.Welrator.Lang.IPI.Target.BL
{
    internal sealed class IpiInitializer : AbstractDlc, IIpiInitializer, IIpiTargetObjectObserver
    {
        #region Public Members

        public event IpiTargetObjectChangedEventHandler IpiTargetObjectChanged;

        #endregion

        #region Implementation of IIpiInitializer

        void IIpiInitializer.Initialize(IIpiInitializationContext initializationContext)
        {
            if (initializationContext == null)
            {
                throw new ArgumentNullException(nameof(initializationContext));
            }

            // A null target proxy and a proxy of the wrong type both end in an ArgumentException
            // with the same message.
            if (!(initializationContext.TargetProxy ?? throw new ArgumentException("initializationContext.TargetProxy")).IsTypeOf(typeof(Automation.DomainModel.ControllerTargetData)))
            {
                throw new ArgumentException("initializationContext.TargetProxy");
            }

            var ipiTarget = initializationContext.RemoteTarget ?? throw new ArgumentException("initializationContext.RemoteTarget");

            var ipiChangeDetector = new IpiTargetObjectChangeDetector(
                new IpiTargetMuxableObjectCollector(
                    initializationContext.TargetProxy,
                    IpiTargetLookupUtilities.Instance));

            ipiChangeDetector.NotifyChangesIn(
                () =>
                {
                    var fileAccessService = ipiTarget.GetIpiFileAccessService();
                    // Instances are prepared before types, and types are prepared only under the
                    // multiplexing toggle.
                    InitializeTargetInstances(fileAccessService, true);
                    // The null-conditional call skips the flush when no notification manager can
                    // be loaded.
                    StructureNotificationManager?.Flush();

                    SubscribeToUpdateBusinessLogicObjects();

                    if (Toggles.ToggleDbMultiplexing.Instance.IsON)
                    {
                        InitializeTargetTypes(fileAccessService, true);
                    }
                },
                (args) => IpiTargetObjectChanged?.Invoke(this, args));
        }

        /// <summary>
        /// Asks each instance proxy for its co-persistence instance; createNew is passed through
        /// unchanged and the result is discarded.
        /// </summary>
        private static void InitializeTargetInstances(IIpiFileAccessService fileAccessService, bool createNew)
        {
            foreach (IIpiInstanceProxy instanceProxy in fileAccessService.GetIpiInstances())
            {
                instanceProxy.GetCoPersistenceInstance(createNew);
            }
        }

        private static void InitializeTargetTypes(IIpiFileAccessService fileAccessService, bool createNew)
        {
            foreach (IIpiTypeProxy typeProxy in fileAccessService.GetMuxableIpiTypes())
            {
                typeProxy.GetCoPersistenceInstance(createNew);
            }
        }

        /// <summary>
        /// Always accepts the context, so Initialize alone is left to reject a bad one.
        /// </summary>
        bool IIpiInitializer.CanInitialize(IIpiInitializationContext initializationContext)
        {
            return true;
        }

        #endregion

        #region Helpers

        private void SubscribeToUpdateBusinessLogicObjects()
        {
            // The direct cast throws if the loaded object has another type; only a null result
            // returns quietly.
            var notificationService = (ITargetNotificationServiceInternal)WorkingContext.DlcManager.Load("Siemens.Welrator.Lang.IPI.Target.TargetNotificationService");

            if (notificationService == null)
            {
                return;
            }

            notificationService.SubscribeToUpdateBusinessLogic();
        }

        /// <summary>
        /// Loads the manager by name anew on each access instead of caching it, and may yield null.
        /// </summary>
        private IpeStructureNotificationForwarder StructureNotificationManager
        {
            get
            {
                var notificationManager = (IpeStructureNotificationForwarder)WorkingContext.DlcManager.Load("Siemens.Welrator.Lang.IPE.BlockInterface.NotificationManager");
                return notificationManager;
            }
        }

        #endregion
    }
}
