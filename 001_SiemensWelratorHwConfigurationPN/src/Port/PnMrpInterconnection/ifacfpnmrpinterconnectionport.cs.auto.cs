namespace Siemens.Welrator.HwConfiguration.PNFunctions.Port.PnMrpInterconnection
{
    using System;
    using Siemens.Welrator.HwConfiguration.Basics.Acf;
    using Siemens.Welrator.HwConfiguration.Basics.Basics;
    using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
    using Siemens.Welrator.HwConfiguration.Basics.Meta;

    /// <summary>
    /// Actions für die Baugruppeneigenschaften
    /// </summary>
    [HwcnInfo("This is the ACF that has to be loaded by all the profinet ports which support MRP-I.It is responsible for creating the SDB blocks for the given port and implementing the MRP-I related consistency checks", "Siemens AG", "ADV D EU TR MI&C IC 2")]
    [Acf("AcfPnMrpIcPort", 19, 0, 0, 0)]
    public class AcfPnMrpIcPort : AcfSingletonBase
    {
        /// <summary>
        /// Initializes a new instance of the AcfPnMrpIcPort class.
        /// </summary>
        /// <param name="acfInfo">The acf information for the new instance.</param>
        public AcfPnMrpIcPort(IAcfInfo acfInfo)
            : base(acfInfo)
        {
        }

        /// <summary>
        /// Obtains the Acf of the specified manager.
        /// </summary>
        /// <param name="mgr">The configuration object manager for the Acf.</param>
        public override void InitAcf(IAcfManager mgr)
        {
            // If MRP-I is not enabled, nothing has to be done
            if (!Siemens.Automation.Features.FeatureSet.Current.IsEnabled("Hwcn-PnFunctions-EnableMrpInterconnection"))
            {
                // When the feature flag is off the ACF registers nothing, so neither the
                // consistency check nor the parameter block methods exist for this port.
                return;
            }

            if (mgr == null)
            {
                throw new ArgumentNullException("mgr");
            }

            // Base initialization runs before the action registrations so the base class is set up
            // when the methods are registered.
            base.InitAcf(mgr);

            this.InitActions(mgr);

            // Register the methods
            mgr.ConfigObject.BaseActions.RegisterMulticastMethod(
                 "CheckConsistency",
                 5000,
                 new MethodCallback(this.MethodConsistencyCheck));
        }

        /// <summary>
        /// Prepares the Acf for removal.
        /// </summary>
        /// <param name="mgr">The configuration object manager for the Acf.</param>
        public override void PrepareRemove(IAcfManager mgr)
        {
            // If MRP-I is not enabled, nothing has to be done
            if (!Siemens.Automation.Features.FeatureSet.Current.IsEnabled("Hwcn-PnFunctions-EnableMrpInterconnection"))
            {
                // With the feature flag off nothing was registered in InitAcf, so there is nothing
                // to unregister here.
                return;
            }

            if (mgr == null)
            {
                throw new ArgumentNullException("mgr");
            }

            base.PrepareRemove();

            // In a temporary context the registered methods are left in place and only the base
            // removal runs.
            if (mgr.ConfigObject.HwcnBasicsFacade.IsTemporaryContext)
            {
                return;
            }

            // Unregisters exactly the two names registered in InitActions; the names must stay
            // identical in both places.
            this.CloseActions(mgr);

            mgr.ConfigObject.BaseActions.UnregisterMulticastMethod(
                 "CheckConsistency",
                 5000,
                 new MethodCallback(this.MethodConsistencyCheck));
        }

        /// <summary>
        /// Method to initialize the action registrations for the Acf
        /// </summary>
        /// <param name="mgr">Reference to the MLFB group object</param>
        private void InitActions(IConfigObject mgr)
        {
            IBaseActions baseActions = mgr.ConfigObject.BaseActions;

            // Regitser all the methods related to MRP-I
            baseActions.RegisterMethod("GetPortMrpIcCheckParameterBlocks", new MethodCallback(this.GenericMethodGetPortMrpIcCheckParameterBlocks));
            baseActions.RegisterMethod("GetPortMrpIcAdjustParameterBlocks", new MethodCallback(this.GenericMethodGetPortMrpIcAdjustParameterBlocks));
        }

        /// <summary>
        /// Method to deinitialize the action registrations for the Acf
        /// </summary>
        /// <param name="mgr">Reference to the MLFB group object</param>
        private void CloseActions(IConfigObject mgr)
        {
            IBaseActions baseActions = mgr.ConfigObject.BaseActions;

            // Unregitser all the methods related to MRP-I
            baseActions.UnregisterMethod("GetPortMrpIcCheckParameterBlocks");
            baseActions.UnregisterMethod("GetPortMrpIcAdjustParameterBlocks");
        }

        /// <summary>
        /// Callback for the CheckConsistency action.
        /// </summary>
        /// <param name="methodData">Method data information</param>
        private void MethodConsistencyCheck(IMethodData methodData)
        {
            if (methodData == null)
            {
                throw new ArgumentNullException("methodData");
            }

            Siemens.Welrator.HwConfiguration.Basics.Basics.IConfigBase appObject = methodData.ConfigObject;
            // Any copy operation skips all checks below, including the unsupported-port and
            // ring-port errors.
            if ((appObject.OperationalMode & OperationalModes.CopyOperation) != 0)
            {
                // Do no consistency check in copy operation.
                return;
            }

            AttributeAccessCode acode = new AttributeAccessCode();
            ICheckConsistencyMethodData checkData = (ICheckConsistencyMethodData)methodData;

            // Ports not assigned to any MRP-I domain are never checked, so a port without a domain
            // raises none of the errors below.
            if (false == IsPortSubmoduleAssignedToAnyMrpInterconnectionDomain(appObject))
            {
                return;
            }

            // Check if MRP-I is supported by the port
            if (!IsMrpInterconnectionSupported(appObject))
            {
                // The checks below do not return early: one port can log several errors in a
                // single run, each setting the return code to Error.
                checkData.Log(
                    checkData.ConfigObject,
                    "PnFunctionsInterfaceSubmodulesFeedback",
                    "CC_MRP_INTERCONNECTION_PORT_NOTSUPPORTED",
                    new Siemens.Automation.CommonServices.MessageCellParameters(null, string.Empty, false, new object[] { Siemens.Welrator.HwConfiguration.PNFunctions.Common.PortUtility.GetPortName(checkData.ConfigObject) }),
                    Siemens.Welrator.HwConfiguration.PNFunctions.Common.PortUtility.GetACCName(appObject)
                    + "sec_MediaRedundancyInterconnectionHeader");
                checkData.SetReturnCode(appObject, ActionReturnCode.Error);
            }

            // Check if the port is assigned to an MRP domain but it has not been selected partner or manager
            // If ring port, don't do consistency check for this.
            if (IsRingPort(appObject))
            {
                // A port that is a selected MRP ring port cannot also be an interconnection port,
                // so this is an error even when the role is valid.
                checkData.Log(
                    checkData.ConfigObject,
                    "PnFunctionsInterfaceSubmodulesFeedback",
                    "CC_MRP_INTERCONNECTION_PORT_IS_RINGPORT",
                    new Siemens.Automation.CommonServices.MessageCellParameters(null, string.Empty, false, new object[] { Siemens.Welrator.HwConfiguration.PNFunctions.Common.PortUtility.GetPortName(checkData.ConfigObject) }),
                    Siemens.Welrator.HwConfiguration.PNFunctions.Common.PortUtility.GetACCName(appObject)
                    + "sec_MediaRedundancyInterconnectionHeader");
                checkData.SetReturnCode(appObject, ActionReturnCode.Error);
            }

            // Check if MRP-I value is equal to 'Not part of MRP I'
            if (IsMrpInterconnectionRoleSetToNotPartOfAnMrpInterconnection(appObject))
            {
                checkData.Log(
                    checkData.ConfigObject,
                    "PnFunctionsInterfaceSubmodulesFeedback",
                    "CC_MRP_INTERCONNECTION_PORT_WITH_INVALID_ROLE",
                    new Siemens.Automation.CommonServices.MessageCellParameters(null, string.Empty, false, new object[] { Siemens.Welrator.HwConfiguration.PNFunctions.Common.PortUtility.GetPortName(checkData.ConfigObject) }),
                    Siemens.Welrator.HwConfiguration.PNFunctions.Common.PortUtility.GetACCName(appObject)
                    + "sec_MediaRedundancyInterconnectionHeader");
                checkData.SetReturnCode(appObject, ActionReturnCode.Error);
            }

            // Check if the start delay timer value is within the allowed range
            // Return with error if value of the delay start timer is not within range
            if (false == IsStartDelayValueValid(appObject))
            {
                // An unset start delay falls back to 2, which is 200 us and passes, so only an
                // explicit out-of-range value is reported.
                checkData.Log(
                    checkData.ConfigObject,
                    "PnFunctionsInterfaceSubmodulesFeedback",
                    "CC_MRP_INTERCONNECTION_PORT_WITH_INVALID_START_DELAY",
                    new Siemens.Automation.CommonServices.MessageCellParameters(null, string.Empty, false, new object[] { Siemens.Welrator.HwConfiguration.PNFunctions.Common.PortUtility.GetPortName(checkData.ConfigObject) }),
                    Siemens.Welrator.HwConfiguration.PNFunctions.Common.PortUtility.GetACCName(appObject)
                    + "sec_MediaRedundancyInterconnectionHeader");
                checkData.SetReturnCode(appObject, ActionReturnCode.Error);
            }

            // Check if the port submodule is multi-assigned
            // Multi-assignment of a port to MRP-I domains is not allowed.
            if (IsPortSubmoduleMultiAssigned(appObject))
            {
                // Only domains of type MRP-I are counted; assignment to other domain kinds does
                // not count as multi-assignment.
                checkData.Log(
                    checkData.ConfigObject,
                    "PnFunctionsInterfaceSubmodulesFeedback",
                    "CC_MRP_INTERCONNECTION_PORT_MULTI_ASSIGNED",
                    new Siemens.Automation.CommonServices.MessageCellParameters(null, string.Empty, false, new object[] { Siemens.Welrator.HwConfiguration.PNFunctions.Common.PortUtility.GetPortName(checkData.ConfigObject) }),
                    Siemens.Welrator.HwConfiguration.PNFunctions.Common.PortUtility.GetACCName(appObject)
                    + "sec_MediaRedundancyInterconnectionHeader");
                checkData.SetReturnCode(appObject, ActionReturnCode.Error);
            }
        }

        /// <summary>
        /// Get the PDPortMrpIcCheckDataBlockEntry and PDPortMrpIcCheckDataBlockId values.
        /// This will only accept the arguments with exact names as defined below.
        /// </summary>
        private void GenericMethodGetPortMrpIcCheckParameterBlocks(IMethodData methodData)
        {
            // If MRP-I is not enabled, nothing has to be done
            if (!Siemens.Automation.Features.FeatureSet.Current.IsEnabled("Hwcn-PnFunctions-EnableMrpInterconnection"))
            {
                return;
            }

            if (methodData == null)
            {
                return;
            }

            bool dataRecordWithoutHeader = false;
            // Only the presence of the key matters; its value is ignored, and any key spelled
            // differently leaves the header format on.
            for (int idx = 0; idx < methodData.Arguments.Count; ++idx)
            {
                if (methodData.Arguments.AllKeys[idx] == "isRecordwithoutHeader")
                {
                    dataRecordWithoutHeader = true;
                }
            }

            try
            {
                // The defaults set here stand on every early return: false for the header form,
                // null for the headerless form.
                methodData.ReturnValue = false;
                if (dataRecordWithoutHeader)
                {
                    methodData.ReturnValue = null;
                }

                Siemens.Welrator.HwConfiguration.Basics.Basics.IConfigBase portSubmodule = methodData.ConfigObject;

                Siemens.Welrator.HwConfiguration.Basics.Basics.IConfigBase mainInterface =
                    Siemens.Welrator.HwConfiguration.Basics.Utilities.NavigationUtilities.GetInterfaceOfPort(methodData.ConfigObject);

                // return false if target is not relevant for MRPI
                AttributeAccessCode acc = new AttributeAccessCode();
                // The role check reads the port, but support is read from the interface that owns
                // the port.
                if (!mainInterface.AttributeAccess.GetAnyAttribute<bool>("PnMrpInterconnSupported", acc, false))
                {
                    return;
                }

                // Role 0 means no MRP-I role, so no record is built and the default return value
                // stays.
                if (portSubmodule.AttributeAccess.GetAnyAttribute<uint>("PnMrpInterconnSelectedRole", acc.GetNew(), 0) == 0)
                {
                    return;
                }

                bool hasData;
                byte[] entry = Siemens.Welrator.HwConfiguration.PNFunctions.Common.SdbUtility.GetPDPortMrpIcDataCheck(portSubmodule, out hasData);
                // hasData is stored first so the header form returns it as the result; the
                // headerless form then replaces it with the raw entry.
                methodData.ReturnValue = hasData;

                if (hasData)
                {
                    if (dataRecordWithoutHeader)
                    {
                        methodData.ReturnValue = entry;
                    }
                    else
                    {
                        Siemens.Welrator.HwConfiguration.PNFunctions.Common.ParameterDatasetStruct parameterDataset =
                            new global::Siemens.Welrator.HwConfiguration.PNFunctions.Common.ParameterDatasetStruct(false);
                        // Record number 32854 identifies the check record; the adjust method uses
                        // 32853, and the two must not be swapped.
                        parameterDataset.ParaDSNumber = 32854;
                        parameterDataset.ParaDSIdentifier = 0;
                        parameterDataset.AddParaBlock(entry);
                        methodData.Arguments["PDPortMrpIcCheckDataBlockEntry"] = parameterDataset.ToByteArray;
                    }
                }
            }
            catch (Exception exception)
            {
                // Any failure, including a null interface from navigation, is wrapped so the
                // caller sees the method name.
                throw new PNFunctionsException("GenericMethodGetPortMrpIcCheckParameterBlocks", exception);
            }
        }

        /// <summary>
        /// Get the PDPortMrpIcAdjustDataBlockEntry and PDPortMrpIcAdjustDataBlockId values.
        /// This will only accept the arguments with exact names as defined below.
        /// </summary>
        private void GenericMethodGetPortMrpIcAdjustParameterBlocks(IMethodData methodData)
        {
            // If MRP-I is not enabled, nothing has to be done
            if (!Siemens.Automation.Features.FeatureSet.Current.IsEnabled("Hwcn-PnFunctions-EnableMrpInterconnection"))
            {
                return;
            }

            if (methodData == null)
            {
                return;
            }

            bool dataRecordWithoutHeader = false;
            for (int idx = 0; idx < methodData.Arguments.Count; ++idx)
            {
                // Same argument handling as the check method; both methods must accept the same
                // key.
                if (methodData.Arguments.AllKeys[idx] == "isRecordwithoutHeader")
                {
                    dataRecordWithoutHeader = true;
                }
            }

            try
            {
                methodData.ReturnValue = false;
                if (dataRecordWithoutHeader)
                {
                    methodData.ReturnValue = null;
                }

                Siemens.Welrator.HwConfiguration.Basics.Basics.IConfigBase portSubmodule = methodData.ConfigObject;

                Siemens.Welrator.HwConfiguration.Basics.Basics.IConfigBase mainInterface =
                    Siemens.Welrator.HwConfiguration.Basics.Utilities.NavigationUtilities.GetInterfaceOfPort(methodData.ConfigObject);

                // return false if target is not relevant for MRPI
                AttributeAccessCode acc = new AttributeAccessCode();
                if (!mainInterface.AttributeAccess.GetAnyAttribute<bool>("PnMrpInterconnSupported", acc, false))
                {
                    return;
                }

                if (portSubmodule.AttributeAccess.GetAnyAttribute<uint>("PnMrpInterconnSelectedRole", acc.GetNew(), 0) == 0)
                {
                    return;
                }

                bool hasData;
                byte[] entry = Siemens.Welrator.HwConfiguration.PNFunctions.Common.SdbUtility.GetPDPortMrpIcDataAdjust(portSubmodule, out hasData);
                methodData.ReturnValue = hasData;

                if (hasData)
                {
                    if (dataRecordWithoutHeader)
                    {
                        methodData.ReturnValue = entry;
                    }
                    else
                    {
                        Siemens.Welrator.HwConfiguration.PNFunctions.Common.ParameterDatasetStruct parameterDataset =
                            new global::Siemens.Welrator.HwConfiguration.PNFunctions.Common.ParameterDatasetStruct(false);
                        // Record number 32853 identifies the adjust record, next to 32854 used for
                        // the check record.
                        parameterDataset.ParaDSNumber = 32853;
                        parameterDataset.ParaDSIdentifier = 0;
                        parameterDataset.AddParaBlock(entry);
                        methodData.Arguments["PDPortMrpIcAdjustDataBlockEntry"] = parameterDataset.ToByteArray;
                    }
                }
            }
            catch (Exception exception)
            {
                throw new PNFunctionsException("GenericMethodGetPortMrpIcAdjustParameterBlocks", exception);
            }
        }

        /// <summary>
        /// Returns true if the port submodule is assigned to any MRP-I domain
        /// </summary>
        /// <param name="portSubmodule">Port submodule on which check has to be performed</param>
        /// <returns>True if port submodules is assigned to any MRP-I domain</returns>
        private bool IsPortSubmoduleAssignedToAnyMrpInterconnectionDomain(Siemens.Welrator.HwConfiguration.Basics.Basics.IConfigBase portSubmodule)
        {
            // Only the first domain found by navigation matters here; counting several domains is
            // left to IsPortSubmoduleMultiAssigned.
            return (Siemens.Welrator.HwConfiguration.Basics.Utilities.NavigationUtilities.GetMRPIDomainOfPort(portSubmodule) != null);
        }

        /// <summary>
        /// Returns true if the port submodule supports MRP-I
        /// </summary>
        /// <param name="portSubmodule">Port submodule on which check has to be performed</param>
        /// <returns>True if port submodules supports MRP-I</returns>
        private bool IsMrpInterconnectionSupported(Siemens.Welrator.HwConfiguration.Basics.Basics.IConfigBase portSubmodule)
        {
            // A missing attribute counts as not supported, so such ports get the unsupported error
            // once they are assigned to a domain.
            return portSubmodule.AttributeAccess.GetAnyAttribute<bool>("PnPortMrpInterconnSupported", new AttributeAccessCode(), false);
        }

        private bool IsRingPort(Siemens.Welrator.HwConfiguration.Basics.Basics.IConfigBase portSubmodule)
        {
            // A missing attribute counts as not a ring port.
            return portSubmodule.AttributeAccess.GetAnyAttribute<bool>("PnMrpIsSelectedRingPort", new AttributeAccessCode(), false);
        }

        /// <summary>
        /// Returns true if the port has MRP-I role set as 'Not part of MRP I'
        /// </summary>
        /// <param name="portSubmodule">Port submodule on which check has to be performed</param>
        /// <returns>True if port has MRP-I role set as 'Not part of MRP I'</returns>
        private bool IsMrpInterconnectionRoleSetToNotPartOfAnMrpInterconnection(Siemens.Welrator.HwConfiguration.Basics.Basics.IConfigBase portSubmodule)
        {
            // A missing role attribute reads as 0 and is compared against
            // NotPartOfAnMrpInterconnection as that raw value.
            return (this.GetSelectedMrpInterconnectionRole(portSubmodule) == Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues.PnMrpInterconnectionRole.NotPartOfAnMrpInterconnection);
        }

        /// <summary>
        /// Returns true if the Start Delay value is between 200us and 6000ms.
        /// True only if the preconditions are satisfied, i.e. at least one MRP_I role has been assigned.
        /// The target system does not register this attribute if no MRP_I role has been assigned;
        /// unassigned MRPI ports have attribute set to 0, so there would be a false error for this case
        /// </summary>
        /// <param name="portSubmodule">Port submodule on which check has to be performed</param>
        /// <returns>Returns true if the Start Delay value is valid if set or if not set. Returns false otherwise</returns>
        private bool IsStartDelayValueValid(Siemens.Welrator.HwConfiguration.Basics.Basics.IConfigBase portSubmodule)
        {
            // The attribute is stored in units of 100 us, so the default 2 equals the lower limit
            // of 200 us.
            ushort attrDefaultValue = Convert.ToUInt16(2);  // 2 * 100us = 200us
            // The value is cut to 16 bits before scaling; for example 60000 becomes 6,000,000 us,
            // exactly 6000 ms, which is still valid.
            int startTimerValue_Us = (ushort)portSubmodule.AttributeAccess.GetAnyAttribute<uint>("PnMrpInterconnStartDelay", new AttributeAccessCode(), attrDefaultValue) * 100;

            // valid delay start timer range 200 us - 6000 ms
            if (startTimerValue_Us < 200 || startTimerValue_Us > 6000 * 1000)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        /// <summary>
        /// Returns true if the port submodule has Multi-Assignment for MRP-I
        /// </summary>
        /// <param name="portSubmodule">Port submodule on which check has to be performed</param>
        /// <returns>True if port has Multi-Assignment for MRP-I</returns>
        private bool IsPortSubmoduleMultiAssigned(Siemens.Welrator.HwConfiguration.Basics.Basics.IConfigBase portSubmodule)
        {
            int numberOfAssignedDomains = 0;
            Siemens.Welrator.HwConfiguration.Basics.Basics.IConfigObjectCollection allDomains = portSubmodule.LinkAccess.GetObjectCollection(
                (int)Siemens.Welrator.HwConfiguration.Model.DeviceItemData.Domains);

            if (allDomains != null)
            {
                foreach (IConfigBase domain in allDomains)
                {
                    // A domain without a type reads as 0 and is not counted.
                    byte domainType = domain.AttributeAccess.GetAnyAttribute<byte>("PnDomainType", new AttributeAccessCode(), 0);

                    if (domainType == Convert.ToByte(Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues.PnDomainType.DomainType_MRPI))
                    {
                        numberOfAssignedDomains += 1;
                    }
                }
            }

            // Exactly one MRP-I domain is the allowed case; zero or a null collection also returns
            // false.
            if (numberOfAssignedDomains > 1)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Gets the selected MRP-I role of the port
        /// </summary>
        /// <param name="portSubmodule">The port on which validity has to be checked.</param>
        /// <returns>The selected MRP-I role of the port</returns>
        private Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues.PnMrpInterconnectionRole GetSelectedMrpInterconnectionRole(Siemens.Welrator.HwConfiguration.Basics.Basics.IConfigBase portSubmodule)
        {
            return (Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues.PnMrpInterconnectionRole)portSubmodule.AttributeAccess.GetAnyAttribute<uint>(
                "PnMrpInterconnSelectedRole", new AttributeAccessCode(), 0);
        }
    }
}
