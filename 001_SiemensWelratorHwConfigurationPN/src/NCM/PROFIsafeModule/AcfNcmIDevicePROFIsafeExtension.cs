/*
 * Adds F-PS (PROFIsafe) communication entries to the I-device configuration of an NCM and keeps
 * their address ranges consistent with the NCM attribute "NcmPnProfiSafeNormVersion". Virtual
 * submodules whose "AMCommunicationType" is 21 are the F-PS entries; each handler finds them
 * through the virtual I-device of the current object. Consistency checking, the norm-version
 * attribute handler and the post-exchange step all funnel range changes through
 * AdaptProfiSafeModules, which then re-triggers address registration. During a device exchange, a
 * check-only pass warns when the new module's norm-version default cannot be read, and the real
 * pass copies the source version onto the target. PrepareRemove detaches every handler by the same
 * names and priorities.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.AddressMapping;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.FHwcn.Utilities;
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice;
using EngineeringSystemState = Siemens.Welrator.HwConfiguration.Basics.Basics.EngineeringSystemStates;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.NCM.PROFIsafeModule
{
    /// <summary>
    /// Singleton extension; the attribute carries its name and version numbers for the framework
    /// that instantiates it with an IAcfInfo.
    /// </summary>
    [Acf("AcfNcmIDevicePROFIsafeExtension", 14, 0, 0, 0)]
    public class AcfNcmIDevicePROFIsafeExtension : AcfSingletonBase
    {
        public AcfNcmIDevicePROFIsafeExtension(IAcfInfo acfInfo) : base(acfInfo) { }

        private IFUtilizer m_FUtilizer;

        public IFUtilizer FUtilizer
        {
            // Loaded lazily on first access; if the DLC cannot be loaded or does not implement
            // IFailsafeUtilityLoaderDlc, the field stays null and the load is retried on the next
            // access.
            get
            {
                if (m_FUtilizer == null)
                {
                    var loc_IFUtilizerDlc = (WorkingContext.DlcManager.Load("Siemens.Simatic.Hwcn.FHwcn.Common.FailsafeUtilityLoader.FailsafeUtilityLoaderDlc") as IFailsafeUtilityLoaderDlc);
                    m_FUtilizer = loc_IFUtilizerDlc?.Utilizer;
                }
                return m_FUtilizer;
            }
        }

        private IAcfManager m_AcfManager;

        public override void PrepareRemove(IAcfManager mgr)
        {
            // A null manager returns before base.PrepareRemove runs, so nothing is detached in
            // that case.
            if (mgr == null) return;

            base.PrepareRemove(mgr);

            mgr.BaseActions.UnregisterMulticastMethod("ProvideCommunicationTypeIfItsCase", 0, GenericMethodProvideNewCommunicationType);
            mgr.BaseActions.UnregisterMethod("Compute_F_Par_CRC");
            mgr.BaseActions.UnregisterMethod("Compute_F_Par_CRC_withoutAddresses");

            // The priority 5000 must match the one used at registration for the multicast entry to
            // be removed.
            mgr.BaseActions.UnregisterMulticastMethod("CheckConsistency", 5000, MethodCheckConsistency);

            mgr.BaseActions.UnregisterMethod("NcmHasProfisafeModules");

            mgr.Events.UnregisterAttributeChanged("NcmPnProfiSafeNormVersion", this.OnAttributeChangeNcmPnProfiSafeNormVersion);
            mgr.BaseActions.ExchangeInit -= OnExchangeInit;
        }

        /// <summary>
        /// Answers the multicast "ProvideCommunicationTypeIfItsCase": it returns false for a
        /// virtual sub device, adds the F-PS type for other objects when a dictionary was passed,
        /// and leaves ReturnValue unset when neither applies.
        /// </summary>
        private void GenericMethodProvideNewCommunicationType(IMethodData methoddata)
        {
            var loc_CommTypes = methoddata.Arguments["CommunicationTypes"] as IDictionary<int, CommunicationClientData>;
            var loc_goc = methoddata.Arguments["VirtualModuleOrSubmodule"] as IConfigBase;
            if (loc_goc != null && IDeviceUtility.GetIoType(loc_goc) == BusinessLogic.Constants.AttributeValues.IoType.VirtualSubDevice)
            {
                methoddata.ReturnValue = false;
            }
            else if (loc_CommTypes != null)
            {
                var newIDeviceCommunication = new CommunicationClientData();
                // Type 21 is the key every other method here uses to recognise F-PS submodules
                // through "AMCommunicationType".
                newIDeviceCommunication.Type = 21;
                newIDeviceCommunication.Icon = PNFunctions.ICO_PE_StatusFailsafe.ToBitmap();
                newIDeviceCommunication.TypeName = new MultiLanguageString("F-PS");
                newIDeviceCommunication.ConfigObjectType = ((IConfigBase)methoddata.ConfigObject).HwcnBasicsFacade.GetCompatibleConfigObjectType(@"IDevice\MDD_Virtual_PnNcmProfiSafeSubmodule_1.0");
                // Keyed by the same value 21 as the entry's Type.
                loc_CommTypes.Add(21, newIDeviceCommunication);
                methoddata.ReturnValue = true;
            }
        }

        /// <summary>
        /// Consistency check for the NCM: each F-PS submodule with both UI address ranges at zero
        /// is reported with its slot number. If any F-PS submodule exists while the interface is
        /// assigned to an IO system, one further message is reported for the parent device.
        /// </summary>
        private void MethodCheckConsistency(IMethodData methoddata)
        {
            ICheckConsistencyMethodData loc_PcStationCCMethodData = methoddata as ICheckConsistencyMethodData;
            if (loc_PcStationCCMethodData == null) return;

            List<IConfigObject> virtualSubmodules = NavigationUtilities.GetVirtualSubmodules(NavigationUtilities.GetVirtualIDevice(methoddata.ConfigObject, true));

            bool ncmHasProfisafeModule = false;

            AttributeAccessCode attrCodeError = new AttributeAccessCode();

            foreach (IConfigObject item in virtualSubmodules)
            {
                // The code reads the attribute through attrCodeError.GetNew() but never checks it,
                // so the attribute's returned value alone decides which submodules count as F-PS.
                if (item.AttributeAccess.GetAnyAttribute<int>("AMCommunicationType", attrCodeError.GetNew()) == 21)
                {
                    ncmHasProfisafeModule = true;
                    int inAddressUI = item.AttributeAccess.GetAnyAttribute<int>("InAddressRangeUI", attrCodeError.GetNew());
                    int outAddressUI = item.AttributeAccess.GetAnyAttribute<int>("OutAddressRangeUI", attrCodeError.GetNew());
                    // A range of zero in only one direction is accepted; only both zero is
                    // reported.
                    if (inAddressUI == 0 && outAddressUI == 0)
                    {
                        string moduleName = AttributeUtilities.GetName(item);
                        int slotNr = AttributeUtilities.GetPositionNumber(item);
                        SetFeedbackMessage(loc_PcStationCCMethodData, "CC_PROFISAFE_BOTH_ZERO_NOT_ALLOWED", slotNr, new object[] { moduleName });
                    }
                }
            }

            // This runs after the loop so that the assignment message is logged at most once, no
            // matter how many F-PS submodules exist.
            if (ncmHasProfisafeModule
                && NavigationUtilities.GetIOSystemFromIODeviceInterfaceSubmodule(methoddata.ConfigObject) != null)
            {
                string devicename = AttributeUtilities.GetName((methoddata.ConfigObject.LinkAccess.ParentObject));
                // Position 0 is below 1000, so the location points at the communication section
                // itself rather than at a details node.
                this.SetFeedbackMessage(loc_PcStationCCMethodData, "CC_PROFISAFE_NO_ASSIGNMENT_ALLOWED", 0, new object[] { devicename });
            }
        }

        /// <summary>
        /// Logs a consistency message under "PCStationFeedback" with a location navigator. The
        /// navigator path is "PNOperatingModeMenu.sec_PnIDeviceCommunication", and ".DetailsNode"
        /// plus the position is appended when the position is 1000 or more. For example, 1005 gives
        /// "...sec_PnIDeviceCommunication.DetailsNode1005", while 3 gives no suffix.
        /// </summary>
        private void SetFeedbackMessage(ICheckConsistencyMethodData ccMethodData,
                                        string messageId,
                                        int positionNumber,
                                        object[] parameters)
        {
            // A null parameter array becomes an empty one, so the message arguments are never
            // null.
            object[] messageArguments = parameters ?? new object[] { };

            ILocationNavigator locationNavigator = GeneralUtilities.GetLocationNavigator(ccMethodData.ConfigObject,
                "LogicalNet",
                string.Format("{0}.{1}", "PNOperatingModeMenu", "sec_PnIDeviceCommunication" + (positionNumber >= 1000 ? ".DetailsNode" + positionNumber : string.Empty)),
                string.Empty);

            ccMethodData.Log(ccMethodData.ConfigObject, "PCStationFeedback", messageId,
                             new MessageCellParameters(locationNavigator, messageArguments), string.Empty);
        }

        /// <summary>
        /// Method-call wrapper that returns the boolean result of the overload below through
        /// ReturnValue.
        /// </summary>
        private void HasProfisafeModules(IMethodData methoddata)
        {
            methoddata.ReturnValue = HasProfisafeModules(methoddata.ConfigObject);
        }

        /// <summary>
        /// Stops at the first submodule with communication type 21; an empty submodule list gives
        /// false.
        /// </summary>
        private bool HasProfisafeModules(IConfigBase configObject)
        {
            List<IConfigObject> virtualSubmodules = NavigationUtilities.GetVirtualSubmodules(NavigationUtilities.GetVirtualIDevice(configObject, true));

            bool ncmHasProfisafeModule = false;

            foreach (IConfigObject item in virtualSubmodules)
            {
                if (item.AttributeAccess.GetAnyAttribute<int>("AMCommunicationType", new AttributeAccessCode()) == 21)
                {
                    ncmHasProfisafeModule = true;
                    break;
                }
            }
            return ncmHasProfisafeModule;
        }

        /// <summary>
        /// When the norm version changes, this shifts the in and out ranges of every F-PS submodule
        /// by the version difference and clamps them. Changes replayed by undo are ignored. For
        /// example, a change from 4 to 6 gives a difference of 2, and each range grows by 2 within
        /// its limits.
        /// </summary>
        private void OnAttributeChangeNcmPnProfiSafeNormVersion(object sender, ConfigObjectEventArgs configObjectEventArgs)
        {
            if (!configObjectEventArgs.CreatedDuringUndo
                && configObjectEventArgs is ObjectChangedEventArgs)
            {
                ObjectChangedEventArgs objectChangedEventArgs = (ObjectChangedEventArgs)configObjectEventArgs;
                // During a configuration upgrade no ranges are adapted; the handler returns before
                // reading anything.
                if((configObjectEventArgs.ConfigObject.HwcnBasicsFacade.EngineeringSystemState & EngineeringSystemState.ConfigurationUpgrade) != 0)
                {
                  return;
                }
                AttributeAccessCode attrCodeError = new AttributeAccessCode();
                
                int currentValueGSD = Convert.ToInt32(configObjectEventArgs.ConfigObject.AttributeAccess.GetAnyAttribute<uint>("NcmPnProfiSafeNormVersion", attrCodeError, 4));
                // With no old value in the event, the XDD default of the attribute (or 4 if that
                // read fails) serves as the baseline for the difference.
                int oldValueAttribute = (objectChangedEventArgs.OldValue == null) ? Convert.ToInt32(configObjectEventArgs.ConfigObject.AttributeAccess.GetAnyAttribute<uint>("Xdd:NcmPnProfiSafeNormVersion/DEFAULT_VALUE", attrCodeError.GetNew(), 4)) : Convert.ToInt32(objectChangedEventArgs.OldValue);
                int differenceByte = currentValueGSD - oldValueAttribute;

                List<IConfigObject> submodules = NavigationUtilities.GetVirtualSubmodules(NavigationUtilities.GetVirtualIDevice(configObjectEventArgs.ConfigObject, true));

                foreach (IConfigObject item in submodules)
                {
                    if (item.AttributeAccess.GetAnyAttribute<int>("AMCommunicationType", attrCodeError.GetNew()) == 21)
                    {
                        // The new version value is passed as the trailer size, so the upper clamp
                        // becomes DynamicMaxAddressRange plus the current version value.
                        AdaptProfiSafeModules(item, currentValueGSD, differenceByte);
                    }
                }

                // The dirty flag is set once after all submodules are adapted, and only in this
                // branch.
                AttributeUtilities.SetDirtyFlagForPVCUpdate(configObjectEventArgs.ConfigObject);
            }
        }

        /// <summary>
        /// Hooks into exchange actions. In the real pass, if the current object's role is exactly
        /// Target, it schedules ExchangePostExchange at step 6000. In a check-only pass where the
        /// role includes NewTarget, it subscribes the temporary-object check on the first item
        /// whose target is a CP submodule.
        /// </summary>
        private void OnExchangeInit(object sender, ActionInitEventArgs eventArgs)
        {
            IExchangeActionData exchangeData = eventArgs.ActionData as IExchangeActionData;
            if (exchangeData == null)
            {
                // Any action other than an exchange is rejected with an exception instead of being
                // ignored.
                throw new ArgumentException("Event arguments are null or not of type IExchangeActionData", "eventArgs");
            }

            ActionObjectRoles roles = exchangeData.GetRoles(exchangeData.CurrentObject);

            if (!eventArgs.ActionManager.IsCheckOnly)
            {
                // Equals requires the role to be exactly Target; combined flags do not register
                // the step.
                if (roles.Equals(ActionObjectRoles.Target))
                {
                    eventArgs.ActionManager.RegisterForStep(6000, ExchangePostExchange);
                }
            }

            if (eventArgs.ActionManager.IsCheckOnly && (exchangeData.GetRoles(exchangeData.CurrentObject) & ActionObjectRoles.NewTarget) == ActionObjectRoles.NewTarget)
            {
                foreach (IActionDataItem item in exchangeData.Items)
                {
                    if (DeviceItemType.IsCpSubModule(item.Target))
                    {
                        ((IActionDataExchangeItem)item).TemporaryObjectCreated += new TemporaryObjectCreatedEventHandler(OnTemporaryObjectCreatedCheck);
                        // The loop breaks here so that only one item gets the handler and the
                        // warning is raised once.
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Runs on the temporary new module during a check-only exchange. It warns when the project
        /// uses a norm version above 4 and has F-PS modules, while the new module exposes the
        /// support attribute but its norm-version default cannot be read.
        /// </summary>
        private void OnTemporaryObjectCreatedCheck(object sender, TemporaryObjectCreatedEventArgs e)
        {
            IConfigBase tempTarget = e.Item.TemporaryObject;
            IExchangeActionData exchangeData = ((IActionDataItem)e.Item).ActionData as IExchangeActionData;
            AttributeAccessCode attrCodeError = new AttributeAccessCode();
            uint projectNcmPnProfiSafeNormVersion = ((IConfigObject)m_AcfManager.ConfigObject).AttributeAccess.GetAnyAttribute<uint>("NcmPnProfiSafeNormVersion", attrCodeError, 4);
            // The value read here is discarded; only whether the read succeeded is kept, as
            // profiSafeModuleSupport.
            tempTarget.AttributeAccess.GetAnyAttribute<bool>("NcmPnProfiSafeModuleSupported", attrCodeError.GetNew(), false);
            bool profiSafeModuleSupport = attrCodeError.IsOkay;
            tempTarget.AttributeAccess.GetAnyAttribute<uint>("Xdd:NcmPnProfiSafeNormVersion/DEFAULT_VALUE", attrCodeError.GetNew(), 4u);
            // attrCodeError now reflects only the read of the default value just above, because
            // GetNew() was used for it.
            if (!attrCodeError.IsOkay
                && projectNcmPnProfiSafeNormVersion > 4
                && HasProfisafeModules((IConfigObject)m_AcfManager.ConfigObject) && profiSafeModuleSupport)
            {
                this.SetExchangeFeedbackMessage(exchangeData, "EX_PROFISAFE_VERSION_NOT_SUPPORTED", null);
            }

            // The handler detaches itself so that it runs only once per subscribed item.
            e.Item.TemporaryObjectCreated -= new TemporaryObjectCreatedEventHandler(OnTemporaryObjectCreatedCheck);
        }

        /// <summary>
        /// Post-exchange step: it copies the source module's norm version onto the target when both
        /// reads succeed, the values differ and the target has F-PS modules. Ranges are re-clamped
        /// only when the version increased; a decrease writes the new value without touching the
        /// ranges.
        /// </summary>
        private void ExchangePostExchange(int stepNo, IActionData data)
        {
            IActionDataExchangeItem exchangeItem = null;
            IExchangeActionData exchangeData = (IExchangeActionData)data;
            exchangeItem = exchangeData.GetFirstItem(data.CurrentObject, ActionObjectRoles.Target) as IActionDataExchangeItem;
            IExchangeActionData localExchangeData = (IExchangeActionData)exchangeItem.ActionData;
            ActionObjectRoles actionObjectRoles = localExchangeData.GetRoles(localExchangeData.CurrentObject);
            // Rechecks the role from the item's own action data before changing anything.
            if ((actionObjectRoles & ActionObjectRoles.Target) != 0)
            {
                AttributeAccessCode attrCodeError = new AttributeAccessCode();
                uint currentValueGSD = exchangeItem.Source.AttributeAccess.GetAnyAttribute<uint>("NcmPnProfiSafeNormVersion", attrCodeError.GetNew(), 4);
                int oldValueAttribute = Convert.ToInt32(exchangeItem.Target.AttributeAccess.GetAnyAttribute<uint>("NcmPnProfiSafeNormVersion", attrCodeError.GetNew(), 4));

                if (attrCodeError.IsOkay
                    && currentValueGSD != oldValueAttribute
                    && HasProfisafeModules(exchangeItem.Target))
                {
                    exchangeItem.Target.AttributeAccess.SetAnyAttribute<uint>("NcmPnProfiSafeNormVersion", currentValueGSD);
                    if (currentValueGSD > oldValueAttribute)
                    {
                        List<IConfigObject> submodules = NavigationUtilities.GetVirtualSubmodules(NavigationUtilities.GetVirtualIDevice(exchangeItem.Target, true));

                        foreach (IConfigObject item in submodules)
                        {
                            if (item.AttributeAccess.GetAnyAttribute<int>("AMCommunicationType", new AttributeAccessCode()) == 21)
                            {
                                // A difference of 0 leaves the ranges unshifted and only clamps
                                // them, here using the newly written version value as the
                                // trailer size.
                                AdaptProfiSafeModules(item, Convert.ToInt32(currentValueGSD), 0);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Shifts InAddressRange and OutAddressRange by differenceByte and clamps each to the range
        /// from 1 to DynamicMaxAddressRange plus targetTrailorBytes, then re-registers the
        /// addresses. For example, a maximum of 12 and trailer of 4 give a limit of 16: a range of
        /// 10 shifted by 3 stays 13, shifted by 8 becomes 16, and shifted by -12 becomes 1.
        /// </summary>
        private static void AdaptProfiSafeModules(IConfigObject virtualSubmodule, int targetTrailorBytes, int differenceByte)
        {
            AttributeAccessCode attrCodeError = new AttributeAccessCode();
            int sizeProfiSafeModule = virtualSubmodule.AttributeAccess.GetAnyAttribute<int>("DynamicMaxAddressRange", attrCodeError.GetNew()) + targetTrailorBytes;
            // A missing range reads as 1, the lower clamp value.
            int inAddressRange = virtualSubmodule.AttributeAccess.GetAnyAttribute<int>("InAddressRange", attrCodeError.GetNew(), 1);
            // The shifted value is written first and overwritten below only when it falls outside
            // the limits.
            virtualSubmodule.AttributeAccess.SetAnyAttribute<int>("InAddressRange", inAddressRange + differenceByte);
            int outAddressRange = virtualSubmodule.AttributeAccess.GetAnyAttribute<int>("OutAddressRange", attrCodeError.GetNew(), 1);
            virtualSubmodule.AttributeAccess.SetAnyAttribute<int>("OutAddressRange", outAddressRange + differenceByte);
            if ((inAddressRange + differenceByte) > sizeProfiSafeModule)
            {
                virtualSubmodule.AttributeAccess.SetAnyAttribute<int>("InAddressRange", sizeProfiSafeModule);
            }

            if ((inAddressRange + differenceByte) < 1)
            {
                virtualSubmodule.AttributeAccess.SetAnyAttribute<int>("InAddressRange", 1);
            }
            if ((outAddressRange + differenceByte) > sizeProfiSafeModule)
            {
                virtualSubmodule.AttributeAccess.SetAnyAttribute<int>("OutAddressRange", sizeProfiSafeModule);
            }
            if ((outAddressRange + differenceByte) < 1)
            {
                virtualSubmodule.AttributeAccess.SetAnyAttribute<int>("OutAddressRange", 1);
            }

            // Address registration is updated after both ranges are final, so it sees the clamped
            // values.
            IMethodData loc_methodData = virtualSubmodule.ConfigObject.HwcnBasicsFacade.CreateMethodData();
            loc_methodData.Name = "UpdateAddressRegistration";
            loc_methodData.ConfigObject = virtualSubmodule.ConfigObject;
            virtualSubmodule.BaseActions.CallMethod(loc_methodData);
        }

        /// <summary>
        /// Logs an exchange message with no location, showing it in all cells. A null exchange data
        /// returns without logging; null parameters are passed on as they are.
        /// </summary>
        private void SetExchangeFeedbackMessage(IActionData exchangeData, string feedbackMessageId, string[] parameters)
        {
            if (exchangeData == null) return;

            IFeedbackContext context = exchangeData.FeedbackContext;
            string category = "PCStationFeedback";
            string messageId = feedbackMessageId;
            DisplayStrategy displaystrategy = DisplayStrategy.AllCells;
            object[] args = parameters;
            context.Log(category, messageId, displaystrategy, new MessageCellParameters(null, args));
        }
    }
}
