namespace Siemens.Welrator.HwConfiguration.PNFunctions.Port.PNIRT
{
    using System;
    using System.Collections.Generic;

    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.HwConfiguration.Basics.Basics;
    using Siemens.Welrator.HwConfiguration.Basics.Utilities;
    using Siemens.Welrator.HwConfiguration.Model;
    using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
    using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement;
    using Siemens.Welrator.HwConfiguration.PNFunctions.Port.PNIO;
    using Siemens.Welrator.HwConfiguration.Basics.Acf;
    using Siemens.Welrator.HwConfiguration.Basics.Meta;

    using Siemens.Welrator.HwConfiguration.PNFunctions._MetaData._xmlClasses;
    using Siemens.Welrator.HwConfiguration.PNFunctions._MetaData;
    using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
    using Siemens.Automation.Features;
    using Siemens.Automation.Basics;

    /// <summary>
    /// Represents the acf of profinet IRT ports. It implements the methods, events and properties of the attributes.
    /// </summary>
    #pragma warning disable 1591
    [HwcnInfo("This is the ACF that has to be loaded by all the profinet IRT ports." +
              "It is responsible for creating the SDB blocks for the given port as well as for displaying" + 
              "displaying the Irt specific port" +
              "interconnection and port" +
              "options dialogs." +
              "There are no IRT specific consistency checks at the moment. The check of sync" +
              "boundary is started from the interface ACFs.",
              "Siemens AG",
              "I IA AS RD DH N")]
    #pragma warning restore 1591
    [Acf("AcfPnIRTPort", 10, 5, 0, 0)]
    [HwcnAttribute("PnIrtLineDelaySelection", typeof(Enum), HwcnAttributeAccessTypes.Writeable, null, "PnIrtLineDelaySelection")]
    [HwcnAttribute("PnIrtLineLength", typeof(Enum), HwcnAttributeAccessTypes.Writeable, null, "PnIrtLineLength")]
    [HwcnAttribute("PnIrtSignalDelayTime", typeof(int), HwcnAttributeAccessTypes.Writeable, null, "PnIrtSignalDelayTime")]
    [HwcnAttribute("PnIrtPortSyncDomainBoundary", typeof(Enum), HwcnAttributeAccessTypes.Writeable, null, "PnIrtPortSyncDomainBoundary")]
    [HwcnAttribute("PnIrtPortRxDelay", typeof(int), HwcnAttributeAccessTypes.Writeable, null, "PnIrtPortRxDelay")]
    [HwcnAttribute("PnIrtPortTxDelay", typeof(int), HwcnAttributeAccessTypes.Writeable, null, "PnIrtPortTxDelay")]
    #pragma warning disable 1591
    [HwcnAction(HwcnActionType.OnObjectPrepared, "PropertyPage EmbeddedPropertyPage", new[] { 1000 }, "Registers the edit" +
                                                                                                      "prepare step for creating " +
                                                                                                      "and displaying the port " +
                                                                                                      "interconnection and port " +
                                                                                                      "option dialogs for the " +
                                                                                                      "profinet IRT port")]
    #pragma warning restore 1591

    public class AcfPnIRTPort : AcfPnIOPort
    {
        // Key under which the lost line-length info is kept in the exchange item's custom
        // arguments; ExchangePostExchange reads it back under the same key.
        private const string s_PnIrtLineLengthLostInfo = "PnIrtLineLengthLostInfo";

        private const string s_AcfSyncDomain = "AcfSyncDomain";

        // Carries what the exchange check found from the check pass to the post-exchange step,
        // where the line length of the successor port and its partner is reset.
        private class PnIrtLineLengthLostInfo
        {
            public uint comparePnIrtLineLength;
            public uint successorPnIrtLineLength;
            public bool isPartnerPortExists;
            public IConfigBase partnerPort;
            public List<uint> successorSupportedLineLengths;
        }

        #region constructor

        /// <summary>
        /// Initializes a new instance of the AcfPnIRTPort class.
        /// </summary>
        /// <param name="acfInfo">The interface of acfInfo.</param>
        public AcfPnIRTPort(IAcfInfo acfInfo)
            : base(acfInfo)
        {
        }
        #endregion constructor

        #region AcfBase Overrides

