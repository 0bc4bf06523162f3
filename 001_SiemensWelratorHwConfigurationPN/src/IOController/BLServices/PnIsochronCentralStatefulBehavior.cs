/*
 * Keeps a shared Ti/To cache in step with the PnIsochron BL property of one config object. The
 * constructor gets the cache from a DLC container loaded by name. Registering event handlers
 * subscribes to changes of PnIsochron and enables and clears the cache once; each later change
 * enables and clears it again and then clears this behavior's states. Dispose disables the cache
 * for the core object and drops the reference.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.IOController.BLServices
{
    using System;

    using Siemens.Welrator.HwConfiguration.Basics.Utilities.BLWrapper;
    using Siemens.Welrator.HwConfiguration.Basics.Basics;
    
    using Siemens.Welrator.HwConfiguration.BusinessLogic.Acf.Networks.Ethernet;

    /// <summary>
    /// Stateful behavior for Isochron Central, keeps the global TiTo cache in step with the isochron mode
    /// </summary>
    internal class PnIsochronCentralStatefulBehavior : StatefulBehavior
    {
        #region Construction

        protected PnIsochronCentralStatefulBehavior(IBehaviorManager behaviorManager)
            : base(behaviorManager)
        {
            // The "as" cast leaves the field null when the loaded object does not implement
            // IGlobalTiToCache, and both cache helpers then return without doing anything.
            m_GlobalTiToCache = BLService.HwcnBasicsFacade.WorkingContext.DlcManager.Load("Siemens.Simatic.HwConfiguration.BusinessLogic.Acf.Networks.Ethernet.NetworkDlcContainer") as IGlobalTiToCache;
        }

        #endregion

        #region BehaviorBaseOverrides

        protected override void BLPropertyFirstAction(IBLProperty blProperty)
        {
            var updateMethodData = BLService.ConfigObject.HwcnBasicsFacade.CreateMethodData();
            updateMethodData.Name = "OnUpdate";
            updateMethodData.ConfigObject = BLService.ConfigObject;
            BLService.ConfigObject.BaseActions.CallMethod(updateMethodData);

            base.BLPropertyFirstAction(blProperty);
        }

        /// <summary>
        /// Ignores both arguments and always asks linked services for their stateful behavior.
        /// </summary>
        protected override Type GetLinkedBLServiceBehaviorInterfaceType(string linkedBLServiceKey, string linkedBLServiceName)
        {
            return typeof(IStatefulBehavior);
        }

        protected override void RegisterEventHandlers()
        {
            // Subscribes first, then enables and clears the cache at once, so the cache starts
            // empty even before any change happens.
            BLService.GetBLProperty<bool>("PnIsochron").PropertyChanged += OnIsochronActivatedBLP_PropertyChanged;
            this.EnableAndClearGlobalTiToCache();
        }

        protected override void UnregisterEventHandlers()
        {
            // Only unsubscribes; the cache stays enabled until Dispose runs with disposing set to
            // true.
            BLService.GetBLProperty<bool>("PnIsochron").PropertyChanged -= OnIsochronActivatedBLP_PropertyChanged;
        }

        protected override void Dispose(bool disposing)
        {
            // The finally block makes sure base.Dispose runs even when disabling the cache throws.
            try
            {
                if (disposing)
                {
                    this.DisableGlobalTiToCache();

                    // With the field null, any later call to the helpers returns early.
                    m_GlobalTiToCache = null;
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        #endregion

        #region EventHandler

        private void OnIsochronActivatedBLP_PropertyChanged(IBLProperty<bool> blProperty, BLPropertyChangedEventArgs<bool> args)
        {
            // The cache is cleared before ClearStates, so both are reset after every change of
            // PnIsochron.
            EnableAndClearGlobalTiToCache();
            ClearStates();
        }

        #endregion

        #region Implementation

        /// <summary>
        /// Does nothing when there is no cache or no core object.
        /// </summary>
        private void EnableAndClearGlobalTiToCache()
        {
            if (m_GlobalTiToCache == null)
            {
                return;
            }

            var coreObject = BLService.ConfigObject.CoreObject;

            if (coreObject == null)
            {
                return;
            }

            m_GlobalTiToCache.EnableAndClearGlobalTiToCache(coreObject);
        }

        private void DisableGlobalTiToCache()
        {
            if (m_GlobalTiToCache == null)
            {
                return;
            }

            var coreObject = BLService.ConfigObject.CoreObject;

            if (coreObject == null)
            {
                return;
            }

            m_GlobalTiToCache.DisableGlobalTiToCache(coreObject);
        }

        #endregion

        #region Members

        private IGlobalTiToCache m_GlobalTiToCache;

        #endregion
    }
}
