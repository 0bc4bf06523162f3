/*
 * Builds the byte blocks and lookup values that the SDB generation uses for PROFINET ports and
 * interfaces: MRP interconnection settings, the IR data ID, and the IRT frame, begin/end and phase
 * tables. Most methods follow the same path: they go from the interface submodule to its sync
 * domain, get the "AcfSyncDomain" extension, and copy the scheduling results it holds for that
 * interface or port into PDIR structures. When there is no sync domain or extension, the methods
 * return early with null, an empty list or default out values, and callers must handle each of
 * these. The RT class and synchronization helpers classify an interface from its sync role and
 * from the frame class of the IO device's first frame. The overloads that take the SDB interface
 * kinds first map them to controller or device.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using AttributeValues = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice;
using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.Basics;
using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.Basics.Interfaces;
using Siemens.Welrator.HwConfiguration.PNFunctions.MRPInterconnection.ASOM_SDB;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common
{
    internal static partial class SdbUtility
    {
        #region Private static functions

        /// <summary>
        /// Gets the Network Domain for a MRP Interconnection Port.
        /// </summary>
        /// <param name="portSubmodule">The portSubmodule.</param>
        /// <returns>Network Domain Name</returns>
        private static string GetDomainNameForMrpIc(IConfigBase portSubmodule, IConfigObject interfaceSubmodule)
        {
            // Stays empty when the port belongs to no MRP interconnection domain, so callers get
            // an empty name rather than null.
            var mrpIdomain = string.Empty;
            var mrpInterconnDomain = NavigationUtilities.GetMRPIDomainOfPort(portSubmodule);
            if (mrpInterconnDomain != null)
            {
                // The flag is read from the interface submodule, not the port, and decides whether
                // the encoded name may start with a digit.
                bool allowLeadingNumber = interfaceSubmodule.AttributeAccess.GetAnyAttribute<bool>("PnAllowLeadingNumInNoI", new AttributeAccessCode(), false);
                // The domain object's name is converted to PROFINET name-of-station form, and only
                // the encoded output string is kept.
                Siemens.Automation.DomainServices.PnNameOfStationConverter.EncodePnNameOfStation(AttributeUtilities.GetName((IConfigObject)((IConfigObject)mrpInterconnDomain).ConfigObject), null, null, out mrpIdomain, allowLeadingNumber);
            }
            return mrpIdomain;
        }

        /// <summary>
        /// Gets the Network Domain ID for a MRP Interconnection Port.
        /// </summary>
        /// <param name="portSubmodule">The portSubmodule.</param>
        /// <returns>Network Domain ID</returns>
        private static int GetDomainIdForMrpIc(IConfigBase portSubmodule)
        {
            // Defaults to 0 when the port has no MRP interconnection domain; the ushort attribute
            // is widened to int on return.
            var mrpIinterConnDomainId = (ushort)0;
            var mrpInterconnDomain = NavigationUtilities.GetMRPIDomainOfPort(portSubmodule);

            if (mrpInterconnDomain != null)
            {
                mrpIinterConnDomainId = ((IConfigObject)mrpInterconnDomain).AttributeAccess.GetAnyAttribute<ushort>("PnMrpInterconnId", new AttributeAccessCode(), (ushort) 0);
            }
            return mrpIinterConnDomainId;
        }

        /// <summary>
        /// Get the Start Delay
        /// </summary>
        private static int GetStartDelay(IConfigBase portSubmodule)
        {
            // The stored uint is cast straight to the role enum, so its numbers must match the
            // enum values; a missing attribute gives role 0.
            var configuredRole = (Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues.PnMrpInterconnectionRole)portSubmodule.AttributeAccess.GetAnyAttribute<uint>("PnMrpInterconnSelectedRole", new AttributeAccessCode(), 0);
            bool isMrpInterConnCpReady = portSubmodule.AttributeAccess.GetAnyAttribute<bool>("PnIsMrpInterconnCPReady", new AttributeAccessCode(), false);

            // Shown as a worked case: a Manager port with PnIsMrpInterconnCPReady set returns
            // 65535, a ManagerAuto port returns 2, and every other case returns the configured
            // PnMrpInterconnStartDelay.
            ushort MrpInterconnStartDelay_Max_Fast = UInt16.MaxValue;
            ushort MrpInterconnStartDelay_Min_Fast = (ushort)2;
            // When the attribute is missing, the user-defined delay falls back to the fast minimum
            // of 2.
            int userDefinedStartDelay= (int)portSubmodule.AttributeAccess.GetAnyAttribute<uint>("PnMrpInterconnStartDelay", new AttributeAccessCode(), MrpInterconnStartDelay_Min_Fast);

            switch (configuredRole)
            {
                case Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues.PnMrpInterconnectionRole.Manager:
                    // Only the Manager role looks at the CP-ready flag. The ready flag wins over
                    // any value the user configured.
                    if (isMrpInterConnCpReady)
                        return MrpInterconnStartDelay_Max_Fast;
                    else
                        return userDefinedStartDelay;
                case Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues.PnMrpInterconnectionRole.ManagerAuto:
                    // ManagerAuto ignores the configured delay and always uses the minimum.
                    return MrpInterconnStartDelay_Min_Fast;
                default:
                    return userDefinedStartDelay;
            }
        }

        #endregion

        #region Internal static functions

        /// <summary>
        /// Returns the serialized check block only when HasPDPortMrpIcDataCheck accepts the port
        /// and its interface. Otherwise it returns an empty array, and the out flag tells the
        /// caller to skip the record.
        /// </summary>
        internal static byte[] GetPDPortMrpIcDataCheck(IConfigBase portSubmodule, out bool returnValueOk)
        {
            IConfigBase interfaceSubmodule = NavigationUtilities.GetInterfaceOfPort(portSubmodule);

            returnValueOk = HasPDPortMrpIcDataCheck(portSubmodule, interfaceSubmodule);
            if (returnValueOk)
            {
                // The MIM flag depends on the port role, while the domain ID check is always
                // switched on.
                var dataCheck = new PDPortMrpIcDataCheckStruct();
                dataCheck.MIM = GetMIMCheck(portSubmodule);
                dataCheck.DomainID = GetMrpIcDomainIDCheck();
                return dataCheck.ToByteArray;
            }
            return new byte[] { };
        }

        /// <summary>
        /// Always true, so every generated data check block asks for the domain ID to be checked.
        /// </summary>
        private static bool GetMrpIcDomainIDCheck()
        {
            return true;
        }

        private static bool GetMIMCheck(IConfigBase portSubmodule)
        {
            bool MIMValue = false;

            // Only the plain Manager role sets MIM; ManagerAuto and every other role leave it
            // false.
            if (portSubmodule.AttributeAccess.GetAnyAttribute<uint>("PnMrpInterconnSelectedRole", new AttributeAccessCode(), 0) == (uint)AttributeValues.PnMrpInterconnectionRole.Manager)
            {
                MIMValue = true;
            }

            return MIMValue;
        }

        /// <summary>
        /// Returns null unless the IO device has frame data and its first frame is class 3, so only
        /// IRT devices get an IR data ID. Later frames in the list are not examined.
        /// </summary>
        internal static byte[] GetIRDataIDOfDevice(IConfigBase deviceInterfaceSubmodule)
        {
            List<IPnFrameData> frameDataList = NavigationUtilities.GetPnFrameDataListOfIODevice((IConfigObject)NavigationUtilities.GetIODevice(deviceInterfaceSubmodule.ConfigObject.CoreObject).GetConfigObject(), false);
            if (frameDataList == null || frameDataList.Count <= 0)
                return null;
            if (frameDataList[0].FrameClass != (long)AttributeValues.PnIoFrameClass.Class3)
                return null;

            return GetIRDataIDOfInterface(deviceInterfaceSubmodule);
        }
        /// <summary>
        /// Returns null without a sync domain or its extension. Otherwise the ID comes from the
        /// Cytato output fingerprint, or from an MD5 of that fingerprint plus the direct data
        /// exchange data when such data is present.
        /// </summary>
        private static byte[] GetIRDataIDOfInterface(IConfigBase interfaceSubmodule)
        {
            IConfigBase syncDomainObject = NavigationUtilities.GetSyncDomainOfInterface(interfaceSubmodule);
            if (syncDomainObject == null)
            {
                return null;
            }
            IAcfSyncDomain syncDomain = ((IConfigObject)syncDomainObject).AcfManager.GetAcfByName("AcfSyncDomain") as IAcfSyncDomain;
            if (syncDomain == null)
            {
                return null;
            }
            // Stays all zero when the fingerprint is not exactly 32 characters long, so a zero ID
            // is returned in that case.
            byte[] bytes = new byte[16];
            string result = syncDomain.SlcAndCytatoResults.CytatoOutputFingerprint;
            var hasDirectDataExchange = false;

            IConfigObjectCollection childInterfaces;
            childInterfaces = ((IConfigObject)syncDomainObject).LinkAccess.GetObjectCollection((int)DomainData.InterfaceSubmodules);

            // First pass: finds out whether any interface in the sync domain takes part in direct
            // data exchange, and stops at the first match.
            foreach (object obj in childInterfaces)
            {
                if (PnDxUtility.ExistsDirectDataExchange(((IConfigObject)obj).ConfigObject))
                {
                    hasDirectDataExchange = true;
                    break;
                }
            }
            if (hasDirectDataExchange)
            {
                // Starts as null. Concatenating null with a string gives just the string, so the
                // first Base64 block needs no special case.
                string arDataForFingerprint = null;

                foreach (IConfigBase childInterface in childInterfaces)
                {
                    IAcfPnDxSdbStrategyDevice pnDxStrategy;
                    // ASOM-based interfaces use a different strategy extension, but both are
                    // handled through the same IAcfPnDxSdbStrategyDevice interface.
                    if (GeneralUtilities.IsAsomBased(childInterface))
                        pnDxStrategy=((IConfigObject)childInterface).AcfManager.GetAcfByName("AcfPnDxAsomStrategyDevice") as IAcfPnDxSdbStrategyDevice;
                    else
                        pnDxStrategy = ((IConfigObject)childInterface).AcfManager.GetAcfByName("AcfPnDxSdbStrategyDevice") as IAcfPnDxSdbStrategyDevice;

                    // Only sender or receiver interfaces that have a virtual sender device with at
                    // least one virtual submodule add data. The generator output for each is
                    // Base64-encoded and appended in the order of the collection.
                    if (PnDxUtility.IsSenderOrReceiverInterfaceSubmodule(childInterface.CoreObject, true))
                    {
                        ICoreObject virtualDeviceSender = PnDxUtility.GetVirtualDeviceSender(childInterface.CoreObject);
                        if (virtualDeviceSender != null)
                        {
                            List<ICoreObject> virtualSubmodules = PnDxUtility.GetVirtualSubmodulesOfVirtualDevice(virtualDeviceSender, true);
                            if (virtualSubmodules != null && virtualSubmodules.Count != 0)
                            {
                                // The AR data is initialized with the virtual device's station
                                // number before the generator reads it through the strategy.
                                int stationNumber = PnDxUtility.GetVirtualDevicePnStationNumber(virtualDeviceSender.GetConfigObject());
                                pnDxStrategy.InitializeArData(stationNumber);
                                PnDxAsomGenerator pnDxAsomGen = new PnDxAsomGenerator(childInterface, pnDxStrategy);
                                arDataForFingerprint += System.Convert.ToBase64String(pnDxAsomGen.GenerateConfigurationData());
                            }
                        }
                    }
                }
                string strFingerprint = result + arDataForFingerprint;
                // When AR data was appended, the combined string differs from the plain
                // fingerprint. Its MD5Encryptor output is then returned instead of the hex-parsed
                // bytes.
                if (strFingerprint != result)
                {
                    byte[] encryption;
                    MD5Encryptor.Encrypt(strFingerprint, out encryption);
                    return encryption;
                }
            }
            if (result != null && result.Length == 32)
            {
                // Parses the 32 hex characters in reverse byte order: byte 0 comes from characters
                // 30 and 31, and byte 15 from characters 0 and 1. For example, a string ending in
                // "A1" gives bytes[0] = 0xA1.
                for (int i = 0; i < 16; i++)
                {
                    if (result.Length >= i * 2)
                    {
                        bytes[i] = System.Convert.ToByte(result.Substring(30 - i * 2, 2), 16);
                    }
                }
            }

            return bytes;
        }

        /// <summary>
        /// Turns the sync domain's SDB 2008 frame blocks for this interface into PDIRFrameDataMain
        /// entries. It returns null when there is no sync domain, no extension or no frame.
        /// </summary>
        private static List<PDIRFrameDataMain> GetPDIRFrameDataMain(IConfigBase interfaceSubmodule, bool relativeTimeMode)
        {
            IConfigBase syncDomainObject = NavigationUtilities.GetSyncDomainOfInterface((IConfigObject)interfaceSubmodule.ConfigObject);
            if (syncDomainObject == null)
            {
                return null;
            }
            IAcfSyncDomain syncDomain = ((IConfigObject)syncDomainObject).AcfManager.GetAcfByName("AcfSyncDomain") as IAcfSyncDomain;
            if (syncDomain == null)
            {
                return null;
            }

            List<ICytatoOutputFrame> frameBlocks = syncDomain.GetSDB2008FrameBlocks(interfaceSubmodule.ConfigObject);
            if (frameBlocks.Count == 0)
            {
                return null;
            }

            // The media redundancy watchdog is 1 only when the interface supports the media
            // redundancy timer, MRT diagnostics are enabled on the sync domain, and
            // PnIrtMrpdDiagnosis is set. Otherwise it is 0.
            int mrtWatchdog = 0;
            if (interfaceSubmodule.AttributeAccess.GetAnyAttribute<bool>("PnIrtMediaRedTimerSupported", new AttributeAccessCode(), false))
            {
                IConfigObject syncDomainConfig = (IConfigObject)syncDomainObject;
                if (NetworkDebugSettings.IsMrtDiagnosticsEnabled(syncDomainConfig.ConfigObject.CoreObject)
                    && syncDomainConfig.AttributeAccess.GetAnyAttribute<bool>("PnIrtMrpdDiagnosis", new AttributeAccessCode(), false))
                {
                    mrtWatchdog = 1;
                }
            }

            // Computed once per interface, so every frame entry gets the same number of Tx port
            // groups.
            int numberOfFrameTxPortGroups = GetNumberOfTxPortGroups(interfaceSubmodule);

            var frameDataMainList = new List<PDIRFrameDataMain>();

            foreach (ICytatoOutputFrame cytatoFrameData in frameBlocks)
            {
                // In relative time mode, only frames with RxPort 0 or with the Local flag are
                // kept; when the mode is off, every frame is taken.
                if (!relativeTimeMode || cytatoFrameData.RxPort == 0 || cytatoFrameData.Local == 1)
                {
                    var frameDataMain = new PDIRFrameDataMain();

                    frameDataMain.FrameSendOffset = cytatoFrameData.FrameSendOffset;
                    frameDataMain.DataLength = cytatoFrameData.Length;
                    frameDataMain.ReductionRatio = cytatoFrameData.ReductionRatio;
                    frameDataMain.Phase = cytatoFrameData.Phase;
                    // Frame ID 160 is written as 128; all other IDs are copied unchanged.
                    frameDataMain.FrameID = cytatoFrameData.FrameID == 160 ? 128 : cytatoFrameData.FrameID;
                    frameDataMain.EtherType = cytatoFrameData.EtherType;
                    frameDataMain.RxPort = cytatoFrameData.RxPort;
                    frameDataMain.SyncFrame = cytatoFrameData.SyncFrame;
                    // The watchdog value is kept only for local frames with IDs from 1792 to 4095;
                    // other frames always get 0.
                    if (cytatoFrameData.FrameID >= 1792 && cytatoFrameData.FrameID <= 4095 && cytatoFrameData.Local == 1)
                        frameDataMain.MediaRedundancyWatchdog = mrtWatchdog;
                    else
                        frameDataMain.MediaRedundancyWatchdog = 0;
                    frameDataMain.MeaningFrameSendOffset = cytatoFrameData.MeaningFrameSendOffset;
                    frameDataMain.NumTxPortGroups = numberOfFrameTxPortGroups;

                    // One group entry is added for each computed group, including empty ones, so
                    // the group count stays equal to NumTxPortGroups.
                    List<List<int>> portsOfTxPortGroups = SplitPortsToTxPortGroups(cytatoFrameData.Ports, numberOfFrameTxPortGroups);
                    if (portsOfTxPortGroups != null)
                    {
                        for (int j = 0; j < portsOfTxPortGroups.Count; j++)
                        {
                            var frameTxPortGroup = new PDIRFrameTxPortGroups();
                            frameTxPortGroup.SetPorts(portsOfTxPortGroups[j]);
                            // Only the first Tx port group carries the frame's Local flag.
                            if (j == 0)
                            {
                                frameTxPortGroup.Local = cytatoFrameData.Local;
                            }

                            frameDataMain.AddPortData(frameTxPortGroup);
                        }
                    }
                    frameDataMainList.Add(frameDataMain);
                }
            }
            return frameDataMainList;
        }

        /// <summary>
        /// Ports 0 to 7 go to group 0. Higher ports use port / 8, so ports 8 to 15 go to group 1
        /// and port 16 to group 2. A port whose group index is not below
        /// numberOfTxPortGroups throws ArgumentOutOfRangeException.
        /// </summary>
        private static List<List<int>> SplitPortsToTxPortGroups(IList<int> ports, int numberOfTxPortGroups)
        {
            var portsOfTxPortGroups = new List<List<int>>();
            for (int i = 0; i < numberOfTxPortGroups; i++)
            {
                var ports_i = new List<int>();
                portsOfTxPortGroups.Add(ports_i);
            }

            foreach (int port in ports)
            {
                if (port < 8)
                {
                    portsOfTxPortGroups[0].Add(port);
                }
                else
                {
                    int portIndex = port / 8;
                    portsOfTxPortGroups[portIndex].Add(port);
                }
            }

            return portsOfTxPortGroups;
        }

        private static int GetNumberOfTxPortGroups(IConfigBase interfaceSubmodule)
        {
            // The count of port modules on the interface sets the size. For example, 4 ports give
            // 1 group, 8 give (1/8)+2 = 2, 15 give (8/8)+2 = 3, and 23 give (16/8)+2 = 4.
            int numberOfTxPortGroups = NavigationUtilities.GetPortModulesCore(((IConfigObject)interfaceSubmodule.ConfigObject).CoreObject).Count;
            /*
             * SDB 2008: 
             * The Transmit range of ports is split into Reserved range (Byte 2...7) 
             * and Optional range (Byte 8...(Maximum length /8 -1))
             * This means that numberOfTxPortGroups must always be >=2, if at least 8
             * ports have been configured.
             */

            if (numberOfTxPortGroups >= 8)
            {
                numberOfTxPortGroups = ((numberOfTxPortGroups - 7) / 8) + 2;
            }
            else
            {
                numberOfTxPortGroups = 1;
            }

            return numberOfTxPortGroups;
        }

        /// <summary>
        /// Finds the smallest and largest frame ID among the interface's SDB 2008 frame blocks. For
        /// example, IDs 1024, 256 and 1800 give start 256 and end 1800.
        /// </summary>
        internal static void GetStartEndOfReqFrameIDsList(IConfigBase interfaceSubmodule, out int startOfReqFrameID, out int endOfReqFrameID)
        {
            if (interfaceSubmodule == null)
                throw new System.ArgumentNullException("interfaceSubmodule");

            // If there is no sync domain, no extension or no frame, these starting values are
            // returned unchanged. Start 65535 above end 0 then marks that no frame ID was found.
            startOfReqFrameID = 65535;
            endOfReqFrameID = 0;
            IConfigBase syncDomainObject = NavigationUtilities.GetSyncDomainOfInterface(interfaceSubmodule);
            if (syncDomainObject == null)
            {
                return;
            }
            IAcfSyncDomain syncDomain = ((IConfigObject)syncDomainObject).AcfManager.GetAcfByName("AcfSyncDomain") as IAcfSyncDomain;
            if (syncDomain == null)
            {
                return;
            }

            List<ICytatoOutputFrame> frameBlocks = syncDomain.GetSDB2008FrameBlocks(interfaceSubmodule.ConfigObject);

            foreach (ICytatoOutputFrame cytatoFrameData in frameBlocks)
            {
                if (cytatoFrameData.FrameID < startOfReqFrameID)
                    startOfReqFrameID = cytatoFrameData.FrameID;
                if (cytatoFrameData.FrameID > endOfReqFrameID)
                    endOfReqFrameID = cytatoFrameData.FrameID;
            }
        }

        /// <summary>
        /// Copies the red and orange begin/end times for one port, looked up by its PnPortNumber,
        /// from the sync domain results. It returns an empty list when there is no sync domain or
        /// no extension.
        /// </summary>
        private static List<PDIRBeginEndAssignment> GetPDIRBeginEndAssignments(IConfigBase interfaceSubmodule, IConfigBase port)
        {
            var pdirBeginEndAssgmntList = new List<PDIRBeginEndAssignment>();
            int portNumber = port.AttributeAccess.GetAnyAttribute<int>("PnPortNumber", new AttributeAccessCode(), 0);

            IConfigBase syncDomainObject = NavigationUtilities.GetSyncDomainOfInterface((IConfigObject)interfaceSubmodule.ConfigObject);
            if (syncDomainObject == null)
            {
                return pdirBeginEndAssgmntList;
            }
            IAcfSyncDomain syncDomain = ((IConfigObject)syncDomainObject).AcfManager.GetAcfByName("AcfSyncDomain") as IAcfSyncDomain;
            if (syncDomain != null)
            {
                List<ICytatoOutputBeginEndAssignment> beginEndAssgmntList = syncDomain.GetSDB2008BeginEndAssignmentBlocks(interfaceSubmodule.ConfigObject, portNumber);
                if (beginEndAssgmntList != null)
                {
                    foreach (ICytatoOutputBeginEndAssignment cytatoFrameAssgmnt in beginEndAssgmntList)
                    {
                        var frameBeginEndAssignment = new PDIRBeginEndAssignment();

                        frameBeginEndAssignment.RX_RedPeriodBegin = cytatoFrameAssgmnt.RX_RedPeriodBegin;
                        frameBeginEndAssignment.RX_OrangePeriodBegin = cytatoFrameAssgmnt.RX_OrangePeriodBegin;
                        frameBeginEndAssignment.RX_RedOrangePeriodEnd = cytatoFrameAssgmnt.RX_RedOrangePeriodEnd;

                        frameBeginEndAssignment.TX_RedPeriodBegin = cytatoFrameAssgmnt.TX_RedPeriodBegin;
                        frameBeginEndAssignment.TX_OrangePeriodBegin = cytatoFrameAssgmnt.TX_OrangePeriodBegin;
                        frameBeginEndAssignment.TX_RedOrangePeriodEnd = cytatoFrameAssgmnt.TX_RedOrangePeriodEnd;

                        pdirBeginEndAssgmntList.Add(frameBeginEndAssignment);
                    }
                }
                else
                {
                    // A null result from the sync domain gives one all-zero assignment instead of
                    // an empty list. An empty result list still gives an empty output.
                    pdirBeginEndAssgmntList.Add(GetEmptyBeginEndAssignment());
                }
            }

            return pdirBeginEndAssgmntList;
        }

        /// <summary>
        /// Gives a begin/end assignment with every RX and TX time set to 0.
        /// </summary>
        private static PDIRBeginEndAssignment GetEmptyBeginEndAssignment()
        {
            var beginEndAssignment = new PDIRBeginEndAssignment();
            beginEndAssignment.RX_RedPeriodBegin = 0;
            beginEndAssignment.RX_OrangePeriodBegin = 0;
            beginEndAssignment.RX_RedOrangePeriodEnd = 0;

            beginEndAssignment.TX_RedPeriodBegin = 0;
            beginEndAssignment.TX_OrangePeriodBegin = 0;
            beginEndAssignment.TX_RedOrangePeriodEnd = 0;
            return beginEndAssignment;
        }

        /// <summary>
        /// Builds one phase assignment for each phase from 1 to MaxReductionRatio for the given
        /// port, and fills gaps with a dummy entry built from dummyAssignmentIndex. The out flag
        /// reports whether such a dummy entry is used or referenced.
        /// </summary>
        private static List<PDIRPhaseAssignment> GetPDIRPhaseAssignments(IConfigBase interfaceSubmodule, IConfigBase port, out bool dummyAssignmentNeeded, int dummyAssignmentIndex)
        {
            dummyAssignmentNeeded = false;
            var pdirPhaseAssgmntList = new List<PDIRPhaseAssignment>();

            IConfigBase syncDomainObject = NavigationUtilities.GetSyncDomainOfInterface((IConfigObject)interfaceSubmodule.ConfigObject);
            if (syncDomainObject == null)
            {
                return pdirPhaseAssgmntList;
            }
            IAcfSyncDomain syncDomain = ((IConfigObject)syncDomainObject).AcfManager.GetAcfByName("AcfSyncDomain") as IAcfSyncDomain;
            if (syncDomain == null)
            {
                return pdirPhaseAssgmntList;
            }
            int portNumber = port.AttributeAccess.GetAnyAttribute<int>("PnPortNumber", new AttributeAccessCode(), 0);

            List<ICytatoOutputPhaseAssignment> phaseAssgmntList = syncDomain.GetSDB2008PhaseAssignmentBlocks(interfaceSubmodule.ConfigObject, portNumber);
            if (phaseAssgmntList == null)
            {
                // A null result gives one empty assignment built with index 0. The dummy flag
                // stays false in that case.
                pdirPhaseAssgmntList.Add(GetEmptyPhaseAssignment(0));
                return pdirPhaseAssgmntList;
            }

            // Sorting by phase is required: BinarySearch below only finds correct matches in a
            // list sorted in ascending order.
            phaseAssgmntList.Sort(delegate(ICytatoOutputPhaseAssignment assignment1, ICytatoOutputPhaseAssignment assignment2) 
                { return assignment1.Phase.CompareTo(assignment2.Phase); });

            var phases = new List<int>(phaseAssgmntList.Count);
            foreach (ICytatoOutputPhaseAssignment cytatoPhaseAssgmnt in phaseAssgmntList)
            {
                phases.Add(cytatoPhaseAssgmnt.Phase);
            }

            // Example: with MaxReductionRatio 4 and phases {1, 3}, the output is real, dummy,
            // real, dummy, and dummyAssignmentNeeded becomes true. If a phase appears twice, only
            // one of its entries is used.
            for (int i = 1; i <= syncDomain.SlcAndCytatoResults.MaxReductionRatio; i++)
            {
                int foundIndex = phases.BinarySearch(i);
                if (foundIndex >= 0)
                {
                    ICytatoOutputPhaseAssignment cytatoPhaseAssgmnt = phaseAssgmntList[foundIndex];
                    var framePhaseAssignment = new PDIRPhaseAssignment();

                    // The RX_Phase and TX_Phase fields are always written as 0, whatever phase the
                    // entry stands for.
                    framePhaseAssignment.RX_Phase = 0;
                    framePhaseAssignment.RX_ReservedEnd = cytatoPhaseAssgmnt.RX_ReservedEnd;
                    framePhaseAssignment.RX_OrangeBegin = cytatoPhaseAssgmnt.RX_OrangeBegin;
                    framePhaseAssignment.RX_ReservedBegin = cytatoPhaseAssgmnt.RX_ReservedBegin;

                    framePhaseAssignment.TX_Phase = 0;
                    framePhaseAssignment.TX_ReservedEnd = cytatoPhaseAssgmnt.TX_ReservedEnd;
                    framePhaseAssignment.TX_OrangeBegin = cytatoPhaseAssgmnt.TX_OrangeBegin;
                    framePhaseAssignment.TX_ReservedBegin = cytatoPhaseAssgmnt.TX_ReservedBegin;

                    pdirPhaseAssgmntList.Add(framePhaseAssignment);

                    // The dummy entry is also needed when a real entry's reserved end points at
                    // the dummy index, even if no phase is missing.
                    if (framePhaseAssignment.RX_ReservedEnd == dummyAssignmentIndex || framePhaseAssignment.TX_ReservedEnd == dummyAssignmentIndex)
                        dummyAssignmentNeeded = true;
                }
                else
                {
                    dummyAssignmentNeeded = true;
                    pdirPhaseAssgmntList.Add(GetEmptyPhaseAssignment(dummyAssignmentIndex));
                }
            }
            return pdirPhaseAssgmntList;
        }

        /// <summary>
        /// Only controller and device kinds are checked; any other kind is reported as not
        /// synchronized. The adjusted sync role of the IO controller or IO device decides the
        /// result.
        /// </summary>
        internal static bool IsSynchronized(IConfigBase interfaceSubmodule, AttributeValues.PnInterfaceType interfaceType)
        {
            ICoreObject deviceRoot = null;
            if (interfaceType == AttributeValues.PnInterfaceType.Controller)
            {
                deviceRoot = NavigationUtilities.GetIOController(interfaceSubmodule.ConfigObject.CoreObject);
            }
            else if (interfaceType == AttributeValues.PnInterfaceType.Device)
            {
                deviceRoot = NavigationUtilities.GetIODevice(interfaceSubmodule.ConfigObject.CoreObject);
            }
            else
            {
                return false;
            }

            if (deviceRoot != null && PnAttributeUtility.GetAdjustedSyncRole(deviceRoot) != AttributeValues.PnIrtSyncRole.NotSynchronized)
                return true;

            return false;
        }

        /// <summary>
        /// Gives NonRTClass when the interface is not synchronized as a device or has no frame
        /// data. It gives RTClass3 only when the first frame is class 3, and RTClass1 otherwise.
        /// </summary>
        internal static AttributeValues.PnRtClass GetRtClassfromFrameDataList(IConfigBase interfaceSubmodule)
        {
            if (!IsSynchronized(interfaceSubmodule, AttributeValues.PnInterfaceType.Device))
            {
                return AttributeValues.PnRtClass.NonRTClass;
            }

            List<IPnFrameData> cycleControlFrameList = NavigationUtilities.GetPnFrameDataListOfIODevice((IConfigObject)NavigationUtilities.GetIODevice(interfaceSubmodule.ConfigObject.CoreObject).GetConfigObject(), false);
            if (cycleControlFrameList == null || cycleControlFrameList.Count <= 0)
                return AttributeValues.PnRtClass.NonRTClass;

            if (cycleControlFrameList[0].FrameClass != (long)AttributeValues.PnIoFrameClass.Class3)
                return AttributeValues.PnRtClass.RTClass1;


            return AttributeValues.PnRtClass.RTClass3;

        }

        /// <summary>
        /// Extension form for an IO device connector: a null connector or an unsynchronized sync
        /// role gives NonRTClass. After that, the first frame's class decides, as in the method
        /// above.
        /// </summary>
        internal static AttributeValues.PnRtClass GetRtClassfromFrameDataListOf(this ICoreObject ioDeviceConnector)
        {
            if (ioDeviceConnector == null)
                return AttributeValues.PnRtClass.NonRTClass;

            if (PnAttributeUtility.GetAdjustedSyncRole(ioDeviceConnector) == AttributeValues.PnIrtSyncRole.NotSynchronized)
                return AttributeValues.PnRtClass.NonRTClass;

            List<IPnFrameData> cycleControlFrameList = NavigationUtilities.GetPnFrameDataListOfIODevice((IConfigObject)ioDeviceConnector.GetConfigObject(), false);
            if (cycleControlFrameList == null || cycleControlFrameList.Count <= 0)
                return AttributeValues.PnRtClass.NonRTClass;

            if (cycleControlFrameList[0].FrameClass != (long)AttributeValues.PnIoFrameClass.Class3)
                return AttributeValues.PnRtClass.RTClass1;


            return AttributeValues.PnRtClass.RTClass3;

        }

        /// <summary>
        /// Reads the stored PnIoFrameClass attribute instead of frame data. For a synchronized
        /// device, a missing attribute counts as Unknown and so gives RTClass1.
        /// </summary>
        internal static AttributeValues.PnRtClass GetRtClass(IConfigObject interfaceSubmodule)
        {
            if (!IsSynchronized(interfaceSubmodule, AttributeValues.PnInterfaceType.Device))
            {
                return AttributeValues.PnRtClass.NonRTClass;
            }

            object rtClass = AttributeUtilities.GetAttribute(NavigationUtilities.GetIODevice(interfaceSubmodule.ConfigObject.CoreObject), "Siemens.Welrator.HwConfiguration.Model.IPersistentExpandoData", "PnIoFrameClass");
            int rtClassInt = rtClass != null ? System.Convert.ToInt32(rtClass) : (int) AttributeValues.PnIoFrameClass.Unknown;
            if (rtClassInt != (int)AttributeValues.PnIoFrameClass.Class3)
                return AttributeValues.PnRtClass.RTClass1;

            return AttributeValues.PnRtClass.RTClass3;
        }

        /// <summary>
        /// True only for a synchronized interface whose protocol set includes Irt. Devices are
        /// checked against the common sync protocols, and controllers against their own supported
        /// protocols.
        /// </summary>
        internal static bool IsRTSync(IConfigBase interfaceSubmodule, AttributeValues.PnInterfaceType interfaceType)
        {
            if (IsSynchronized(interfaceSubmodule, interfaceType))
            {
                if (interfaceType == AttributeValues.PnInterfaceType.Device)
                {
                    if (GetCommonSyncProtocols(interfaceSubmodule).Contains(AttributeValues.PnIrtSupportedSyncProtocols.Irt))
                        return true;
                }
                else
                {
                    if (GetSuppSyncProtocols(interfaceSubmodule).Contains(AttributeValues.PnIrtSupportedSyncProtocols.Irt))
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// As <see cref="IsSynchronized(IConfigBase, AttributeValues.PnInterfaceType)"/>, for the interface kinds
        /// of the SDB: the controller side (controller, central, outgoing, sync master) is checked on the IO
        /// controller, every other kind on the IO device.
        /// </summary>
        internal static bool IsSynchronized(IConfigBase interfaceSubmodule, Siemens.Welrator.HwConfiguration.Basics.Utilities.PnInterfaceType interfaceType)
        {
            return IsSynchronized(interfaceSubmodule, ToControllerOrDevice(interfaceType));
        }

        /// <summary>As <see cref="IsRTSync(IConfigBase, AttributeValues.PnInterfaceType)"/>, for the interface kinds of the SDB.</summary>
        internal static bool IsRTSync(IConfigBase interfaceSubmodule, Siemens.Welrator.HwConfiguration.Basics.Utilities.PnInterfaceType interfaceType)
        {
            return IsRTSync(interfaceSubmodule, ToControllerOrDevice(interfaceType));
        }

        /// <summary>
        /// Seven controller-side kinds map to Controller. Every other value, including any later
        /// value added to the enum, maps to Device.
        /// </summary>
        private static AttributeValues.PnInterfaceType ToControllerOrDevice(Siemens.Welrator.HwConfiguration.Basics.Utilities.PnInterfaceType interfaceType)
        {
            switch (interfaceType)
            {
                case Siemens.Welrator.HwConfiguration.Basics.Utilities.PnInterfaceType.Controller:
                case Siemens.Welrator.HwConfiguration.Basics.Utilities.PnInterfaceType.Ctrl:
                case Siemens.Welrator.HwConfiguration.Basics.Utilities.PnInterfaceType.IOController:
                case Siemens.Welrator.HwConfiguration.Basics.Utilities.PnInterfaceType.Central:
                case Siemens.Welrator.HwConfiguration.Basics.Utilities.PnInterfaceType.PnOutgoingInterface:
                case Siemens.Welrator.HwConfiguration.Basics.Utilities.PnInterfaceType.SyncMaster:
                case Siemens.Welrator.HwConfiguration.Basics.Utilities.PnInterfaceType.SyncMasterSubdomain:
                    return AttributeValues.PnInterfaceType.Controller;
                default:
                    return AttributeValues.PnInterfaceType.Device;
            }
        }

        /// <summary>
        /// Compares the stored highest sync class number with the numeric value of
        /// PnSyncRole.Master. A missing attribute reads as 0.
        /// </summary>
        internal static bool IsControllerIrtTop(IConfigBase interfaceSubmodule)
        {
            uint irtHighestSyncClass = interfaceSubmodule.AttributeAccess.GetAnyAttribute<uint>("PnIrtHighestSyncClass", new AttributeAccessCode(), 0);
            return irtHighestSyncClass == (uint)Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues.PnSyncRole.Master;
        }
        #endregion
    }
}