        /// <summary>Initializes the given config object.</summary>
        /// <param name="mgr"> The acf manager.</param>
        public override void InitAcf(IAcfManager mgr)
        {
            if (mgr == null)
            {
                throw new ArgumentNullException("mgr");
            }

            base.InitAcf(mgr);

            // Subscribes to exchange initiation for this port; PrepareRemove unsubscribes the same
            // handler, so both sides must stay paired to avoid a handler left on a removed object.
            IBaseActions baseActions = mgr.ConfigObject.BaseActions;
            if (baseActions != null)
            {
                baseActions.ExchangeInit += OnExchangeInit;
            }
        }

        /// <summary>Initializes attributes.</summary>
        /// <param name="mgr">The acf manager.</param>
        protected override void InitAttributes(IAcfManager mgr)
        {
            if (mgr == null)
            {
                throw new ArgumentNullException("mgr");
            }

            // Call method from base class, which initializes attributes
            base.InitAttributes(mgr);

            // Registered before the sync-domain lookup so the attribute exists with default false
            // even when the port has no interface or sync domain and the method returns early.
            mgr.ConfigObject.AttributeAccess.AddAnyAttribute<bool>("PnIrtUsingShortPreamble", null, false, false, "Siemens.Welrator.HwConfiguration.Basics.Basics.SecondaryDataAttributeSet");

            ICoreObject interfaceOfPort = NavigationUtilities.GetInterfaceOfPort(mgr.ConfigObject.CoreObject);
            if (interfaceOfPort == null)
            {
                return;
            }

            ICoreObject syncDomainOfInterface = NavigationUtilities.GetSyncDomainOfInterface(mgr.ConfigObject.HwcnBasicsFacade, interfaceOfPort);
            if (syncDomainOfInterface == null)
            {
                return;
            }

            // GetAcfByName yields null when the sync domain does not load that ACF; then the
            // preamble flag keeps its default of false.
            AcfSyncDomain acfSyncDomain = mgr.ConfigObject.HwcnBasicsFacade.GetConfigObject(syncDomainOfInterface).AcfManager.GetAcfByName(s_AcfSyncDomain) as AcfSyncDomain;

            if (acfSyncDomain != null)
            {
                // The preamble state is looked up per port number on the interface, so
                // PnPortNumber must already be initialized by the base class.
                int portNumber = mgr.ConfigObject.AttributeAccess.GetAnyAttribute<int>("PnPortNumber");
                var val = acfSyncDomain.IsPortUsingShortPreamble(interfaceOfPort, portNumber);

                mgr.ConfigObject.AttributeAccess.SetAnyAttribute("PnIrtUsingShortPreamble", val);
            }
        }

        /// <summary>Prepares the given config object for Removal.</summary>
        /// <param name="mgr"> The acf manager.</param>
        public override void PrepareRemove(IAcfManager mgr)
        {
            if (mgr == null)
            {
                throw new ArgumentNullException("mgr");
            }

            // Unsubscribing before the base removal keeps the exchange handler from firing on a
            // port that is being torn down.
            IBaseActions baseActions = mgr.ConfigObject.BaseActions;
            if (baseActions != null)
            {
                baseActions.ExchangeInit -= OnExchangeInit;
            }
            base.PrepareRemove(mgr);
        }

        /// <summary>Called When EditPrepare is initiated</summary>
        /// <param name="sequenceNumber">The value of the trigger method step Number.</param>
        /// <param name="data">Ended interference data.</param>
        protected override void OnEditPrepare(int sequenceNumber, IActionData data)
        {
            if (data == null)
            {
                   return;
            }

            IEditActionData editData = data as IEditActionData;
            if (editData != null)
            {
                // When the topological table has been filled, no property pages are built for this
                // edit.
                if (FillPropertiesForTopologicalTable(editData))
                {
                    return;
                }

                if (editData.EditMode == _MetaData.EditModes.PropertyPage || editData.EditMode == _MetaData.EditModes.EmbeddedPropertyPage)
                {
                    System.IServiceProvider workingContextProvider = (System.IServiceProvider)editData.CustomArguments["WorkingContextProvider"];

                    IList<string> hwcnComponentIdents = new List<string> { Menus.PNPortInterconnectionMenu };

                    string acc = PortUtility.GetACCName(data.CurrentObject);

                    var portDialog = new Port.PNIO.PnIOPortInterconnectionPVC(workingContextProvider, data.CurrentObject, acc, hwcnComponentIdents);

                    // Only an explicit boxed true makes the dialog read-only; a missing or
                    // non-bool argument leaves it editable.
                    portDialog.IsReadOnly = ((editData.CustomArguments["ReadOnly"] as bool?) == true);

                    IList<string> pnIRTPortOptionsMenuHwcnComponentIdents = new List<string> { Menus.PNPortOptionsMenu };

                    var pnIrtPortOptionPvc = new PnIRTPortOptionsPVC(workingContextProvider, data.CurrentObject, acc, pnIRTPortOptionsMenuHwcnComponentIdents);

                    // Both dialogs are constructed before either is initialized with the edit
                    // data.
                    portDialog.Initialize(editData);
                    pnIrtPortOptionPvc.Initialize(editData);

                    // The MRP interconnection page is created only when this feature flag is on.
                    if (FeatureSet.Current.IsEnabled("Hwcn-PnFunctions-EnableMrpInterconnection"))
                    {
                        IList<string> pnIRTMrpInterconnectionMenuHwcnComponentIdents = new List<string> { "ParameterMediaRedundancyInterconnectionMenu" };

                        PnIRTMrpInterconnectionPVC pnIrtMrpInterconnectionPvc = new PnIRTMrpInterconnectionPVC(
                            workingContextProvider,
                            data.CurrentObject,
                            acc,
                            pnIRTMrpInterconnectionMenuHwcnComponentIdents);

                        pnIrtMrpInterconnectionPvc.Initialize(editData);
                    }
                }
            }
        }

