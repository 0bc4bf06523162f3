using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Siemens.Automation.Features;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.SmartConfigAccess;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.AddressTailor;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.MachineTailor;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using PnInterfaceType = Siemens.Welrator.HwConfiguration.Basics.Utilities.PnInterfaceType;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.DTO;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.PNInterface;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common
{
    /// <summary>
    /// A utility class that provides supporting methods for SDB generation, check and adjustment
    /// and to combine the data from variuos managers and buildmap
    /// </summary>
    internal static partial class SdbUtility
    {

        #region Internal methods
        /// <summary>
        /// Gets the port name for the specified port.
        /// </summary>
        /// <param name="port">The port whose name should be returned.</param>
        /// <param name="partnerPort">The port partner of the port whose name should be returned.</param>
        /// <returns>The port name for the specified port.</returns>
        internal static string GetPortName(this IConfigBase port, IConfigBase partnerPort)
        {
            // Without a partner port there is nothing to name the port after, so an unconnected
            // port gets an empty name rather than a partial one.
            if (partnerPort == null)
            {
                return string.Empty;
            }

            IConfigBase partnerInterface = partnerPort.GetInterfaceOfPort();
            IConfigBase partnerPortModule = SdbUtility.GetModuleFromChild(partnerPort);
            IConfigBase partnerInterfaceModule = SdbUtility.GetModuleFromChild(partnerInterface);

            // The name has the form "port-NNN[-PPPPP][.station]"; for example partner port 2 on a
            // module at position 5 of a station named "io1" gives "port-002-00005.io1".
            StringBuilder portName = new StringBuilder();
            portName.Append("port-");
            // A missing port number falls back to 1, so an unreadable partner port is named
            // "port-001".
            int partnerPortNumber = partnerPort.AttributeAccess.GetAnyAttribute<int>("PnPortNumber", new AttributeAccessCode(), 1);
            portName.Append(partnerPortNumber.ToString("000"));

            // The module position is added only when the partner port sits on a different module
            // than its interface, because ports on the interface module are already told apart by
            // number alone.
            if (partnerPortModule != partnerInterfaceModule)
            {
                int partnerModulePosition = partnerPortModule.AttributeAccess.GetAnyAttribute<int>("PositionNumber", new AttributeAccessCode(), 0);
                portName.Append("-");
                portName.Append(partnerModulePosition.ToString("00000"));
            }
            IConfigObjectCollection heads = partnerPort.LinkAccess.GetLinkedObjects((int)DeviceItemData.Heads);
            // For a modular head the head position takes the place of the module position; the two
            // suffixes never both appear, since this branch needs the port and interface module to
            // be the same.
            if (SdbUtility.IsModularCalratia(heads) && partnerPortModule == partnerInterfaceModule)
            {
                // This assumes the head collection holds at least one element whenever
                // IsModularCalratia returns true.
                int headPosition = ((IConfigObject)heads[0]).AttributeAccess.GetAnyAttribute<int>("PositionNumber", new AttributeAccessCode(), 0);
                portName.Append("-");
                portName.Append(headPosition.ToString("00000"));
            }

            string portNameOfStationAtOpposite;
            // The station suffix is added only when a station name comes back, so a partner
            // station without a name gives a name with no dot.
            GetPnNameOfStationWithAddressTailorCheck(port, partnerInterface, out portNameOfStationAtOpposite);
            if (!string.IsNullOrEmpty(portNameOfStationAtOpposite))
            {
                portName.Append(".");
                portName.Append(portNameOfStationAtOpposite);
            }
            return portName.ToString();
        }

        /// <summary>
        /// Checks for requirement for a adjust datarecord of type DumPdPortDataAdjust
        /// </summary>
        /// <param name="portModule">The port module</param>
        /// <returns>true if requirement found for a adjust datarecord of type DumPdPortDataAdjust,else returns false</returns>
        internal static bool IsPDPortDataAdjustToGenerate(IConfigObject portModule)
        {
            // A SkipPDPortDataAdjust setting on the interface overrides every other reason below,
            // so no adjust record is made for this port at all.
            if (SkipPDEVBlock(portModule.GetInterfaceOfPort(), "SkipPDPortDataAdjust"))
            {
                return false;
            }
            AttributeAccessCode attributeCode = new AttributeAccessCode();

            // Each optional read gets a fresh access code, so a failure from an earlier read
            // cannot decide a later one.
            bool portDeactivated = portModule.AttributeAccess.GetAnyAttribute<bool>("PnPortDeactivated", attributeCode.GetNew(), false);
            bool mauTypeSubBlockRequiredForAdjust = IsAdjustMauTypeSubBlockToGenerate(portModule.ConfigObject);
            // A sync domain boundary value counts only if the port also meets the IRT domain
            // boundary conditions, so setting the attribute on a port that cannot carry the
            // sub-block does not make a record.
            bool isPnIrtPortSyncDomainBoundarySet = (portModule.AttributeAccess.GetAnyAttribute<uint>("PnIrtPortSyncDomainBoundary", new AttributeAccessCode(), 0) > 0) && IsAdjustDomainBoundaryToGenerate(portModule);
            bool pnDCPBoundary = portModule.AttributeAccess.GetAnyAttribute<uint>("PnDCPBoundary", new AttributeAccessCode(), 0) != 0;
            bool pnPTPBoundary = portModule.AttributeAccess.GetAnyAttribute<uint>("PnPTPBoundary", new AttributeAccessCode(), 0) != 0;
            // This starts as true and is ANDed with a single attribute, so its value is just that
            // attribute; when the attribute is missing it is false.
            bool tlSmAlternativePreamble5TRsi = true;
            tlSmAlternativePreamble5TRsi &= portModule.AttributeAccess.GetAnyAttribute<bool>("PnIrtGenerateAdjustPreambleLengthV14", attributeCode.GetNew(), false);

            // Any one reason is enough to make the adjust record, for example a deactivated port
            // alone with no other settings.
            if (portDeactivated || mauTypeSubBlockRequiredForAdjust || isPnIrtPortSyncDomainBoundarySet || pnPTPBoundary || pnDCPBoundary || tlSmAlternativePreamble5TRsi)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Checks for requirement for a check datarecord of type DumPdPortDataCheck
        /// </summary>
        /// <param name="portModule">The port module</param>
        /// <param name="interfaceType">The interface type</param>
        /// <param name="pdPortData">The pd port object</param>
        /// <returns>true if requirement found for a check datarecord of type DumPdPortDataCheck,else returns false</returns>
        internal static bool IsPDPortDataCheckToGenerate(IConfigObject portModule, PnInterfaceType interfaceType, PDPortData pdPortData)
        {
            // The skip setting, a deactivated port and a docking port all leave the record out
            // before any sub-block flag is set on pdPortData.
            if (SkipPDEVBlock(portModule.GetInterfaceOfPort(), "SkipPDPortDataCheck"))
            {
                return false;
            }

            if (PortUtility.IsPortDeactivated(portModule.ConfigObject))
            {
                return false;
            }

            //#3682071
            if (ToolChangerUtility.IsDockingPortCore(portModule.ConfigObject.CoreObject))
            {
                return false;
            }

            // A port connected to a docking port is left out only on Ex interfaces; other
            // interface types still get the check record.
            if (ToolChangerUtility.IsConnectedToDockingPort(portModule) && interfaceType == PnInterfaceType.Ex)
            {
                return false;
            }

            // The sub-block flags add up in pdPortData.SubBlockToGenerate, and the final return
            // uses them when LinkStateCheck does not decide on its own.
            if (IsCheckPeersSubBlockToGenerate(portModule))
            {
                pdPortData.SubBlockToGenerate |= PDSubBlocks.CheckPeersSubBlock;
            }

            if (IsCheckLineDelaySubBlockToGenerate(portModule))
            {
                pdPortData.SubBlockToGenerate |= PDSubBlocks.CheckLineDelaySubBlock;
            }

            bool linkStateDiagnosis = portModule.AttributeAccess.GetAnyAttribute<bool>("PnLinkStateDiagnosis", new AttributeAccessCode(), false);
            IConfigBase interfaceSubmodule = portModule.GetInterfaceOfPort();
            List<PnIoFrameClass> suppFrameClasses = interfaceSubmodule.GetCompositeValue<PnIoFrameClass>("PnIoSuppFrameClass");
            uint selectedMAUType;
            bool isPdev1_1 = IsPdev1_1(interfaceSubmodule);
            // On PDEV 1.1 the selected MAU type is replaced by 16 whenever the MAU check sub-block
            // is made, so a value read from the port is ignored there.
            if (IsCheckMAUTypeSubBlockToBeGenerated(portModule, isPdev1_1, out selectedMAUType))
            {
                // We set it to tlSmMauTypeIEEEFXFull for PDEV1.1 as it is forced by PDEV1.1
                pdPortData.MAUType = (isPdev1_1 == true) ? 16 : Convert.ToInt32(selectedMAUType);
                pdPortData.SubBlockToGenerate |= PDSubBlocks.CheckMAUTypeSubBlock;
            }
            AttributeAccessCode attributeCode = new AttributeAccessCode();
            // Only whether the capability attribute exists matters here, not its value, so the
            // result is thrown away and the access code is kept.
            portModule.AttributeAccess.GetAnyAttribute<uint>("PnLinkStateDiagnosisCapability", attributeCode, 0);
            bool isLinkStateDiagCapabilityKnown = attributeCode.IsOkay;
            if (isLinkStateDiagCapabilityKnown && linkStateDiagnosis)
            {
                pdPortData.SubBlockToGenerate |= PDSubBlocks.CheckLinkStateSubBlock;
            }

            // The input data holds the frame classes, IO connectors and topology discovery state
            // that are read again below, so they are worked out once for the sync difference check
            // and the later checks.
            CheckSyncDifferenceInputData inputData = new CheckSyncDifferenceInputData(
                interfaceSubmodule,
                portModule,
                suppFrameClasses,
                linkStateDiagnosis);

            CheckSyncDifference(pdPortData, inputData);

            AttributeAccessCode portDeactivationPreconditionAttribAccessCode = new AttributeAccessCode();
            bool isPortDeactivationSupported = PortUtility.GetPortDeactivationCapability(portModule);
            // If the port states PnCheckMAUTypeDifferenceSupported, that value decides; only when
            // the attribute is missing does port deactivation capability take its place.
            bool isMauTypeDiffCheckSupported = portModule.AttributeAccess.GetAnyAttribute<bool>("PnCheckMAUTypeDifferenceSupported", portDeactivationPreconditionAttribAccessCode, true);
            // The MAU type difference sub-block needs link state diagnosis and is left out at the
            // end of topology discovery.
            if (linkStateDiagnosis && !inputData.EndOfTopologyDiscovery)
            {
                if (portDeactivationPreconditionAttribAccessCode.IsOkay ? isMauTypeDiffCheckSupported : isPortDeactivationSupported)
                {
                    pdPortData.SubBlockToGenerate |= PDSubBlocks.CheckMAUTypeDiffSubBlock;
                }
            }

            // Only the first IO connector is passed on; with no connectors, null is passed and the
            // sync role test inside is skipped.
            if (LinkStateCheck(
                portModule,
                0 < inputData.IoConnectors.Count ? inputData.IoConnectors[0] : null,
                linkStateDiagnosis,
                isPortDeactivationSupported,
                inputData.IsFrameClass2Supported))
            {
                return true;
            }

            // With no sub-block flagged and no link state reason, no check record is made.
            return 0 < (int)pdPortData.SubBlockToGenerate;
        }

        private static void CheckSyncDifference(PDPortData pdPortData, CheckSyncDifferenceInputData inputData)
        {
            // The feature flag chooses between two versions of the sync difference rules; the new
            // branch takes signal delay monitoring into account.
            if (FeatureSet.Current.IsEnabled("Hwcn-PnFunctions-Irt-Port-SignalDelayMonitoringActivated"))
            {
                // With no supported frame classes nothing is flagged in either branch.
                if (inputData.SuppFrameClasses.Count == 0)
                {
                    return;
                }

                // A Class2 interface without RT sync only gets the sub-block as an IRT top device
                // with an active sync role.
                if (inputData.IsFrameClass2Supported && !inputData.IsRtSyncSupported)
                {
                    SetUpPdPortDataWithoutRtSync(
                        pdPortData,
                        inputData.InterfaceSubmodule,
                        inputData.IoConnectors);
                    return;
                }

                SetUpPdPortDataWithRtSync(pdPortData, inputData);
            }
            else
            {
                List<PnIoFrameClass> suppFrameClasses = inputData.SuppFrameClasses;
                IConfigObject portModule = inputData.PortModule;
                IConfigBase interfaceSubmodule = inputData.InterfaceSubmodule;

                bool linkStateDiagnosis = inputData.LinkStateDiagnosis;
                bool isFrameClass2Supported = suppFrameClasses.Contains(PnIoFrameClass.Class2);
                // A PTP boundary on the port counts here as sync master Ex and stops the cable
                // delay check.
                bool isSyncMasterEx = Utility.LoadCheckBoxValue(portModule.ConfigObject, "PnPTPBoundary");
                var ioConnectors = interfaceSubmodule.GetIOConnectors();

                if (0 == suppFrameClasses.Count)
                {
                    return;
                }

                bool irtSupSyncProtocols = interfaceSubmodule.GetCompositeValue<PnIrtSupportedSyncProtocols>("PnIrtSupportedSyncProtocols").Contains(PnIrtSupportedSyncProtocols.RT);
                if (isFrameClass2Supported && !irtSupSyncProtocols)
                {
                    using (var asInterfaceSubmodule = TypedModelObjectUtility.GetTypedModelObject<ITypedModelObjectPNInterface>(interfaceSubmodule.CoreObject,
                        interfaceSubmodule.HwcnBasicsFacade))
                    {
                        if (asInterfaceSubmodule.IsIrtTopDevice() && IsSyncronized(ioConnectors))
                        {
                            pdPortData.SubBlockToGenerate |= PDSubBlocks.CheckSyncDiffSubBlock;
                        }
                    }
                }
                else
                {
                    int cableDelay = 0;
                    if ((!isSyncMasterEx) && (linkStateDiagnosis))
                    {
                        if (isFrameClass2Supported)
                        {
                            AttributeAccessCode attributeAccessCode = new AttributeAccessCode();
                            // Any entry in the sync role support list makes the sub-block, even if
                            // cableDelay and syncMaster both stay 0 later on.
                            ICompositeAttribute syncRole = ((IConfigObject)interfaceSubmodule).AttributeAccess.GetAnyAttribute<ICompositeAttribute>("Xdd:PnIrtSyncRoleSupp/Enumerated", attributeAccessCode, null);
                            if (null != syncRole && syncRole.Count > 0)
                                pdPortData.SubBlockToGenerate |= PDSubBlocks.CheckSyncDiffSubBlock;
                        }
                        // Cable delay is 1 only when link state diagnosis is on, the port is not a
                        // PTP boundary and the interface supports RT sync.
                        cableDelay = irtSupSyncProtocols ? 1 : 0;
                    }

                    // A connector with an active sync role makes the port a sync master only if it
                    // is not a sync domain boundary.
                    int syncMaster = ((IsSyncronized(ioConnectors)) && (!Utility.LoadCheckBoxValue(portModule.ConfigObject, "PnIrtPortSyncDomainBoundary"))) ? 1 : 0;

                    // CableDelay and SyncMaster are written only when the sub-block is made, so
                    // otherwise earlier values in pdPortData stay unchanged.
                    if (cableDelay == 1 || syncMaster == 1)
                    {
                        pdPortData.CableDelay = cableDelay;
                        pdPortData.SyncMaster = syncMaster;
                        pdPortData.SubBlockToGenerate |= PDSubBlocks.CheckSyncDiffSubBlock;
                    }
                }
            }
        }

        private static void SetUpPdPortDataWithoutRtSync(
            PDPortData pdPortData,
            IConfigBase interfaceSubmodule,
            List<IConfigObject> ioConnectors)
        {
            using (var asInterfaceSubmodule = TypedModelObjectUtility.GetTypedModelObject<ITypedModelObjectPNInterface>(interfaceSubmodule.CoreObject,
                interfaceSubmodule.HwcnBasicsFacade))
            {
                if (asInterfaceSubmodule.IsIrtTopDevice() && IsSyncronized(ioConnectors))
                {
                    pdPortData.SubBlockToGenerate |= PDSubBlocks.CheckSyncDiffSubBlock;
                }
            }
        }

        private static void SetUpPdPortDataWithRtSync(
            PDPortData pdPortData,
            CheckSyncDifferenceInputData inputData)
        {
            int cableDelay = 0;
            bool hasWrongSyncRole = false;
            // The sync role check here depends on monitoring support, unlike the older branch
            // which depends on link state diagnosis.
            if (inputData.IsMonitoringSupported && inputData.IsFrameClass2Supported)
            {
                var syncRole = ((IConfigObject)inputData.InterfaceSubmodule).AttributeAccess.GetAnyAttribute<ICompositeAttribute>(
                    "Xdd:PnIrtSyncRoleSupp/Enumerated",
                    new AttributeAccessCode(),
                    null);
                hasWrongSyncRole = (null != syncRole && syncRole.Count > 0);
            }

            if (inputData.IsMonitoringSupported && inputData.IsRtSyncSupported)
            {
                // When the port does not say, signal delay monitoring counts as activated, so
                // cableDelay becomes 1 by default on ports that support monitoring and RT sync.
                cableDelay = ((IConfigObject)inputData.PortModule.ConfigObject).AttributeAccess.GetAnyAttribute<bool>(
                    "PnIrtSignalDelayMonitoringActivated",
                    new AttributeAccessCode(),
                    true) ?
                    1 : 0;
            }

            int syncMaster =
                IsSyncronized(inputData.IoConnectors) &&
                !Utility.LoadCheckBoxValue(inputData.PortModule.ConfigObject, "PnIrtPortSyncDomainBoundary") ? 1 : 0;

            // A non-empty sync role list makes the sub-block even with cableDelay and syncMaster
            // both 0, and those zeros are then written to pdPortData.
            if ((cableDelay == 1 || syncMaster == 1) || hasWrongSyncRole)
            {
                pdPortData.CableDelay = cableDelay;
                pdPortData.SyncMaster = syncMaster;
                pdPortData.SubBlockToGenerate |= PDSubBlocks.CheckSyncDiffSubBlock;
            }
        }

        private static bool LinkStateCheck(
            IConfigObject portModule,
            IConfigObject ioConnector,
            bool linkStateDiagnosis,
            bool isPortDeactivationSupported,
            bool isFrameClass2Supported)
        {
            // Without link state diagnosis there is never a link state reason, whatever the other
            // inputs are.
            if (false == linkStateDiagnosis)
            {
                return false;
            }
            if (isPortDeactivationSupported)
            {
                return true;
            }
            if (ioConnector != null && isFrameClass2Supported)
            {
                var attributeAccessCode = new AttributeAccessCode();
                // Only the presence of PnIrtSyncRole on the connector counts; the byte read is
                // ignored.
                ioConnector.AttributeAccess.GetAnyAttribute<Byte>("PnIrtSyncRole", attributeAccessCode, default(Byte));
                if (attributeAccessCode.IsOkay)
                {
                    return true;
                }
            }
            // The last fallback is a non-zero link state diagnosis capability value on the port.
            UInt32 linkStateDiagnosisCapability = portModule.AttributeAccess.GetAnyAttribute<UInt32>("PnLinkStateDiagnosisCapability", new AttributeAccessCode(), 0u);
            return linkStateDiagnosisCapability != 0;

        }

        /// <summary>
        /// Returns true as soon as one connector's adjusted sync role is not Off; an empty list
        /// gives false.
        /// </summary>
        private static bool IsSyncronized(List<IConfigObject> ioConnectors)
        {
            foreach (IConfigObject ioConnector in ioConnectors)
            {
                if ((PnSyncRole)PnAttributeUtility.GetAdjustedSyncRole(ioConnector) != PnSyncRole.Off)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// When PN-Diag is enabled, PDEV object will be created for all interface submodules except for DT, DP and HT.
        /// So when PN-Diag is enabled, we have to exclude PDEV blocks for HT modules.
        /// For HT subslaves, there will not be any I/O connectors.
        /// </summary>
        /// <param name="interfaceSubmodule">interfaceSubmodule</param>
        internal static bool PDEVCheckForPDPortData(IConfigBase interfaceSubmodule)
        {
            //Start of Fix for #165391
            if (Utility.IsProfinetDeviceInterfaceSubmodule(interfaceSubmodule) && interfaceSubmodule != null)
            {
                // For a device interface that is not a PDEV, no port data is made, even when
                // diagnostics are enabled.
                if(!Utility.IsPdevInterface((IConfigObject)interfaceSubmodule))
                {
                    return false;
                }
                IConfigBase controller = NavigationUtilities.GetControllerOfDevice((IConfigObject)interfaceSubmodule);
                // A device with no controller found is treated as PDEV capable; otherwise the
                // controller must report a non-zero PDEV model.
                return null == controller || ((IConfigObject)controller).AttributeAccess.GetAnyAttribute<UInt32>("PnPdevSupportedModel", new AttributeAccessCode(), 0) != 0;
            }

            // Other interfaces decide by their own PDEV model attribute, and a missing attribute
            // reads as 0, which means no.
            return ((IConfigObject)interfaceSubmodule).AttributeAccess.GetAnyAttribute<UInt32>("PnPdevSupportedModel", new AttributeAccessCode(), 0) != 0;
            //End of Fix for #165391
        }

        /// <summary>
        /// combines the data available from various managers for PDEV
        /// </summary>
        /// <param name="pnInterface">The interface submodule</param>
        /// <returns>Returns True if PDEV1.1 else False</returns>
        internal static bool IsPdev1_1(IConfigBase pnInterface)
        {
            // Only interfaces whose container is a CPU can be PDEV 1.1; every other interface
            // gives false.
            ICoreObject controller = NavigationUtilities.GetContainer(pnInterface.ConfigObject.CoreObject);
            if (controller != null && DeviceItemType.IsCpu(controller))
            {
                AttributeAccessCode attributeCode = new AttributeAccessCode();
                uint pdevVersion = pnInterface.AttributeAccess.GetAnyAttribute<uint>("PnPdevSupportedModel", attributeCode, 0u);
                // A PDEV model value of 3 or below means PDEV 1.1, but only when the attribute is
                // actually present, since the default 0 would pass the range test.
                return attributeCode.IsOkay && pdevVersion <= 3u;
            }
            return false;
        }

        /// <summary>
        /// combines the data available from various managers for a Fiber Optic port
        /// </summary>
        /// <param name="portModule">The port module</param>
        /// <returns>Returns True if a port is activated else False</returns>
        internal static bool IsFOPortActivated(IConfigBase portModule)
        {
            AttributeAccessCode attributeAccessCode = new AttributeAccessCode();
            // Whether the fibre optic attribute exists decides if this is an FO port; its value is
            // not used.
            portModule.AttributeAccess.GetAnyAttribute<ICompositeAttribute>("Xdd:PnFiberOptic/Enumerated", attributeAccessCode, null);
            if (attributeAccessCode.IsOkay)
            {
                AttributeAccessCode portDeactivatedAttribAccessCode = new AttributeAccessCode();
                bool portDeactivated = portModule.AttributeAccess.GetAnyAttribute<bool>("PnPortDeactivated", portDeactivatedAttribAccessCode, false);
                // An FO port that does not expose a deactivation attribute is treated as
                // activated.
                if (!portDeactivatedAttribAccessCode.IsOkay)
                {
                    return true;
                }
                else if (false == portDeactivated)
                {
                    return true;
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// combines the check conditions to a adjust datarecord of type DumPortDataCheckFO
        /// </summary>
        /// <param name="portModule">The port module</param>
        /// <returns>true if requirement found for a adjust datarecord of type DumPortDataCheckFO else returns false</returns>
        internal static bool IsPDPortFODataCheckToGenerate(IConfigBase portModule)
        {
            if (SkipPDEVBlock(portModule.GetInterfaceOfPort(), "SkipPDPortFODataCheck"))
            {
                return false;
            }
            // SR Pn.057.102   Check if supports 
            AttributeAccessCode attributeCode = new AttributeAccessCode();
            // Both power budget control support and link state diagnosis are needed; missing
            // attributes read as false.
            bool isPowerBudgetControlSupported = portModule.AttributeAccess.GetAnyAttribute<bool>(
                "PnPowerBudgetControlSupported", attributeCode, false);
            // The access code is reset so that a failed first read does not mark the second read
            // as failed.
            attributeCode.Reset();
            bool IsLinkStateDiagnosis = portModule.AttributeAccess.GetAnyAttribute<bool>(
                "PnLinkStateDiagnosis", attributeCode, false);
            if (isPowerBudgetControlSupported && IsLinkStateDiagnosis)
            {
                return true;
            }
            return false;
        }

        // <summary>
        /// combines the check conditions to a adjust datarecord of type PDPortDataCheckSFP
        /// </summary>
        /// <param name="portModule">The port module</param>
        /// <returns>true if requirement found for a adjust datarecord of type PDPortDataCheckSFP else returns false</returns>
        internal static bool IsPDPortSFPDataCheckToGenerate(IConfigBase portModule)
        {
            // A null port gives false here, while IsAdjustMauTypeSubBlockToGenerate throws for
            // null.
            if (portModule == null)
            {
                return false;
            }
            if (SkipPDEVBlock(portModule.GetInterfaceOfPort(), "SkipPDPortSFPDataCheck"))
            {
                return false;
            }
            // Check port is not deactivated and support SFP diagnosis
            if (PortUtility.IsPortDeactivated(portModule.ConfigObject) || !PortUtility.IsSfpDiagnosisSupported(portModule.ConfigObject))
            {
                return false;
            }
            // Check port SFP.CbxDiag is active
            return PortUtility.IsPortSfpDiagCheckBoxActive(portModule.ConfigObject);
        }

        /// <summary>
        /// Whether we need to generate the DumPDPortDataAdjust sub block for IRT Domain Boundary
        /// </summary>
        /// <param name="portModule">The port module</param>
        internal static bool IsAdjustDomainBoundaryToGenerate(IConfigObject portModule)
        {
            // Combines conditions for setting toplogy boundary at port level
            AttributeAccessCode attributeAccessCode = new AttributeAccessCode();
            IConfigBase interfaceSubmodule = portModule.GetInterfaceOfPort();
            // The domain boundary sub-block needs more than one port on the interface; a
            // single-port interface never gets it.
            int portSubmodulesCount = (NavigationUtilities.GetPortModules(interfaceSubmodule)).Count;
            bool portDeactivated = portModule.AttributeAccess.GetAnyAttribute<bool>("PnPortDeactivated", attributeAccessCode.GetNew(), false);
            bool isFrameClass2Supported = false;
            bool isSyncSupported = false;
            AttributeAccessCode interfaceAttributeAccessCode = new AttributeAccessCode();
            ((IConfigObject)interfaceSubmodule).AttributeAccess.GetAnyAttribute<Byte>("PnIrtSyncRoleSupp", interfaceAttributeAccessCode, default(Byte));
            isSyncSupported = interfaceAttributeAccessCode.IsOkay;
            interfaceAttributeAccessCode.Reset();
            ICompositeAttribute suppFrameClass = ((IConfigObject)interfaceSubmodule).AttributeAccess.GetAnyAttribute<ICompositeAttribute>("Xdd:PnIoSuppFrameClass/Enumerated", interfaceAttributeAccessCode, null);
            if (interfaceAttributeAccessCode.IsOkay)
            {
                foreach (ICompositeAttribute frameClassAttribute in suppFrameClass.Children)
                {
                    // Enum.Parse throws on a frame class text that does not name a PnIoFrameClass
                    // value, and it ignores case.
                    if ((PnIoFrameClass)Enum.Parse(typeof(PnIoFrameClass), frameClassAttribute.Value, true) == PnIoFrameClass.Class2)
                    {
                        isFrameClass2Supported = true;
                    }
                }
            }
            bool irtSupSyncProtocols = GetSuppSyncProtocols(interfaceSubmodule).Contains(PnIrtSupportedSyncProtocols.RT);
            // All conditions must hold: several ports, port active, sync support, Class2 and RT
            // sync protocol.
            return ( portSubmodulesCount > 1 && !portDeactivated) && isSyncSupported && isFrameClass2Supported && irtSupSyncProtocols;
        }

        /// <summary>
        /// Whether we need to generate the DumPDPortDataAdjust sub block for MAU Type
        /// </summary>
        /// <param name="portSubmodule"> The port Submodule</param>
        /// <returns>True if Adjust Mau type to be generated</returns>
        internal static bool IsAdjustMauTypeSubBlockToGenerate(IConfigObject portSubmodule)
        {
            if (portSubmodule == null)
            {
                throw new ArgumentNullException("portSubmodule");
            }
            AttributeAccessCode attributeAccessCode = new AttributeAccessCode();
            uint selectedMauType = portSubmodule.AttributeAccess.GetAnyAttribute<uint>("PnEthernetMediumDuplex", attributeAccessCode, 0);
            // A duplex value of 8 is treated as an unknown MAU type, the same as a missing
            // attribute.
            bool isSelectedMauTypeKnown = attributeAccessCode.IsOkay && (8u != selectedMauType);
            // The name is inverted: this is true when autonegotiation is off, and a missing
            // attribute means autonegotiation on, so it gives false.
            bool portAutoNegotiation = !portSubmodule.AttributeAccess.GetAnyAttribute<bool>("PnPortAutoNegotiation", attributeAccessCode.GetNew(), true);
            bool portDeactivated = portSubmodule.AttributeAccess.GetAnyAttribute<bool>("PnPortDeactivated", attributeAccessCode.GetNew(), false);
            // The selected type must not be on the device's list of MAU types to skip.
            bool isSelectedMauTypeList = IsSelectedMauTypeSupportsAdjustMauType(portSubmodule, selectedMauType);
            return isSelectedMauTypeKnown && portAutoNegotiation && !portDeactivated && isSelectedMauTypeList;
        }

        /// <summary>
        /// combines the check conditions to generate a datarecord of type DumPortDataCheckMauType
        /// </summary>
        /// <param name="portSubmodule"> The port Submodule</param>
        /// <param name="isPdev1_1">Whether the device model is PDEV 1.1.</param>
        /// <param name="portEthernetMediumDuplex">The ethernet duplex mode of the port</param>
        /// <returns>true if conditions to generate DumPortMauTypeCheck are satisfied else false</returns>
        internal static bool IsCheckMAUTypeSubBlockToBeGenerated(IConfigObject portSubmodule, bool isPdev1_1, out uint portEthernetMediumDuplex)
        {
            AttributeAccessCode attributeAccessCode = new AttributeAccessCode();
            AttributeAccessCode portDuplexAccessCode = new AttributeAccessCode();
            bool isMauTypeRecordSupported = portSubmodule.AttributeAccess.GetAnyAttribute<bool>("PnCheckMAUTypeRecordSupported", attributeAccessCode, false);
            bool isPortDeactivationSupported = PortUtility.GetPortDeactivationCapability(portSubmodule);
            bool linkStateDiagnosis = portSubmodule.AttributeAccess.GetAnyAttribute<bool>("PnLinkStateDiagnosis", new AttributeAccessCode(), false);
            bool isPortDuplexKnown = false;
            // The out value is set on every path, even when false is returned, and is 0 when the
            // attribute is missing.
            portEthernetMediumDuplex = portSubmodule.AttributeAccess.GetAnyAttribute<uint>("PnEthernetMediumDuplex", portDuplexAccessCode, 0);
            if (portDuplexAccessCode.IsOkay && (portEthernetMediumDuplex != 8u))
            {
                isPortDuplexKnown = true; // IO controller knows port duplex
            }
            // When the device states MAU type record support, that value decides; the inner test
            // on a failed access code can never be true inside this branch.
            if (attributeAccessCode.IsOkay)
            {
                if (isPortDuplexKnown && linkStateDiagnosis)
                {
                    if (isMauTypeRecordSupported || (!attributeAccessCode.IsOkay && isPortDeactivationSupported))
                    {
                        return true;
                    }
                }
            }
            else if ((isPortDuplexKnown && linkStateDiagnosis) || (isPdev1_1 && IsCheckPeersSubBlockToGenerate(portSubmodule)))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Checks whether the Adjust mau type subblock will be generated for a particular selected mau tpye
        /// In not will be down in cases when Mau type not supported
        /// </summary>
        /// <param name="portSubmodule">port</param>
        /// <param name="selectedMauType">The selected mau type</param>
        private static bool IsSelectedMauTypeSupportsAdjustMauType(IConfigObject portSubmodule, uint selectedMauType)
        {
            AttributeAccessCode attributeAccessCode = new AttributeAccessCode();
            ICompositeAttribute allowedmaumodes = ((IConfigObject)portSubmodule.ConfigObject).AttributeAccess.GetAnyAttribute<ICompositeAttribute>("Xdd:PnDontGenerateAdjustMAUTypeBlock/Enumerated", attributeAccessCode, null);
            if (attributeAccessCode.IsOkay)
            {
                // A list entry that cannot be read as an integer is skipped rather than counted as
                // a match.
                foreach (ICompositeAttribute child in allowedmaumodes.Children)
                {
                    int childValueIn32;
                    bool isParsedTochildValueIn32 = child.GetValueAsInt32(out childValueIn32);
                    if (isParsedTochildValueIn32 && (childValueIn32 == selectedMauType))
                    {
                        return false;  //this mau type is not supported
                    }
                }
            }
            return true; //either this device  is not capable of telling not supported mau types or the selected type is supported
        }
        /// <summary>
        /// Checks for whether peers subblock will be generated.
        /// </summary>
        /// <param name="portModule">port</param>
        /// <returns>Whether peers subblock will be generated or not.</returns>
        internal static bool IsCheckPeersSubBlockToGenerate(IConfigObject portModule)
        {
            IConfigObjectCollection portToPorts = portModule.LinkAccess.GetObjectCollection((int)DeviceItemData.PortToPorts);
            bool programmablePeerEnabled = MachineTailorUtility.IsProgrammablePeerEnabled(portModule);
            // An unconnected or multiply connected port, or one whose partner is deactivated, gets
            // the peers sub-block only when programmable peers are enabled.
            if (portToPorts == null || portToPorts.Count != 1 || PortUtility.IsPortDeactivated(portToPorts[0]))
            {
                // Peer subblock is generated only if the port is connected and it is not deactivated.
                return programmablePeerEnabled;
            }
            IConfigObject port1InterfaceSubmodule = portModule.GetInterfaceOfPort();
            // Peer subblock will be generated only if the port communicates with PDEVs.
            if (!Utility.IsPdevInterface(port1InterfaceSubmodule))
            {
                return false;
            }
            IConfigObject port2InterfaceSubmodule = portToPorts[0].GetInterfaceOfPort();
            // The partner's node is taken from the partner interface, which can be null; the
            // attribute read is guarded, and the null partner interface is caught by the final
            // test.
            IConfigBase port2MultipointInterface = NavigationUtilities.GetNode(port2InterfaceSubmodule, 3);
            // PDEVs should support topology discovery: Property PN_NoS_via_Other_Path is wrongly named: (undocumented) It is wrongly named because, now it is used to represent whether the PDEV supports topology discovery.
            // Added last to the condition, because the retrieval of property may fail in certain cases (e.g. no PN application system connector present)
            bool pnNosViaOtherPath = false;
            if (port2MultipointInterface != null)
            {
                pnNosViaOtherPath = ((IConfigObject)port2MultipointInterface).AttributeAccess.GetAnyAttribute<bool>("PnPnNoSViaOtherPath", new AttributeAccessCode(), false);
            }

            bool addressTailorEnabled = AddressTailorUtility.IsAddressTailoringEnabledAnyStartObject(port1InterfaceSubmodule);
            // A partner that reports topology discovery support blocks the sub-block unless
            // address tailoring or programmable peers are enabled.
            return port2InterfaceSubmodule != null && Utility.IsPdevInterface(port2InterfaceSubmodule) && (!pnNosViaOtherPath || addressTailorEnabled || programmablePeerEnabled);
        }
        #endregion
    }
}
