using Siemens.Welrator.HwConfiguration.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;


namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice
{
    /// <summary>
    /// ACF for head module MM 3. Generation
    /// </summary>
    [Acf("AcfPnMediaModule",
        10,
        5,
        0,
        0)]
    internal class AcfPnMediaModule : AcfSingletonBase
    {
        #region Construction
        /// <summary>
        /// Initializes a new instance of the <see cref="AcfPnMediaModule" /> class.
        /// </summary>
        /// <param name="acfInfo">An <see cref="IAcfInfo" /> instance.</param>
        public AcfPnMediaModule(IAcfInfo acfInfo)
          : base(acfInfo)
        {
        }
        #endregion

        #region AcfSingletonBase implementation
        /// <summary>
        /// InitAcf
        /// </summary>
        /// <param name="mgr"> IAcfManager</param>
        public override void InitAcf(IAcfManager mgr)
        {
            base.InitAcf(mgr);
            // In a temporary context no handler is subscribed; PrepareRemove tests the same flag
            // so it does not unsubscribe a handler that was never added.
            if (mgr.ConfigObject.HwcnBasicsFacade.IsTemporaryContext)  // no initialization in temporary context, needed for Ethernet-Adapter
            {
                return;
            }

            // Register to CopyInit Action
            mgr.ConfigObject.BaseActions.CopyInit += this.OnCopyInit;
        }

        /// <summary>
        /// PrepareRemove
        /// </summary>
        /// <param name="mgr"> IAcfManager</param>
        public override void PrepareRemove(IAcfManager mgr)
        {
            base.PrepareRemove(mgr);
            if (mgr.AcfManager.ConfigObject.HwcnBasicsFacade.IsTemporaryContext)
            {
                return;
            }

            mgr.ConfigObject.BaseActions.CopyInit -= this.OnCopyInit;
        }


        /// <summary>
        /// Search in items for thisObjekt
        /// </summary>
        /// <param name="actionDataItem"> actionDataItem</param>
        /// <param name="thisObject"> this Object</param>
        /// <returns> true, if this object found.</returns>
        private bool FindItemToPaste(IActionDataItem actionDataItem, IConfigBase thisObject)
        {
            // This walks the Next chain and compares by reference. A null start item returns
            // false.
            for (; actionDataItem != null; actionDataItem = actionDataItem.Next)
            {
                // Found this object in items
                if (actionDataItem.Target == thisObject)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// OnCopyInit method
        /// </summary>
        /// <param name="sender"> sender instance</param>
        /// <param name="e"> ActionInitEventArgs </param>
        private void OnCopyInit(object sender, ActionInitEventArgs e)
        {
            IPasteActionData pasteActionData = (IPasteActionData)e.ActionData;

            // Check-only runs register no step, so they never touch any links or names.
            if (e.ActionManager.IsCheckOnly)
            {
                return;
            }

            // Only a copy relinks ports; a paste that is not a copy keeps its existing links.
            if (!pasteActionData.IsCopying)  // paste only in copy mode
            {
                return;
            }

            // register the copy action for step 5001
            e.ActionManager.RegisterForStep(5001, this.AfterCopyMain);
        }

        /// <summary>
        /// Action-Callback for CopyInit.
        /// Sets the interface submodule of copied ports.
        /// </summary>
        /// <param name="stepNo"> stepNo at which action has to be executed </param>
        /// <param name="data"> ActionData </param>
        private void AfterCopyMain(int stepNo, IActionData data)
        {
            IConfigBase submodule = data.CurrentObject; // copied head module
            IConfigBase copiedInterfaceSubmodule = null;

            int deviceItems = (int)DeviceItemData.Elements;
            int logicalContainer = (int)DeviceItemData.LogicalContainer;

            //// in uncopied context retrieve copied infterface submodule via copied rack
            foreach (IConfigBase rack in submodule.LinkAccess.GetLinkedObject(logicalContainer).LinkAccess.GetLinkedObjects(deviceItems, null))
            {
                if (DeviceItemType.IsRack(rack))
                {
                    foreach (IConfigBase copiedHeadmodule in rack.LinkAccess.GetLinkedObjects(deviceItems, null))
                    {
                        if (DeviceItemType.IsHeadmodule(copiedHeadmodule))
                        {
                            copiedInterfaceSubmodule = PnNavigationUtility.GetInterfaceSubmodule(copiedHeadmodule);    // copied head module
                            break;
                        }
                    }
                    // The search leaves after the first rack even when that rack holds no head
                    // module.
                    break;
                }
            }

            //// restore link to copied interface submodule for interface dependent objects
            var items = submodule.LinkAccess.GetObjectCollection(deviceItems);
            foreach (IConfigBase deviceItem in items)
            {
                // Only ports are relinked; other device items keep their interface link as copied.
                if (DeviceItemType.IsPort(deviceItem.ConfigObject))
                {
                    // The link is disposed once the new target is set.
                    using (IObjectLink link = deviceItem.LinkAccess.GetObjectLink((int)DeviceItemData.Interface))
                    {
                        link.LinkedObject = (IConfigObject)copiedInterfaceSubmodule;

                        // rename port if necessary
                        if (!Utility.HasObjectUniqueName(deviceItem))
                        {
                            Utility.MakeNameUnique(deviceItem);
                        }
                    }
                }
            }
        }
        #endregion
    }
}