        /// <summary>
        /// Implementation of the standard method from IAcf base-class to became active in the upload/import mode and to
        /// redirect an attribute to a link/another config object, if it is needed.
        /// </summary>
        /// <param name="configObject">The config object.</param>
        /// <param name="attributeName">The attribute name.</param>
        /// <returns>The config object (where an attribute is to set). If it is null, then no redirection to a
        ///  config object will happen</returns>
        public override IConfigObject GetObjectToSetUploadImportAttribute(IConfigBase configObject, string attributeName)
        {
            // Attributes the base class already redirects keep its target; only what it leaves
            // unresolved is handled here.
            IConfigBase configBase = base.GetObjectToSetUploadImportAttribute(configObject, attributeName) as IConfigBase;
            if (configBase != null)
            {
                return (IConfigObject)configBase;
            }

            // ********************************************************************
            // Handle IRT specific attributes on port level
            // ********************************************************************
            // The “Sync boundary” setting of a port determines which ports in a LAN forward the sync messages and which ones are blocking. 
            if (attributeName == "PnIrtPortSyncDomainBoundary")
            {
                // The sync boundary is stored on the port itself, so the upload or import writes
                // it to this config object instead of the node.
                return (IConfigObject)configObject;
            }

            // Every other property is handled on the node level
            return null;
        }

        #endregion AcfBase Overrides

        #region protected virtual Method(s)

        /// <summary>
        /// Method for overriding in derived classes which calls Method(s) which was or were registered.
        /// </summary>
        /// <param name="checkData">Defines the data of the consistency methods.</param>
        /// <param name="port">Port for which the consistency need to be checked.</param>
        protected override void CallConsMethods(ICheckConsistencyMethodData checkData, Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.Port.ITypedModelObjectPNPort port)
        {
            if (checkData == null)
            {
                throw new ArgumentNullException("checkData");
            }

            base.CallConsMethods(checkData, port);

            // The limit check runs before the IRT-partner check; each may add its own warning for
            // the same port.
            ConsistencyCheckSignalDelayTimeLimits(checkData, checkData.ConfigObject);

            ConsistencyCheck_SignalDelayTimeWithIrt(checkData, checkData.ConfigObject);
        }

