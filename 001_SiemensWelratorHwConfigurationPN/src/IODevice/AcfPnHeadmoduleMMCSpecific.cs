using System;
using Siemens.Welrator.HwConfiguration.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice
{
    /// <summary>
    /// Provides ACF functionality for headmodules with MMC
    /// for HWCN:
    /// - Route needed actions to the ActionManager
    /// </summary>
    [Acf("AcfPnHeadmoduleMMCSpecific",
        10,
        5,
        0,
        0)]
    public class AcfPnHeadmoduleMMCSpecific : AcfSingletonBase
    {
        #region Constructors
        /// <summary>
        /// class constructor
        /// </summary>
        /// <param name="acfInfo">IAcfInfo</param>
        public AcfPnHeadmoduleMMCSpecific(IAcfInfo acfInfo)
            : base(acfInfo)
        {
        }
        #endregion

        #region Action Handling
        /// <summary>
        /// Initializes the ACF. Registers the action methods
        /// </summary>
        /// <param name="mgr">IAcfManager for the ACF</param>
        public override void InitAcf(IAcfManager mgr)
        {
            // The check runs before the base call, so a null manager never reaches the base class.
            if (mgr == null)
            {
                throw new ArgumentNullException("mgr");
            }

            base.InitAcf(mgr);
            InitActions(mgr);
        }

        /// <summary>
        /// Prepares the remove. Deregitsters the action methods
        /// </summary>
        /// <param name="mgr">IAcfManager for the ACF</param>
        public override void PrepareRemove(IAcfManager mgr)
        {
            if (mgr == null)
            {
                throw new ArgumentNullException("mgr");
            }

            base.PrepareRemove(mgr);
            CloseActions(mgr);
        }

        /// <summary>
        /// Registers the action methods for the IO device (head module) dealing with the PN interface.
        /// </summary>
        /// <param name="mgr">IAcfManager for the ACF</param>
        private void InitActions(IConfigObject mgr)
        {
            var action = mgr.ConfigObject.BaseActions;
            // With no BaseActions nothing is subscribed, and CloseActions skips the same way, so
            // subscribe and unsubscribe stay paired.
            if (action != null)
            {
                action.CreateInit += this.OnCreateInit;
            }
        }

        /// <summary>
        /// Deregisters the action methods for the IO device (head module) dealing with the PN interface.
        /// </summary>
        /// <param name="mgr">IAcfManager for the ACF</param>
        private void CloseActions(IConfigObject mgr)
        {
            var action = mgr.ConfigObject.BaseActions;
            if (action != null)
            {
                action.CreateInit -= this.OnCreateInit;
            }
        }
        #endregion
        #region Action Implementation
        /// <summary>
        /// This method will be delegated to the ActionManager
        /// </summary>
        /// <param name="stepNo">number of the step</param>
        /// <param name="data">data for action</param>
        private void CreateMain(int stepNo, IActionData data)
        {
            IConfigBase submodule = data.CurrentObject;
            // here creations can be performed
            ICreateActionData createData = data as ICreateActionData;
            // The first Create item is cast directly, so an item of another type throws
            // InvalidCastException here.
            IActionDataCreateItem headDeviceItem = (IActionDataCreateItem)createData.GetFirstItem(submodule, ActionObjectRoles.Create);

            // This is empty here; derived classes add their work at this point, which runs at step
            // 5000.
            InitializeCreatedObjects(createData, headDeviceItem);
        }

        /// <summary>
        /// Possiblity for derived classed to customize this AcfPnHeadmoduleMMCSpecific class with additional functionality.
        /// </summary>
        /// <param name="createData">create Data</param>
        /// <param name="headDeviceItem">head device item</param>
        protected virtual void InitializeCreatedObjects(ICreateActionData createData, IActionDataItem headDeviceItem)
        {
        }

        /// <summary>
        /// Routes action calls from the HWCN to its ActionManager.
        /// Event handler for the 'CreateInit' event for HWCN,
        /// triggers the creation of subobjects after a head module is inserted.
        /// </summary>
        /// <param name="sender">sender of the event</param>
        /// <param name="e">Eventargs as ActionInitEventArgs</param>
        private void OnCreateInit(object sender, ActionInitEventArgs e)
        {
            // The direct cast throws if CreateInit ever delivers data that is not
            // ICreateActionData.
            ICreateActionData createData = (ICreateActionData)e.ActionData;
            IConfigBase thisObject = createData.CurrentObject;

            // Only objects in the Create role get handled; for any other role nothing is set and
            // no step is registered.
            if ((createData.GetRoles(thisObject) & ActionObjectRoles.Create) != 0)
            {

                IConfigBase device = NavigationUtilities.GetDevice(thisObject);
                if (device != null)
                {
                    // The flag goes on the device that owns this head module, not on the module
                    // itself. If no device is found, the flag is skipped but step 5000 is still
                    // registered.
                    device.AttributeAccess.SetAnyAttribute<bool>("IsCentral", true);
                }
                // register the create action for step 5000
                e.ActionManager.RegisterForStep(5000, CreateMain);
                // here some values/objects can be get
                IActionDataCreateItem createDataItem = (IActionDataCreateItem)createData.GetFirstItem(thisObject, ActionObjectRoles.Create);
            }
        }
        #endregion
    }
}
