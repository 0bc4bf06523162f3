/*
 * Carries an IM port's receiver assignment through the back pack attributes so it can be restored
 * after upload. The GetBackPackAttributes multicast method writes the position numbers of the
 * receiver and its two containers as one string under key 10. The SetBackPackAttributes method
 * copies that string into an "ImAssignedReciever" attribute. During an upload finalize, a PreCode
 * step parses the string, finds the receiver again by position numbers below the device, and calls
 * ImConnectToPort. Objects outside module mode also get an "IsImAutoConnect" attribute that always
 * reads false.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using System.Collections;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.Im
{
    [Acf("AcfImPort400", 1, 0, 0, 0)]
    public class AcfImPort400 : AcfImPort
    {

        // Constructor is used by the framework to load ACF elements of the module on framework loading.
        public AcfImPort400(IAcfInfo acfInfo)
            :
            base(acfInfo)
        {
        }

        /// <summary>
        /// Acf initialization method
        /// </summary>
        /// <param name="mgr"></param>
        public override void InitAcf(IAcfManager mgr)
        {
            base.InitAcf(mgr);

            if (mgr == null)
            {
                return;
            }

            var attributeAccess = mgr.ConfigObject.AttributeAccess;

            // For objects that are not in module mode we dynamically add an attribute that denotes whether the im resource is auto-connected.
            // Note that this attribute does not exist/persist in the XML and we always return the same value.
            if ((mgr.ConfigObject.OperationalMode & OperationalModes.Module) == 0)
            {
                // The getter is IsAutoConnectRequired and no setter is passed, so the attribute
                // reads false. Objects in module mode never get this attribute.
                attributeAccess.AddAnyAttribute("IsImAutoConnect", new GetAnyAttributeCallback<bool>(IsAutoConnectRequired), null);
            }

            mgr.BaseActions.FinalizeInit += OnFinalizeInit;


            // Improve scalability by registering as multicast method
            mgr.BaseActions.RegisterMulticastMethod("GetBackPackAttributes", 5000, MulticastMethodGetBackPackAttributes);
            // Both methods use the same value 5000. PrepareRemove must unregister with the same
            // name, value and static delegate to match these registrations.
            mgr.BaseActions.RegisterMulticastMethod("SetBackPackAttributes", 5000, MulticastMethodSetBackPackAttributes);
        }

        #region Resource / server IM interface

        public override void PrepareRemove()
        {
            base.PrepareRemove();

            // Improve scalability by unregistering as multicast method
            this.AcfManager.BaseActions.UnregisterMulticastMethod("GetBackPackAttributes", 5000, MulticastMethodGetBackPackAttributes);
            // Mirrors the registrations in InitAcf, with the same arguments.
            this.AcfManager.BaseActions.UnregisterMulticastMethod("SetBackPackAttributes", 5000, MulticastMethodSetBackPackAttributes);
        }



        #endregion //Resource / server IM interface

        #region Methods - MulticastMethods

        // Improvement of scalibility #386910
        private static void MulticastMethodGetBackPackAttributes(IMethodData methodData)
        {
            // Without a receiver link, key 10 is never written. SetBackPackAttributes then finds
            // nothing, and no reconnect happens after upload.
            var receiver = methodData.ConfigObject.LinkAccess.GetLinkedObject((int)ConfigDeviceItemData.Receiver);
            if (receiver != null)
            {

                // The caller must supply an IDictionary<long, string> under "Attributes". Any
                // other type makes this cast throw.
                IDictionary<long, string> backPackAttributes = (IDictionary<long, string>)methodData.Arguments["Attributes"];

                var hsync = NavigationUtilities.GetContainer(receiver);
                if (hsync != null)
                {
                    // Climbs two levels from the receiver: its container, then that container's
                    // container. Position numbers are recorded at each level.
                    var plc = NavigationUtilities.GetContainer(hsync);
                    if (plc != null)
                    {
                        int plcPositionNumber = AttributeUtilities.GetPositionNumber(plc.CoreObject);
                        int hsyncPositionNumber = AttributeUtilities.GetPositionNumber(hsync.CoreObject);
                        int receiverPositionNumber = AttributeUtilities.GetPositionNumber(receiver.CoreObject);
                        // Example: plc at position 1, hsync at 3 and receiver at 2 give "1;3;2".
                        // Add throws if key 10 is already in the dictionary.
                        backPackAttributes.Add(10, string.Format("{0};{1};{2}", plcPositionNumber, hsyncPositionNumber, receiverPositionNumber));
                    }
                }
            }
        }

        // Improvement of scalibility #386910
        private static void MulticastMethodSetBackPackAttributes(IMethodData methodData)
        {
            string imAssignedReciever;
            IDictionary<long, string> backPackAttributes = (IDictionary<long, string>)methodData.Arguments["Attributes"];
            // When key 10 is missing, nothing is stored and OnFinalizePrepare later skips the
            // reconnect.
            if (backPackAttributes.TryGetValue(10, out imAssignedReciever))
            {
                // The string is kept as an attribute on the config object until OnFinalizePrepare
                // reads it and removes it.
                methodData.ConfigObject.AttributeAccess.AddAnyAttribute<string>("ImAssignedReciever", null, imAssignedReciever, true, true);
            }
        }
        #endregion //Methods - MulticastMethods

        #region Events - OnFinalizeInit

        private static void OnFinalizeInit(object sender, ActionInitEventArgs e)
        {
            var finalizeActionData = (IFinalizeActionData)e.ActionData;
            var configObject = finalizeActionData.CurrentObject;
            // Both conditions must hold: the object has the Parent role in this finalize, and the
            // engineering state has the Upload flag. Otherwise no step is registered.
            if ((finalizeActionData.GetRoles(configObject) & ActionObjectRoles.Parent) == ActionObjectRoles.Parent && (configObject.HwcnBasicsFacade.EngineeringSystemState & EngineeringSystemStates.Upload) == EngineeringSystemStates.Upload)
            {
                // Defer execution to a later stage to make sure module addresses where initialized.
                e.ActionManager.RegisterForStep((int)ActionFunctionGroup.PreCode, OnFinalizePrepare);
            }
        }

        private static void OnFinalizePrepare(int stepNumber, IActionData data)
        {
            // An absent attribute yields String.Empty, which the next check treats as nothing to
            // restore.
            string backPackAttribute = data.CurrentObject.AttributeAccess.GetAnyAttribute<string>("ImAssignedReciever", new AttributeAccessCode(), String.Empty);
            if (!string.IsNullOrEmpty(backPackAttribute))
            {
                // The attribute is removed before parsing, so even a malformed value is consumed
                // only once.
                data.CurrentObject.AttributeAccess.RemoveAttribute("ImAssignedReciever");
                string[] attributesNumbers = backPackAttribute.Split(';');
                // Only exactly three parts are used: "1;3;2" splits into three, while "1;3" or
                // "1;3;2;5" are silently ignored.
                if (attributesNumbers.Length == 3)
                {
                    int plcPositionNumber;
                    // Any part that is not an integer ends the restore without a connect.
                    if (!int.TryParse(attributesNumbers[0], out plcPositionNumber))
                    {
                        return;
                    }
                    int hsyncPositionNumber;
                    if (!int.TryParse(attributesNumbers[1], out hsyncPositionNumber))
                    {
                        return;
                    }
                    int receiverPositionNumber;
                    if (!int.TryParse(attributesNumbers[2], out receiverPositionNumber))
                    {
                        return;
                    }
                    var device = NavigationUtilities.GetDevice(data.CurrentObject);
                    if (device != null)
                    {
                        // Each lookup is relative to the element found before it: device, then
                        // plc, then hsync, then receiver. A missing level ends the restore.
                        var plc = NavigationUtilities.GetElementByPositionNumber(device, plcPositionNumber);
                        if (plc != null)
                        {
                            var hsync = NavigationUtilities.GetElementByPositionNumber(plc, hsyncPositionNumber);
                            if (hsync != null)
                            {
                                var receiver = NavigationUtilities.GetElementByPositionNumber(hsync, receiverPositionNumber);
                                if (receiver != null)
                                {
                                    // The method data comes from the receiver's facade. It is then
                                    // called on the current object with the receiver as "partner",
                                    // and with "Check" set to false.
                                    IMethodData imConnectToPort = receiver.ConfigObject.HwcnBasicsFacade.CreateMethodData(); 
                                    imConnectToPort.Name = "ImConnectToPort";
                                    imConnectToPort.Arguments["Check"] = false;
                                    imConnectToPort.Arguments["partner"] = receiver;
                                    data.CurrentObject.BaseActions.CallMethod(imConnectToPort);
                                }

                            }
                        }
                    }
                }
            }
        }
        #endregion //Events - OnFinalizeInit


        /// <summary>
        /// Ignores every argument and returns false. This is the value the "IsImAutoConnect"
        /// attribute reports.
        /// </summary>
        private bool IsAutoConnectRequired(IInternalAttributeAccess configattributes, IAttributeProperties attributeproperties, AttributeAccessCode accesscode, bool defaultvalue)
        {
            return false;
        }

    }
}