        /// <summary>
        /// Tests the <code>port</code> if the signal delay time is valid.
        /// The calculation is indead of a device but of a port. It is a simple refinement of the original calculation.
        /// Reason is that the sub modules defines only the area, but the relevant properties are configured at device-interface-port level.
        /// </summary>
        /// <param name="checkData">Strategy for log and saving the message.</param>
        /// <param name="port">Port to be tested.</param>
        private void ConsistencyCheckSignalDelayTimeLimits(ICheckConsistencyMethodData checkData, IConfigBase port)
        {
            AttributeAccessCode accessCode = new AttributeAccessCode();

            // Check whether the option "fixed line delays" is set or not
            uint fixedDelaysValue = port.AttributeAccess.GetAnyAttribute<uint>("PnIrtLineDelaySelection", accessCode);
            if (!accessCode.IsOkay || fixedDelaysValue != 1) // value == 1 means 'fixed' (see enum 'IrtLineDelaySelection' in Cfc) and != 1 means 'user defined', however default value is 'fixed'. 
            {
                // If option is not available or the option is set to 'user defined' then we are not interested in the signal delay time,
                // and therefore we do not need to check the values. - Rule is: Consistency check not possible -> return.
                return;
            }

            // The same access code is reused, so it must be reset before the next read or a
            // previous failure would carry over.
            accessCode.Reset();

            // Get signal delay time of port
            uint signalDelayTimeUsOfPort = port.AttributeAccess.GetAnyAttribute<uint>("PnIrtSignalDelayTime", accessCode);

            // The minimum is only compared when the signal delay read succeeded.
            uint minSignalDelayTime = PortUtility.GetMinSignalDelayTime(port.CoreObject, null);

            if (accessCode.IsOkay && (signalDelayTimeUsOfPort < minSignalDelayTime))
            {
                // Value is not okay: log critical message
                checkData.Log(
                    port,
                    _MetaData.Features.PnFunctionsInterfaceSubmodulesFeedback,
                    _MetaData.Messages.CC_Msg_SignalDelayTimeLessThanMinValue,
                    new Automation.CommonServices.MessageCellParameters(null, minSignalDelayTime / 1000.0),
                    PortUtility.GetDetailInfoPort(port, _MetaData.Menus.PNPortInterconnectionMenu));
                checkData.SetReturnCode(port, ActionReturnCode.Warning);
            }

            // uint.MaxValue means no device maximum, so the upper check is skipped. Values are
            // scaled by 1000 for the message, e.g. 1500 becomes 1.5.
            var maxSignalDelayTimeUsOfDevice = PortUtility.GetMaxSignalDelayTime(port.CoreObject, null);
            // Unlike the minimum check, this comparison does not test the access code, so a failed
            // read is compared with whatever value it returned.
            if (maxSignalDelayTimeUsOfDevice != uint.MaxValue && (signalDelayTimeUsOfPort > maxSignalDelayTimeUsOfDevice))
            {
                // Value is not okay: log critical message
                checkData.Log(
                    port,
                    _MetaData.Features.PnFunctionsInterfaceSubmodulesFeedback,
                    _MetaData.Messages.CC_Msg_SignalDelayTimeMoreThanMaxValue,
                    new Automation.CommonServices.MessageCellParameters(null, maxSignalDelayTimeUsOfDevice / 1000.0),
                    PortUtility.GetACCName(port) + PortInterconnectionSection(port));
                checkData.SetReturnCode(port, ActionReturnCode.Warning);
            }
        }

        /// <summary>
        /// Tests the port if the signal delay time is equal to 0 when it is interconnected with port with IRT
        /// </summary>
        /// <param name="checkData">Strategy for log and saving the message.</param>
        /// <param name="port">Port to be tested.</param>
        private void ConsistencyCheck_SignalDelayTimeWithIrt(ICheckConsistencyMethodData checkData, IConfigBase port)
        {
            // If port  not interconnected
            if (!PortUtility.IsPortInterconnected(port))
            {
                return;
            }

            // A single synchronized partner suffices to treat the link as IRT; the loop stops at
            // the first one.
            IList<ICoreObject> partnerPorts = ToolChangerUtility.GetPartnerPorts(port.CoreObject);

            bool isIrtEnabled = false;

            foreach (ICoreObject partnerPort in partnerPorts)
            {
                if (Common.Utility.IsDeviceSynchronized(NavigationUtilities.GetInterfaceOfPort(partnerPort)))
                {
                    isIrtEnabled = true;
                    break;
                }
            }

            IConfigBase pifInfo = NavigationUtilities.GetInterfaceOfPort(port);

            bool isSignalDelayTimeZero = port.AttributeAccess.GetAnyAttribute<uint>("PnIrtSignalDelayTime") == 0;

            // Warns only when the delay is 0 and both this port's interface and at least one
            // partner's interface are synchronized.
            if ((isSignalDelayTimeZero && Common.Utility.IsDeviceSynchronized(pifInfo.CoreObject)) && isIrtEnabled)
            {
                checkData.Log(port, _MetaData.Features.PnFunctionsInterfaceSubmodulesFeedback, _MetaData.Messages.CC_IRT_LINELENGTH_NOTSPECIFIED, new Automation.CommonServices.MessageCellParameters(null, PortUtility.GetPortName(port)), PortUtility.GetACCName(port) + PortInterconnectionSection(port));
                checkData.SetReturnCode(port, ActionReturnCode.Warning);
            }
        }

