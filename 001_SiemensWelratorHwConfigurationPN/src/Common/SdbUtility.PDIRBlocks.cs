using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.Constants.Pn;
using Siemens.Automation.Features;
using Siemens.Welrator.HwConfiguration.PNFunctions.PcfF;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common
{
    /// <summary>
    /// A static utility class used for the Sdblock definition and generation.
    /// </summary>
    internal static partial class SdbUtility
    {
        // ID_AB_DS802D
        private const uint LineDelayMeasured = 1;

        internal static bool IsCheckLineDelaySubBlockToGenerate(IConfigObject portModule)
        {
            int linkType = (int)DeviceItemData.PortToPorts;
            var linkedObjects = portModule.ConfigObject.LinkAccess.GetLinkedObjects(linkType);
            // Only a port linked to exactly one partner port, whose partner is active and supports
            // the line length between the two ports, can need the line delay check.
            if ((linkedObjects != null)
                && (linkedObjects.Count == 1))
            {
                // DS805A.087
                if (!PortUtility.IsPortDeactivated(linkedObjects[0]))
                {
                    // DS805A.087: Check if line length above threshold is supported between ports if yes, then go ahead.
                    if (PortUtility.LineLengthSupportedBetweenPorts(portModule.ConfigObject, linkedObjects[0]))
                    {
                        // Check for the specified line delay.
                        if (portModule.ConfigObject.AttributeAccess.GetAnyAttribute<uint>(Pn.ATT.PnIrtSignalDelayTime) != 0)
                        {
                            return true;
                        }
                        AttributeAccessCode attrAccessCode = new AttributeAccessCode();
                        // Check for measured line delay using the LineDelayMethod.
                        uint lineDelayMethod = portModule.AttributeAccess.GetAnyAttribute<uint>(Pn.ATT.PnIrtLineDelaySelection, attrAccessCode);
                        // The measured method counts only when the attribute could be read;
                        // without it, and with no fixed delay, no check is generated.
                        if (attrAccessCode.IsOkay && lineDelayMethod == LineDelayMeasured)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        private static string GetPeerPortID(IConfigBase connectedPortModule)
        {
            // A missing peer gives an empty ID, not null.
            if (connectedPortModule == null)
            {
                return string.Empty;
            }

            var peerPortId = new StringBuilder("port-");

            int ioSystemInterface = 0;

            // A missing port number defaults to 1, and the value is cut to a byte before
            // formatting: port 2 gives "port-002".
            var portNumber = (byte)connectedPortModule.AttributeAccess.GetAnyAttribute<int>(Pn.ATT.PnPortNumber, new AttributeAccessCode(), 1);
            peerPortId.Append(portNumber.ToString("000"));

            // In case if module is removable, we need to append IO-System as well
            var interfaces = connectedPortModule.LinkAccess.GetLinkedObjects((int)DeviceItemData.Heads);

            // The IO-system suffix is added only for modular devices, so on other devices the ID
            // keeps the plain "port-NNN" form.
            if (IsModularCalratia(interfaces))
            {
                // Append iosystem only case of the modular calratia where there is more than one interface of calratia which takes part in merge.
                // By default it is useless for non modular.
                var moduleInterface = connectedPortModule.LinkAccess.GetLinkedObject((int)DeviceItemData.Container);

                // Without a container, only the plain port part is returned, with no suffix.
                if (moduleInterface == null)
                {
                    return peerPortId.ToString();
                }

                if (DeviceItemType.IsModule(moduleInterface))
                {
                    // Check whether the moduleInterface is a simple module
                    ioSystemInterface = moduleInterface.AttributeAccess.GetAnyAttribute<int>(Attributes.PositionNumber);
                }
                else if (DeviceItemType.IsInterfaceSubmodule(moduleInterface))
                {
                    // For an interface submodule the position of the first linked head is used. If
                    // the container is neither kind, 0 is written.
                    ioSystemInterface = interfaces[0].AttributeAccess.GetAnyAttribute<int>(Attributes.PositionNumber);
                }

                peerPortId.Append("-");
                // The suffix is padded to five digits, so position 3 gives "port-002-00003" for
                // port 2.
                peerPortId.Append(ioSystemInterface.ToString("00000"));
            }

            return peerPortId.ToString();
        }

        #region Internal APIs

        /// <summary>
        /// Return the module's object from the child sent. Should lead to a module at one stage.
        /// If it reaches the device before any module or if it does not have any parent returns null.
        /// </summary>
        /// <param name="deviceItem">IConfigObject for child.</param>
        /// <returns>Module object found.</returns>
        internal static IConfigBase GetModuleFromChild(IConfigBase deviceItem)
        {
            while (deviceItem != null)
            {
                // Walks up the containers until the first module. The walk stops with null when an
                // object outside the device item hierarchy is reached or there is no container
                // left.
                if (!deviceItem.ConfigObject.IsTypeOf(DeviceItemBaseData.FullName, true))
                {
                    // Error case for whatever reason we cross our boundaries.
                    return null;
                }

                // If the interface is the module we are done!
                if (DeviceItemType.Get(deviceItem).Module)
                {
                    return deviceItem;
                }

                deviceItem = NavigationUtilities.GetContainer(deviceItem);
            }

            return deviceItem;
        }

        /// <summary>
        /// Gets the 2002:Pdev1A blocks. Used for startup generation of SDB.
        /// </summary>
        /// <param name="ieInterface">The interface submodule of the device.</param>
        /// <param name="ok">Out parameter, should be false when the function return null.</param>
        /// <returns>PDIR2002 1A block as a byte collection.</returns>
        internal static byte[] GetSdb2002Pdev1ABlockDS802C(IConfigBase ieInterface, out bool ok)
        {
            // Each early return leaves ok false so callers can tell a missing block from an empty
            // one.
            ok = IsControllerIrtTop(ieInterface);
            if (!ok)
            {
                return null;
            }
            var ieIfSubmod = NavigationUtilities.GetSyncDomainOfInterface(ieInterface);
            if (ieIfSubmod == null)
            {
                ok = false;
                return null;
            }
            var syncDomainAcf = ieIfSubmod.AcfManager.GetAcfByName("AcfSyncDomain") as IAcfSyncDomain;
            if (syncDomainAcf == null)
            {
                ok = false;
                return null;
            }
            // We generate the 1A block only if atleast one IRT domain is created.
            if (syncDomainAcf.GetSDB2008FrameBlocks(ieInterface).Count == 0)
            {
                ok = false;
                return null;
            }

            AttributeAccessCode attrAccessCode = new AttributeAccessCode();
            // ID_AB_DS803K
            bool fwMode = ieInterface.AttributeAccess.GetAnyAttribute<uint>(Pn.ATT.PnIrtForwardingMode, attrAccessCode) != 0;
            //DS803.E30, AP 12157439
            if (!fwMode)
            {
                var supportedAdvancedMode = Utility.GetSupportedIrtArStartupModes(ieInterface);
                // An interface without the forwarding mode attribute still takes the forwarding
                // versions if it supports advanced startup.
                fwMode = supportedAdvancedMode.Contains(PnIrtArStartupMode.Advanced);
            }

            // ID_AB_DS802E
            bool isDataRecord = ieInterface.AttributeAccess.GetAnyAttribute<uint>(Pn.ATT.PnIRTDataSdb2002, attrAccessCode.GetNew()) == (uint)PnIRTDataSdb2002.Yes;
            // ID_AB_DS802D
            var globalDataVersion = fwMode ? PdevVersions.IDGlobalDataVersionFW : PdevVersions.IDGlobalDataVersionStatic;
            // The global data record is built only when the Sdb2002 data record attribute says
            // Yes.
            PDIRGlobalData globalData = isDataRecord ? GeneratePDIRGlobalData(ieInterface, (int)globalDataVersion) : null;

            var frameDataVersion = fwMode ? PdevVersions.IDFrameDataVersionFW : PdevVersions.IDFrameDataVersionStatic;
            ParameterDSStruct frameData = GeneratePDIRFrameData(ieInterface, (int)frameDataVersion);
            PDIRBeginEndData beginEndData = GeneratePDIRBeginEndData(ieInterface);

            PDIRData sharedInterfaceSDB = new PDIRData();
            var syncDomain = ieInterface.LinkAccess.GetLinkedObject((int)DeviceItemData.Container);
            sharedInterfaceSDB.SlotNumber = syncDomain != null ? syncDomain.AttributeAccess.GetAnyAttribute<int>(Attributes.PositionNumber, attrAccessCode.GetNew()) : 0;

            // The data needs to be generated with the CpuRtSlotNumber for all the modules that are inserted in the expadable slots of CR2
            if (syncDomain != null)
            {
                // A CPU RT slot number, when present, replaces the container position; otherwise
                // the position found above is kept.
                var cpuRTSlotNumber = syncDomain.AttributeAccess.GetAnyAttribute<int>(Attributes.CpuRtSlotNumber, attrAccessCode.GetNew());
                if (attrAccessCode.IsOkay)
                {
                    sharedInterfaceSDB.SlotNumber = cpuRTSlotNumber;
                }
            }

            sharedInterfaceSDB.SubSlotNumber = ieInterface.AttributeAccess.GetAnyAttribute<int>(Attributes.PnSubslotNumber, attrAccessCode.GetNew());

            // The records are appended in a fixed order: global data, frame data, then begin-end
            // data. Any record that is null is skipped.
            if (isDataRecord && globalData != null)
            {
                sharedInterfaceSDB.AddRecordData(globalData.ToByteArray);
            }

            if (frameData != null)
            {
                sharedInterfaceSDB.AddRecordData(frameData.ToByteArray);
            }

            if (beginEndData != null)
            {
                sharedInterfaceSDB.AddRecordData(beginEndData.ToByteArray);
            }

            return sharedInterfaceSDB.ToByteArray;
        }

        internal static PDIRGlobalData GeneratePDIRGlobalData(IConfigBase interfaceSubmodule, int version)
        {
            AttributeAccessCode attrAccessCode = new AttributeAccessCode();

            PDIRGlobalData globalData = new PDIRGlobalData();
            globalData.ParaBlockVersion = version;

            //Syncdomain of current device
            var ieIfSubmod = NavigationUtilities.GetSyncDomainOfInterface(interfaceSubmodule.ConfigObject);

            // Without a sync domain or its ACF there is no global data at all, and the caller then
            // leaves that record out.
            if (ieIfSubmod == null)
            {
                return null;
            }

            var syncDomainAcf = ieIfSubmod.AcfManager.GetAcfByName("AcfSyncDomain") as IAcfSyncDomain;

            if (syncDomainAcf == null)
            {
                return null;
            }

            //Get the IRDataID
            globalData.IRDataID = GetIRDataIDOfInterface(interfaceSubmodule);

            globalData.BridgeDelay = interfaceSubmodule.AttributeAccess.GetAnyAttribute<uint>(Pn.ATT.PnIrtSwitchActualBridgingDelay, attrAccessCode.GetNew());


            IList<IConfigObject> ports = NavigationUtilities.GetPortModulesSorted(interfaceSubmodule);

            // Without port modules the record is returned with its header fields but no port
            // entries.
            if (ports == null)
            {
                return globalData;
            }

            var syncDomainYellowTime = DomainManagementUtility.GetYellowTime(syncDomainAcf);

            //Port data represents portmodules of current interface
            foreach (var port in ports)
            {
                //Get the Tx and Rx delay
                var portTxDelay = port.AttributeAccess.GetAnyAttribute<int>(Pn.ATT.PnIrtPortTxDelay, attrAccessCode.GetNew());
                var portRxDelay = port.AttributeAccess.GetAnyAttribute<int>(Pn.ATT.PnIrtPortRxDelay, attrAccessCode.GetNew());

                // ID_AB_DS802D
                if (version == (int)PdevVersions.IDGlobalDataVersionFW)
                {
                    // Get the port number
                    var portNumber = port.AttributeAccess.GetAnyAttribute<int>(Attributes.PnPortNumber, attrAccessCode.GetNew());
                    // ID_AB_DS804A
                    var maxlineRxDelays = syncDomainAcf.GetSDB2008MaxLineRxDelays(interfaceSubmodule, portNumber);
                    globalData.AddPortData((uint)portTxDelay, (uint)portRxDelay, (uint)maxlineRxDelays, syncDomainYellowTime);
                }
                else
                {
                    globalData.AddPortData((uint)portTxDelay, (uint)portRxDelay);
                }
            }
            return globalData;
        }

        internal static ParameterDSStruct GeneratePDIRFrameData(IConfigBase interfaceSubmodule, int version)
        {
            ParameterDSStruct frameData = new ParameterDSStruct();
            //Type Id
            frameData.ParaBlockType = (int)PdevUsageIdInfo.IDFrameDataHeaderInfo;
            frameData.ParaBlockVersion = version;
            AttributeAccessCode attrAccessCode = new AttributeAccessCode();
            // ID_AB_DS803K. then read the DecentFwMode attribute
            bool isFwMode = interfaceSubmodule.AttributeAccess.GetAnyAttribute<uint>(Pn.ATT.PnIrtForwardingMode, attrAccessCode) == (uint)PnIrtForwardingMode.Decentralized;
            List<PDIRFrameDataMain> framedataList = null;

            // Only the forwarding version writes the properties subblock and needs the sync
            // domain; if either lookup fails the whole frame data is null. The static version
            // never looks at the sync domain.
            if (version == (int)PdevVersions.IDFrameDataVersionFW)
            {
                PDIRFrameDataProperties frameDataProperty = new PDIRFrameDataProperties();
                // Only decentralized forwarding counts as forwarding mode 1; every other
                // PnIrtForwardingMode value writes 0.
                frameDataProperty.ForwardingMode = isFwMode ? 1 : 0;

                var syncDomain = NavigationUtilities.GetSyncDomainOfInterface(interfaceSubmodule.ConfigObject);
                if (syncDomain == null)
                {
                    return null;
                }
                var syncDomainAcf = syncDomain.AcfManager.GetAcfByName("AcfSyncDomain") as IAcfSyncDomain;
                if (syncDomainAcf == null)
                {
                    return null;
                }

                // Set the fast forwarding mode
                if (syncDomainAcf.IsFFWActive)
                {
                    // ID_AB_DS805B
                    frameDataProperty.FastForwardingMulticastMACAdd = 2;
                }
                else if (syncDomainAcf.IsAdvancedStartupModeActive)
                {
                    // ID_AB_DS805B
                    frameDataProperty.FastForwardingMulticastMACAdd = 1;
                }
                else
                {
                    // ID_AB_DS805B
                    frameDataProperty.FastForwardingMulticastMACAdd = 0;
                }

                //Set fragmentation property
                if (!syncDomainAcf.IsFragmentationActive)
                {
                    // ID_AB_DS805B
                    frameDataProperty.FragmentationMode = 0;
                }
                else if (syncDomainAcf.SendClockFactor == 1 || syncDomainAcf.SendClockFactor == 2)
                {
                    // ID_AB_DS805B
                    frameDataProperty.FragmentationMode = 1;
                }
                else
                {
                    // ID_AB_DS805B
                    frameDataProperty.FragmentationMode = 2;
                }
                // The properties subblock must come before the frame entries, because the
                // forwarding layout expects it first.
                frameData.AddSubblock(frameDataProperty.ToByteArray);

                framedataList = GetPDIRFrameDataMain(interfaceSubmodule, isFwMode);
            }
            else
            {
                framedataList = GetPDIRFrameDataMain(interfaceSubmodule, isFwMode);
            }

            if (framedataList != null)
            {
                foreach (var framedata in framedataList)
                {
                    frameData.AddSubblock(framedata.ToByteArray);
                }
            }
            return frameData;
        }

        internal static PDIRBeginEndData GeneratePDIRBeginEndData(IConfigBase interfaceSubmodule)
        {
            PDIRBeginEndData beginEndData = new PDIRBeginEndData();
            int reqStartId;
            int reqEndId;
            // The request frame ID range is fixed first because it belongs to the header, ahead of
            // the per-port data.
            GetStartEndOfReqFrameIDsList(interfaceSubmodule, out reqStartId, out reqEndId);

            // ID_AB_DS805B.
            var ports = NavigationUtilities.GetPortModules(interfaceSubmodule);
            var attrAccessCode = new AttributeAccessCode();
            // Set start/end of request frame id.
            beginEndData.SetStartOfReqFrameID(reqStartId);
            beginEndData.SetEndOfReqFrameID(reqEndId);
            // The port count goes in before any port data. A null port list would throw here.
            beginEndData.SetPortCount((uint)ports.Count);

            // Sort the ports to process in ascending order of their port numbers.
            var sortedPorts = ports.Cast<IConfigBase>().OrderBy(port =>
                port.AttributeAccess.GetAnyAttribute<int>(Attributes.PnPortNumber, attrAccessCode.GetNew()));

            // Also iterate the each port of the current interface and get the details.
            foreach (var port in sortedPorts)
            {
                // Get begin end assignments.
                List<PDIRBeginEndAssignment> assignments = GetPDIRBeginEndAssignments(interfaceSubmodule, port);
                bool addEmptyBeginEndAssignment;
                // The phase assignments receive the current begin-end count so they can refer to
                // indices, and may ask for one extra empty begin-end assignment. That entry must
                // be appended before the count is written below.
                List<PDIRPhaseAssignment> phaseAssignments = GetPDIRPhaseAssignments(interfaceSubmodule, port, out addEmptyBeginEndAssignment, assignments.Count);

                if (addEmptyBeginEndAssignment)
                {
                    assignments.Add(GetEmptyBeginEndAssignment());
                }

                // Each port's counts are written right before that port's entries, so the byte
                // stream keeps count and entries together per port.
                beginEndData.SetAssignmentCount((uint)assignments.Count);
                foreach (var assignment in assignments)
                {
                    beginEndData.Add(assignment.ToByteArray);
                }

                // Add phase assignments.
                beginEndData.SetPhaseCount((uint)phaseAssignments.Count);
                foreach (var phaseAssignment in phaseAssignments)
                {
                    beginEndData.Add(phaseAssignment.ToByteArray);
                }
            }
            return beginEndData;
        }

        /// <summary>
        /// Gets the 2002:Pdev1A blocks. Used for startup generation of SDB.
        /// </summary>
        /// <param name="ieInterface">The interface submodule of the device.</param>
        /// <param name="ok">Out parameter, should be false when the function return null.</param>
        /// <returns>PDIR2002 DS8070 block as a byte collection.</returns>
        internal static byte[] GetSdb2002Pdev1ABlockDS8070(IConfigObject ieInterface, out bool ok)
        {
            // ID_AB_DS8070

            string pnNetDiagAttr = Pn.ATT.PnNetworkComponentDiagnosisSupported;
            var attrAccessCode = new AttributeAccessCode();
            // The support flag becomes the ok result directly; a missing or false attribute gives
            // no block.
            ok = ieInterface.AttributeAccess.GetAnyAttribute<bool>(pnNetDiagAttr, attrAccessCode);

            if (!ok)
            {
                return null;
            }

            // The two maintenance budgets carry the top bit 0x80000000 on top of the values 3 and
            // 10; the error budget is zero.
            var pdev1ADs8070 = new PDNCDataCheckStruct
                                     {
                                        MaintenanceRequiredDropBudget = 0x80000003u,
                                        MaintenanceDemandedDropBudget = 0x8000000Au,
                                        ErrorDropBudget = 0u,
                                      };
            return pdev1ADs8070.ToByteArray;
        }

        /// <summary>
        /// The method generates a new arUuid for the multicast communication relation
        /// </summary>
        /// <param name="deviceInterfaceSubmodule">IConfigObject of the interface sub module of the device.</param>
        internal static void GenerateNewPnArUuid(IConfigBase deviceInterfaceSubmodule)
        {
            // Generation is triggered for all IO devices but the generation shall be known
            // to CIR true devices only. All true CIR devices are hwcn orders.

            if (IsPlusCirConfig(deviceInterfaceSubmodule))
            {
                return;
            }

            // The whole 16-byte ArUuid is replaced with a new random GUID; unlike the ICoreObject
            // overload, no part of the previous value is kept.
            var guid = Guid.NewGuid();
            var uuid = guid.ToByteArray();
            var coreBlob = new CoreBlob();
            coreBlob.WriteFromArray(uuid);
            deviceInterfaceSubmodule.AttributeAccess.SetAnyAttribute(Pn.ATT.PnIoArUuid, coreBlob);
        }

        /// <summary>
        /// The method generates a new arUuid for the multicast communication relation
        /// </summary>
        /// <param name="deviceInterfaceSubmodule">ICoreObject of the interface sub module of the device.</param>
        internal static void GenerateNewPnArUuid(ICoreObject deviceInterfaceSubmodule)
        {
            // Generation is triggered for all IO devices but the generation shall be known
            // to CIR true devices only. All true CIR devices are hwcn orders.

            if (IsPlusCirConfig(CoreObjectExtensions.GetConfigObject(deviceInterfaceSubmodule)))
            {
                return;
            }

            // Starts as 16 zero bytes so the copy below has a source even when no ArUuid has been
            // stored yet.
            var uuid = new Byte[16];
            var coreBlob = AttributeUtilities.GetAttribute<CoreBlob>(deviceInterfaceSubmodule, "Siemens.Simatic.HwConfiguration.Model.IPersistentExpandoData", "PnIoArUuid");

            if (coreBlob != null)
            {
                uuid = coreBlob.ReadToArray();
            }

            var guid = Guid.NewGuid();
            var deviceGuid = guid.ToByteArray();
            // The first 6 bytes of the stored ArUuid are kept and the remaining 10 come from a
            // fresh GUID, so a new value still shares its leading part with the previous one.
            // Without a stored blob the leading 6 bytes are zero.
            Array.Copy(uuid, 0, deviceGuid, 0, 6);

            var newCoreBlob = new CoreBlob();
            newCoreBlob.WriteFromArray(deviceGuid);

            var attrSetInfo = deviceInterfaceSubmodule.GetObjectType().AttributeSets["Siemens.Simatic.HwConfiguration.Model.IPersistentExpandoData"];
            deviceInterfaceSubmodule.SetAttributes(new[] { new AttributeValueInfo(attrSetInfo, Pn.ATT.PnIoArUuid, newCoreBlob) });
        }

        /// <summary>
        /// Checks whether the device is plus CiR capable 
        /// </summary>
        /// <param name="deviceInterfaceSubmodule">IConfigObject of the interface sub module of the device.</param>
        /// <returns>True if the controller of the device is CiR capable.</returns>
        internal static bool IsPlusCirConfig(IConfigBase deviceInterfaceSubmodule)
        {
            // When the feature switch is off, no device counts as plus CiR and both ArUuid
            // generators always write a new value.
            if (!FeatureSet.Current.IsEnabled("Hwcn-PnFunctions-1500CiR-Aruuid-Generation"))
            {
                return false;
            }

            // Check whether the communication partner of the device (CiR controller) supports 
            // assigning an individual PN-ArUUID to the multicast communication relation.
            var controllerInterface = PnNavigationUtility.GetInterfaceOfMasterFromIODeviceInterfaceSubmodule(deviceInterfaceSubmodule);
            if (controllerInterface == null)
            {
                return false;
            }

            var controller = controllerInterface.LinkAccess.GetLinkedObject((int)DeviceItemData.Container);
            if (controller == null)
            {
                return false;
            }

            // Only the controller's CirIsCapable attribute decides; a missing attribute counts as
            // false.
            return Utility.GetAttribute<bool>(controller, Pn.DMI.ControllerType.ATT.CirIsCapable, false);
        }

        #region ASP_Helper methods

        /// <summary>
        /// Splits the eight application phases between IO and CBA according to the ratio; every
        /// case uses each phase 1 to 8 exactly once. An unknown ratio gives IO no phase (null) and
        /// all eight to CBA, and _1_8 gives CBA null.
        /// </summary>
        internal static void GetApplicationPhases(PnIoRatio pnIORatio, out Int32[] ioApplicationPhases, out Int32[] cbaApplicationPhases)
        {
            switch (pnIORatio)
            {
                case PnIoRatio._1_8:
                    ioApplicationPhases = new[] { 1, 2, 3, 4, 5, 6, 7, 8 };
                    cbaApplicationPhases = null;
                    break;
                case PnIoRatio._7_1:
                    ioApplicationPhases = new[] { 1, 2, 3, 4, 5, 6, 7 };
                    cbaApplicationPhases = new[] { 8 };
                    break;
                case PnIoRatio._3_5:
                    ioApplicationPhases = new[] { 1, 2, 3, 5, 6, 7 };
                    cbaApplicationPhases = new[] { 4, 8 };
                    break;
                case PnIoRatio._1_1:
                    ioApplicationPhases = new[] { 1, 3, 5, 7 };
                    cbaApplicationPhases = new[] { 2, 4, 6, 8 };
                    break;
                case PnIoRatio._1_3:
                    ioApplicationPhases = new[] { 1, 5 };
                    cbaApplicationPhases = new[] { 2, 3, 4, 6, 7, 8 };
                    break;
                case PnIoRatio._1_7:
                    ioApplicationPhases = new[] { 1 };
                    cbaApplicationPhases = new[] { 2, 3, 4, 5, 6, 7, 8 };
                    break;
                default:
                    ioApplicationPhases = null;
                    cbaApplicationPhases = new[] { 1, 2, 3, 4, 5, 6, 7, 8 };
                    break;
            }
        }

        /// <summary>
        /// Returns the phase assignment with native values.
        /// </summary>
        /// <param name="assignmentIndex">Index of the begin end assignment to refer to.</param>
        /// <returns>The phase assignment.</returns>
        private static PDIRPhaseAssignment GetEmptyPhaseAssignment(int assignmentIndex)
        {
            // Both directions use phase 0 and point every reserved and orange boundary at the same
            // begin-end assignment index.
            return new PDIRPhaseAssignment
            {
                RX_Phase = 0,
                RX_ReservedEnd = assignmentIndex,
                RX_OrangeBegin = assignmentIndex,
                RX_ReservedBegin = assignmentIndex,
                TX_Phase = 0,
                TX_ReservedEnd = assignmentIndex,
                TX_OrangeBegin = assignmentIndex,
                TX_ReservedBegin = assignmentIndex
            };
        }

        #endregion

        #region ASP_Interface methods

        internal static List<PnIrtSupportedSyncProtocols> GetCommonSyncProtocols(IConfigBase interfaceSubmodule)
        {
            var commonSyncProtocols = new List<PnIrtSupportedSyncProtocols>();
            var controller = NavigationUtilities.GetControllerOfDevice(interfaceSubmodule);

            if (controller != null)
            {
                var attrAccessCode = new AttributeAccessCode();
                // If the controller has no Xdd protocol list, the result stays empty and no
                // protocol is common.
                var compositeAttr = controller.AttributeAccess.GetAnyAttribute<ICompositeAttribute>("Xdd:PnIrtSupportedSyncProtocols/Enumerated", attrAccessCode);

                if (attrAccessCode.IsOkay)
                {
                    foreach (var attribute in compositeAttr.Children)
                    {
                        // Enum.Parse ignores case here and throws when an Xdd value names no
                        // PnIrtSupportedSyncProtocols member.
                        var protocol = (PnIrtSupportedSyncProtocols)Enum.Parse(typeof(PnIrtSupportedSyncProtocols), attribute.Value, true);
                        // A protocol is kept only when it appears in both the controller's and
                        // this interface's list. The interface list is read again for every
                        // controller entry.
                        if (GetSuppSyncProtocols(interfaceSubmodule).Contains(protocol))
                        {
                            commonSyncProtocols.Add(protocol);
                        }
                    }
                }
            }
            return commonSyncProtocols;
        }

        internal static List<PnIrtSupportedSyncProtocols> GetSuppSyncProtocols(IConfigBase interfaceSubmodule)
        {
            var suppSyncProtocols = new List<PnIrtSupportedSyncProtocols>();
            AttributeAccessCode attrAccessCode = new AttributeAccessCode();
            // Make sure the supported sync protocols exists in Xdd. This could be not true for generic devices without Xdd.
            var compositeAttr = interfaceSubmodule.AttributeAccess.GetAnyAttribute<ICompositeAttribute>("Xdd:PnIrtSupportedSyncProtocols/Enumerated", attrAccessCode);
            // A generic device without Xdd entries yields an empty list, so it has no protocol in
            // common with any controller.
            if (attrAccessCode.IsOkay)
            {
                foreach (var attribute in compositeAttr.Children)
                {
                    var protocol = (PnIrtSupportedSyncProtocols)Enum.Parse(typeof(PnIrtSupportedSyncProtocols), attribute.Value, true);
                    suppSyncProtocols.Add(protocol);
                }
            }
            return suppSyncProtocols;
        }

        /// <summary>
        /// Gets the IRInfo block data as per Plus motivation.
        /// </summary>
        /// <param name="interfaceSubmodule">The interface submodule of the device</param>
        /// <param name="controllerInterfaceSubmodule">The interface submodule of the controller.</param>
        /// <returns>IRInfo block data as byte Array</returns>
        internal static byte[] GetIrInfoBlockPlus(IConfigBase interfaceSubmodule, IConfigBase controllerInterfaceSubmodule)
        {
            IRInfoBlockStructPlus irInfoBlockStruct = new IRInfoBlockStructPlus();
            //IRData UUId
            irInfoBlockStruct.irInfoStructBody.IRDataUUID = GetIRDataIDOfDevice(interfaceSubmodule);
            //Update the IODevice, Slot based subframes
            GetDFPIOCREntries(irInfoBlockStruct.irInfoStructBody, controllerInterfaceSubmodule, interfaceSubmodule);

            irInfoBlockStruct.UpdateBlockLength();
            return irInfoBlockStruct.ToByteArray;
        }

        /// <summary>
        /// Gets the DFP IOCR entries from controller associated device and updates the irInfoBlockStruct base.
        /// </summary>
        /// <param name="irInfoBlockStructBody">IRInfoBlockStructBody </param>
        /// <param name="controllerInterfaceSubmodule">Interface submodule of the controller</param>
        /// <param name="interfaceSubmodule">Interface submodule of device</param>
        internal static void GetDFPIOCREntries(IRInfoBlockStructBody irInfoBlockStructBody, IConfigBase controllerInterfaceSubmodule,IConfigBase interfaceSubmodule)
        {
            //Get the DFP frame data list of controller
            IMethodData methodData = controllerInterfaceSubmodule.ConfigObject.HwcnBasicsFacade.CreateMethodData();
            methodData.Name = "GetPnFrameDataListOfController";
            var ioDevice = NavigationUtilities.GetIODevice(interfaceSubmodule.ConfigObject.CoreObject, null);
            methodData.Arguments[PnMethodDataArguments.CoreId] = ioDevice.Id.GetHashCode();
            controllerInterfaceSubmodule.BaseActions.CallMethod(methodData);
            List<IPnFrameData> frameDataList = methodData.Arguments[PnMethodDataArguments.PnFrameDataList] as List<IPnFrameData>;
            if (frameDataList != null)
            {
                foreach (var frameData in frameDataList)
                {
                    IPnDfpFrameData dfpFrameData = frameData as IPnDfpFrameData;
                    if (dfpFrameData != null)// DFP
                    {
                        IPnSubframeData subFrame = Utility.GetSubframeOfInterface(interfaceSubmodule, dfpFrameData);
                        if (subFrame != null)
                        {
                            DfpIOCREntryStruct dfpIOCR = new DfpIOCREntryStruct();
                            //Provider or consumer
                            dfpIOCR.IOCRReference = (frameData.FrameDirection == (byte)PnFrameDirection.IODeviceToControllerDirection) ? (ushort)PcfDfpIOCREntriesLimits.Provider : (ushort)PcfDfpIOCREntriesLimits.Consumer;
                            //Sub frame offset
                            dfpIOCR.SubframeOffset = GetSubframeOffset(dfpFrameData,subFrame.SubframeId,interfaceSubmodule);
                            //Position and DataLength
                            dfpIOCR.SubFrameData.Position = subFrame.SubframeId;
                            dfpIOCR.SubFrameData.DataLength = subFrame.SubframeLength;
                            irInfoBlockStructBody.AddDfpIocrEntry(dfpIOCR);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Gets the subframe offset of a sufframe.
        /// </summary>
        /// <param name="dfpFrame">IPnDfpFrameData </param>
        /// <param name="subframeId">Sub frame Id</param>
        /// <param name="interfaceSubmodule">Interface sub module of the current device</param>
        /// <returns>Subframe offset as ushort</returns>
        private static ushort GetSubframeOffset(IPnDfpFrameData dfpFrame,int subframeId,IConfigBase interfaceSubmodule)
        {
            //<RTclass3_frame><RT-FrameSubframe set1 rto_bytes, set2pad, set2data>* </RT-Frame>
            int offset = 0;
            // Counts only present subframes; empty slots add neither length nor the per-subframe
            // overhead.
            int numberOfValidSubframes = 0;
            byte frameDirection = dfpFrame.FrameDirection;
            switch (frameDirection)
            {
                case (byte)PnFrameDirection.IODeviceToControllerDirection:  //Provider
                    // Provider offsets sum every present subframe with an ID below this one,
                    // starting at key 1; the subframe itself is not included.
                    for (int i = 1; i < subframeId; i++)
                    {
                        if (dfpFrame.Subframes[i] != null) //Sub frame order in device is sync with the sub frame order in controller
                        {
                            ++numberOfValidSubframes;
                            offset += dfpFrame.Subframes[i].SubframeLength;
                        }
                    }
                    break;
                case (byte)PnFrameDirection.ControllerToIODeviceDirection: //Consumer
                    // Consumer offsets are counted from the highest subframe key down to just
                    // above this subframe, so subframes with larger IDs lie in front of it in the
                    // frame.
                    for (int i = dfpFrame.Subframes.Keys[dfpFrame.Subframes.Count - 1]; i > subframeId; i--)
                    {
                        if (dfpFrame.Subframes[i] != null) //Sub frame order in device is sync with the sub frame order in controller
                        {
                            ++numberOfValidSubframes;
                            offset += dfpFrame.Subframes[i].SubframeLength;
                        }
                    }
                    break;
            }
            var masterbegindFrameOffset = NetworkDebugSettings.GetDfpSfBeginNumPaddingBytes(interfaceSubmodule.CoreObject);
            // Each counted subframe plus the frame's own start adds 6 bytes, then the preceding
            // subframe data and the configured begin padding. Example: two valid subframes before
            // this one of lengths 10 and 20, padding 0, gives (2 + 1) * 6 + 30 + 0 = 48.
            return (ushort)((numberOfValidSubframes + 1) * 6 + offset + masterbegindFrameOffset);
        }

        #endregion

        #endregion
    }
}