        /// <summary>Called when exchange is initiated.</summary>
        /// <param name="sender">The sender parameter.</param>
        /// <param name="eventArgs">The event arguments.</param>
        private void OnExchangeInit(object sender, ActionInitEventArgs eventArgs)
        {
            IExchangeActionData itemizedActionData = (IExchangeActionData)eventArgs.ActionData;

            // The loss checks run only for the successor role; in check-only mode they report
            // without changing the project, otherwise the lost line-length info is stored.
            if ((itemizedActionData.GetRoles(itemizedActionData.CurrentObject) & ActionObjectRoles.Successor) != 0)
            {
                // Get the originator and the successor
                IActionDataExchangeItem dataItem = (IActionDataExchangeItem)itemizedActionData.GetFirstItem(itemizedActionData.CurrentObject, ActionObjectRoles.Successor);
                Automation.CommonServices.IFeedbackContext feedbackContext = itemizedActionData.FeedbackContext;

                AttributeAccessCode accessCode = new AttributeAccessCode();

                // Target is preferred as the predecessor; Source is used when Target has no config
                // object.
                IConfigObject predecessorObject = (dataItem.Target.ConfigObject ?? dataItem.Source.ConfigObject);
                IConfigObject successorObject = dataItem.TemporaryObject.ConfigObject;

                if (eventArgs.ActionManager.IsCheckOnly)
                {
                    // With isCheckOnly true, nothing is stored in the custom arguments here; only
                    // the message is logged.
                    if (IsPnIrtLineLengtSettingLost(predecessorObject, successorObject, dataItem.CustomArguments, eventArgs.ActionManager.IsCheckOnly))
                    {
                        string portName = successorObject.AttributeAccess.GetAnyAttribute<string>("Name", accessCode, string.Empty);

                        feedbackContext.Log(
                            _MetaData.Features.PNFunctionsPortFeedback,
                            _MetaData.Messages.PNIRT_LINE_LENGTH_CHANGED,
                            Automation.CommonServices.DisplayStrategy.Detailed,
                            new Automation.CommonServices.MessageCellParameters(null, portName));
                    }

                    if (DeviceExchangeHelper.IsPreambleShorteningLost(predecessorObject, successorObject))
                    {
                        string portName = successorObject.AttributeAccess.GetAnyAttribute<string>("Name", accessCode, string.Empty);
                        feedbackContext.Log(
                            _MetaData.Features.PNFunctionsPortFeedback,
                            _MetaData.Messages.PREAMBLE_SHORTENING_FEATURE_LOST_MSG,
                            Automation.CommonServices.DisplayStrategy.Detailed,
                            new Automation.CommonServices.MessageCellParameters(null, portName));
                    }
                }
                else
                {
                    IsPnIrtLineLengtSettingLost(predecessorObject, successorObject, dataItem.CustomArguments, false);
                }
            }

            // The originator registers step 6000 so the line-length reset runs after the exchange
            // has taken place.
            if ((itemizedActionData.GetRoles(itemizedActionData.CurrentObject) & ActionObjectRoles.Originator) != 0)
            {
                eventArgs.ActionManager.RegisterForStep(6000, ExchangePostExchange);
            }
        }

        /// <summary>
        /// Post Exchange Event Handler
        /// </summary>
        /// <param name="stepNo">Step Number</param>
        /// <param name="data">Action Data</param>
        private void ExchangePostExchange(int stepNo, IActionData data)
        {
            // Unwraps the exchange data held by the first originator item before reading its roles
            // and custom arguments.
            IExchangeActionData exchangeActionData = (IExchangeActionData)(((IActionDataItem)((IItemizedActionData)(IExchangeActionData)data).GetFirstItem(data.CurrentObject, ActionObjectRoles.Originator)) as IActionDataExchangeItem).ActionData;

            if ((exchangeActionData.GetRoles(exchangeActionData.CurrentObject) & ActionObjectRoles.Originator) != 0)
            {
                IActionDataExchangeItem exchangeItem = (IActionDataExchangeItem)exchangeActionData.GetFirstItem(exchangeActionData.CurrentObject, ActionObjectRoles.Originator);
                IConfigBase target = exchangeItem.Target.ConfigObject;

                // No stored info means no line-length loss was recorded for this exchange, so
                // nothing is reset.
                if (exchangeItem.CustomArguments[s_PnIrtLineLengthLostInfo] == null)
                {
                    return;
                }

                PnIrtLineLengthLostInfo info = exchangeItem.CustomArguments[s_PnIrtLineLengthLostInfo] as PnIrtLineLengthLostInfo;

                // When the compared length is not among the successor's supported values, the
                // partner port and the target are both set to 0.
                if (!info.successorSupportedLineLengths.Contains(info.comparePnIrtLineLength))
                {
                    if (info.isPartnerPortExists && info.partnerPort != null)
                    {
                        info.partnerPort.AttributeAccess.SetAnyAttribute("PnIrtLineLength", (uint)0);
                    }

                    target.AttributeAccess.SetAnyAttribute("PnIrtLineLength", (uint)0);
                }
            }
        }

        /// <summary>
        /// check is successor supported PnIrtLineLength setting
        /// </summary>
        /// <param name="predecessorObject">Originator</param>
        /// <param name="successorObject">Successor</param>
        /// <param name="exchangeActionDataCustomArguments">exchange action data CustomArguments</param>
        /// <param name="isCheckOnly">IsCheckOnly status</param>
        /// <returns>Returns true if successor does not support IrtLineLength setting in originator, else false</returns>
        protected bool IsPnIrtLineLengtSettingLost(IConfigObject predecessorObject, IConfigObject successorObject, NameObjectCollection exchangeActionDataCustomArguments, bool isCheckOnly)
        {
            AttributeAccessCode accessCode = new AttributeAccessCode();
            uint comparePnIrtLineLength;

            if (predecessorObject != null)
            {
                // GetNew gives a fresh access code for each read, so one failed read does not
                // affect the next.
                comparePnIrtLineLength = predecessorObject.AttributeAccess.GetAnyAttribute<uint>("PnIrtLineLength", accessCode.GetNew());
                if (!accessCode.IsOkay)
                {
                    return false;
                }
            }
            else
            {
                return false;
            }

            uint successorPnIrtLineLength;
            if (successorObject != null)
            {
                successorPnIrtLineLength = successorObject.AttributeAccess.GetAnyAttribute<uint>("PnIrtLineLength", accessCode.GetNew());
                if (!accessCode.IsOkay)
                {
                    return false;
                }
            }
            else
            {
                return false;
            }

            // With exactly one linked partner that has the attribute, the partner's line length
            // replaces the predecessor's as the value to compare.
            IConfigObjectCollection partnerPorts = successorObject.LinkAccess.GetObjectCollection((int)DeviceItemData.PortToPorts);
            bool isPartnerPortExists = false;
            if (partnerPorts != null && partnerPorts.Count == 1)
            {
                partnerPorts[0].AttributeAccess.GetAnyAttribute<uint>("PnIrtLineLength", accessCode.GetNew());
                if (accessCode.IsOkay)
                {
                    isPartnerPortExists = true;
                    comparePnIrtLineLength = partnerPorts[0].AttributeAccess.GetAnyAttribute<uint>("PnIrtLineLength", accessCode.GetNew());
                }
            }

            // Get all supported PnIrtLineLengths
            ICompositeAttribute successorSupportedPnIrtLineLengths = successorObject.AttributeAccess.GetAnyAttribute<ICompositeAttribute>("Xdd:PnIrtLineLength/Enumerated", accessCode.GetNew());
            if (!accessCode.IsOkay || successorSupportedPnIrtLineLengths == null)
            {
                return false;
            }

            uint result;
            List<uint> successorSupportedLineLengths = new List<uint>();
            // Enumerated entries that do not parse as unsigned integers are skipped; if none
            // parse, any compared length counts as lost.
            foreach (ICompositeAttribute value in successorSupportedPnIrtLineLengths.Children)
            {
                if (uint.TryParse(value.Value, out result))
                {
                    successorSupportedLineLengths.Add(result);
                }
            }

            // A supported length means the setting survives the exchange, so nothing is stored.
            if (successorSupportedLineLengths.Contains(comparePnIrtLineLength))
            {
                return false;
            }

            // The info is stored only outside check-only mode, so the post-exchange step can reset
            // the values.
            if (!isCheckOnly)
            {
                var lostInfo = new PnIrtLineLengthLostInfo
                {
                    comparePnIrtLineLength = comparePnIrtLineLength,
                    successorPnIrtLineLength = successorPnIrtLineLength,
                    isPartnerPortExists = isPartnerPortExists,
                    partnerPort = (isPartnerPortExists) ? partnerPorts[0] : null,
                    successorSupportedLineLengths = successorSupportedLineLengths,
                };

                // Save result in case of exchange.
                if (exchangeActionDataCustomArguments != null)
                {
                    exchangeActionDataCustomArguments.Add(s_PnIrtLineLengthLostInfo, lostInfo);
                }
            }

            return true;
        }

        #endregion
    }
}
