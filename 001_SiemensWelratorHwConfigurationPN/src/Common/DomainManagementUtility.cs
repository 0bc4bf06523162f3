using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.SmartConfigAccess;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions;
using Siemens.Welrator.HwConfiguration.PNFunctions.AttributeMembers;
using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement;
using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Cytato;
using Siemens.Welrator.HwConfiguration.PNFunctions.MultipleMrp;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common
{
    #region Class DomainManagementUtility
    /// <summary>
    /// Sammelklasse für statische Zusatzfunktionen, die für das ACF Domain-Management benötigt werden.
    /// </summary>
    internal static class DomainManagementUtility
    {
        /// <summary>
        /// Returns a collection with all senders and receivers of Mrpd frames.
        /// </summary>
        /// <param name="participants">Collection of all IO devices in the subnet which have to be checked as endnodes for Mrpd</param>
        /// <returns></returns>
        internal static IConfigObjectCollection GetMrpdEndNodes(IConfigObjectCollection participants)
        {
            // Returns null, not an empty collection, for null or empty input; callers must handle
            // null. The first participant is used only as a factory for the result collection.
            if (participants == null || participants.Count == 0)
            {
                return null;
            }
            IConfigObjectCollection retVal = participants[0].HwcnBasicsFacade.CreateConfigObjectCollection(null, false);
            // Union removes duplicates, so a device that appears as sender or receiver for several
            // controllers or frames is added only once. Union is lazy, so the Cytato computation
            // runs when the sequence is enumerated below.
            IEnumerable<IConfigBase> allCytatosMrpdReceivers = new List<IConfigBase>();
            foreach (IConfigBase interfaceSubmodule in participants)
            {
                // A participant whose controller cannot be resolved is skipped and adds nothing to
                // the result.
                IConfigBase controllerInterfaceSubmodule = GetControllerInterfaceSubmodule(interfaceSubmodule);
                if (controllerInterfaceSubmodule != null)
                {
                    allCytatosMrpdReceivers = allCytatosMrpdReceivers.Union(CollectSendersReceiversOfMrpdFrames(interfaceSubmodule, controllerInterfaceSubmodule, participants));
                }
            }
            foreach (IConfigBase retObject in allCytatosMrpdReceivers)
            {
                retVal.Add(retObject);
            }
            return retVal;
        }

        /// <summary>
        /// Will return the IO devices of a given interface which might be receivers of a Mrpd frame, by computing the Cytatos.
        /// </summary>
        /// <param name="interfaceSubmodule">controller or device interface submodule who has Mrpd frames</param>
        /// <param name="controllerInterfaceSubmodule">usually the controller interface submodule, even if it is an Mrpd frame of an IO device</param>
        /// <param name="participants">Collection of all IO devices in the subnet which have to be checked as endnodes for Mrpd</param>
        /// <returns></returns>
        private static IEnumerable<IConfigBase> CollectSendersReceiversOfMrpdFrames(IConfigBase interfaceSubmodule, IConfigBase controllerInterfaceSubmodule, IConfigObjectCollection participants)
        {
            IEnumerable<IConfigBase> interfaceSubmodulesAsMrpdReceiver = new List<IConfigBase>();
            foreach (IPnFrameData pnFrameDataOfInterface in GetPnFrameDataListFromInterfaceSubmodule(interfaceSubmodule))
            {
                if (IsMrpdFrame(pnFrameDataOfInterface))
                {
                    interfaceSubmodulesAsMrpdReceiver = interfaceSubmodulesAsMrpdReceiver.Union(CollectSendersReceiversOfFrame(interfaceSubmodule, controllerInterfaceSubmodule, participants, pnFrameDataOfInterface));
                }
            }
            return interfaceSubmodulesAsMrpdReceiver;
        }

        /// <summary>
        /// Checks if the given frame is an Mrpd frame.
        /// </summary>
        /// <param name="frameData"></param>
        /// <returns></returns>
        private static bool IsMrpdFrame(IPnFrameData frameData)
        {
            // An MRPD frame has a FrameID in 0x700..0xFFF inclusive and a non-zero redundant frame
            // ID; both conditions must hold.
            return frameData.FrameID >= 0x700 && frameData.FrameID <= 0xFFf && frameData.RedundantFrameID != 0;
        }

        /// <summary>
        /// Gets the list of pn frame data from the interface submodule. If the interface submodule is an IODevice interface
        /// submodule, the pn frame data are alternatively queried at the IODevice.
        /// </summary>
        /// <param name="interfaceSubmodule">The interface submodule.</param>
        /// <returns></returns>
        private static IList<IPnFrameData> GetPnFrameDataListFromInterfaceSubmodule(IConfigBase interfaceSubmodule)
        {
            List<IPnFrameData> frameDataList = new List<IPnFrameData>();

            // add all IPnFrameData instances of the interface submodule or of the IODevice
            if (AttributeUtilities.IsControllerInterfaceSubmodule(interfaceSubmodule) &&
                !AttributeUtilities.IsIDevice(interfaceSubmodule))
            {

                List<IPnFrameData> pnFrameDataList = NavigationUtilities.GetPnFrameDataListOfController(interfaceSubmodule);
                if (pnFrameDataList != null)
                {
                    frameDataList.AddRange(pnFrameDataList);
                }
            }
            else
            {
                IConfigBase ioSystem = NavigationUtilities.GetIOSystemFromIODeviceInterfaceSubmodule(interfaceSubmodule);
                IConfigBase ioDevice = NavigationUtilities.GetIODevice(interfaceSubmodule, ioSystem != null ? ioSystem.CoreObject : null);
                List<IPnFrameData> frameList = null;
                if (ioDevice != null)
                {
                    frameList = NavigationUtilities.GetPnFrameDataListOfIODevice(ioDevice, true, null);
                }
                if (frameList != null)
                {
                    frameDataList.AddRange(frameList);
                }
            }
            return frameDataList;
        }

        /// <summary>
        /// Collect all sender and receivers of a frame that belongs to a controllerInterfaceSubmodule. 
        /// Since SyncDomains now can be global, the controllerInterfaceSubmodule isn't restricted
        /// to the one, that is at hand. 
        /// </summary>
        /// <param name="interfaceSubmodule"></param>
        /// <param name="controllerInterfaceSubmodule"></param>
        /// <param name="participants"></param>
        /// <param name="frameData"></param>
        /// <returns></returns>
        private static IEnumerable<IConfigBase> CollectSendersReceiversOfFrame(IConfigBase interfaceSubmodule, IConfigBase controllerInterfaceSubmodule, IConfigObjectCollection participants, IPnFrameData frameData)
        {
            IConfigObject syncDomain = NavigationUtilities.GetSyncDomainOfInterface(interfaceSubmodule);
            // With no sync domain, or no AcfSyncDomain on it, the method returns an empty list.
            // Sender and receiver computation needs the sync domain.
            AcfSyncDomain acfSyncDomain = (syncDomain == null ? null : syncDomain.AcfManager.GetAcfByName("AcfSyncDomain")) as AcfSyncDomain;

            // The mapping is built from all participants on every call, because the sync domain
            // may span controllers other than the one at hand.
            Dictionary<int, List<int>> interfaceAndIODeviceMapping = CytatoHelper.BuildInterfaceAndIODeviceMapping(participants);
            IList<IConfigBase> allCytatosMrpdReceivers = new List<IConfigBase>();
            if (acfSyncDomain != null)
            {
                // find all Cytatos that are potential receivers of an Mrp redundant frame
                // sender/receivers must be calculated relative to the controller
                IConfigBase senderInterfaceSubmodule = CytatoHelper.GetSenderOfFrame(frameData, acfSyncDomain, controllerInterfaceSubmodule, interfaceAndIODeviceMapping);
                IConfigObjectCollection receivingInterfaces = CytatoHelper.GetReceiversOfFrame(frameData, acfSyncDomain, controllerInterfaceSubmodule, interfaceAndIODeviceMapping);

                if (senderInterfaceSubmodule != null)
                {
                    allCytatosMrpdReceivers.Add(senderInterfaceSubmodule);
                }
                if (receivingInterfaces != null)
                {
                    foreach (IConfigBase receivingInterface in receivingInterfaces)
                    {
                        allCytatosMrpdReceivers.Add(receivingInterface);
                    }
                }
            }
            return allCytatosMrpdReceivers;
        }

        /// <summary>
        /// Gets the interface submodule of the controller from the given interface submodule
        /// </summary>
        /// <param name="interfaceSubmodule"></param>
        /// <returns></returns>
        private static IConfigBase GetControllerInterfaceSubmodule(IConfigBase interfaceSubmodule)
        {
            // An I-device is treated as an IO device here, so its controller is resolved through
            // the IO connector and not by returning the interface itself.
            if (AttributeUtilities.IsControllerInterfaceSubmodule(interfaceSubmodule) && !AttributeUtilities.IsIDevice(interfaceSubmodule))
            {
                return interfaceSubmodule;
            }
            // No null check is done before GetConfigObject; an IO device without a resolvable
            // controller depends on what that extension does with null.
            return NavigationUtilities.GetIOControllerFromIODevice(interfaceSubmodule.CoreObject).GetConfigObject();
        }

        /// <summary>
        /// Gets the type of the domain.
        /// </summary>
        /// <param name="domain">The domain.</param>
        /// <returns>The type of the domain.</returns>
        internal static PnDomainType GetDomainType(IConfigBase domain)
        {
            return (PnDomainType)domain.AttributeAccess.GetAnyAttribute<byte>(SmartConfigAttributes.PnDomainType, new AttributeAccessCode(), (byte)PnDomainType.None);
        }

        /// <summary>
        /// Gets all domains of specified type without child domains.
        /// </summary>
        /// <param name="interfaceSubmodule">The interface submodule.</param>
        /// <param name="domainType">Type of the domain.</param>
        /// <returns>
        /// Dictionary of domains that attached to <see param="interfaceSubmodule" /> item.
        /// </returns>
        internal static IDictionary<string, ICoreObject> GetDomainsOfTypeFromInterface(ICoreObject interfaceSubmodule, PnDomainType domainType)
        {
            IDictionary<string, ICoreObject> allDomains = new Dictionary<string, ICoreObject>();
            foreach (ICoreObject domain in GetDomainsOfTypeForInterfaceEnumerator(interfaceSubmodule, domainType))
            {
                string name = AttributeUtilities.GetName(domain);
                // Dictionary.Add throws if two domains of the same type have the same name on one
                // interface.
                allDomains.Add(name, domain);
            }
            return allDomains;
        }

        /// <summary>
        /// Gets all relevant domains for interface.
        /// </summary>
        /// <param name="interfaceSubmodule">The interface submodule.</param>
        /// <param name="requiredDomainType">Desired domain type.</param>
        /// <returns>
        /// Required domain of provided type.
        /// </returns>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Justified")]
        private static IEnumerable<ICoreObject> GetDomainsOfTypeForInterfaceEnumerator(ICoreObject interfaceSubmodule, PnDomainType requiredDomainType)
        {
            ICoreObjectCollection allDomains = interfaceSubmodule.GetLinkedObjects(DeviceItemData.Domains);

            foreach (ICoreObject currentDomain in allDomains)
            {
                byte domainPnType = (byte)PnDomainType.None;
                // A domain whose type attribute cannot be read is skipped, even if its default
                // would match.
                CoreAttributeAccess.AccessCode errorCode = CoreAttributeAccess.GetAttribute(currentDomain, SmartConfigAttributes.PnDomainType, (string)null, out domainPnType, (byte)PnDomainType.None, true);

                if ((errorCode == CoreAttributeAccess.AccessCode.Okay) && (domainPnType == (int)requiredDomainType))
                {
                    yield return currentDomain;
                }
            }
        }

        /// <summary>
        /// Queries the Xdd on IsMrpSupported.
        /// </summary>
        /// <param name="interfaceSubmodule">The interface submodule.</param>
        /// <returns></returns>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Justified")]
        internal static bool IsMrpNormManagerAutoSupported(IConfigBase interfaceSubmodule)
        {
            bool retVal = false;
            // The method returns true if any enumerated MRP role parses to the norm manager auto
            // role. Enum.Parse throws on a value that is not a PnMrpRole name.
            ICompositeAttribute pnMrpRoleValues = interfaceSubmodule.AttributeAccess.GetAnyAttribute<ICompositeAttribute>("Xdd:PnMrpRole/Enumerated", new AttributeAccessCode(), null);
            if (pnMrpRoleValues == null || pnMrpRoleValues.Children == null) return retVal;
            foreach (ICompositeAttribute value in pnMrpRoleValues.Children)
            {
                if ((PnMrpRole)Enum.Parse(typeof(PnMrpRole), value.Value, true) == PnMrpRole.MrpNormManagerAutoSupported)
                {
                    retVal = true;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Queries the Xdd on IsMrpSupported for Manager aut.
        /// </summary>
        /// <param name="interfaceSubmodule">The interface submodule.</param>
        /// <returns></returns>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Justified")]
        internal static bool IsMrpManagerAutoSupported(IConfigBase interfaceSubmodule)
        {
            // Unlike the norm variant, this check first requires PnMrpSupported to be true;
            // without it the role list is not consulted.
            if (!interfaceSubmodule.AttributeAccess.GetAnyAttribute<bool>(SmartConfigAttributes.PnMrpSupported, new AttributeAccessCode(), false)) return false;
            bool retVal = false;
            ICompositeAttribute pnMrpRoleValues = interfaceSubmodule.AttributeAccess.GetAnyAttribute<ICompositeAttribute>("Xdd:PnMrpRole/Enumerated", new AttributeAccessCode(), null);
            if (pnMrpRoleValues == null || pnMrpRoleValues.Children == null) return retVal;
            foreach (ICompositeAttribute value in pnMrpRoleValues.Children)
            {
                if ((PnMrpRole)Enum.Parse(typeof(PnMrpRole), value.Value, true) == PnMrpRole.MrpManagerAutoSupported)
                {
                    retVal = true;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Returns the zero-based number of the given MRP domain name.
        /// </summary>
        /// <param name="domain">The domain.</param>
        /// <param name="domainName">Name of the domain.</param>
        /// <returns>Number of domain (zero-based) or <c>-1</c> if domain is not found.</returns>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Justified")]
        internal static int GetNumberOfDomain(IConfigBase domain, string domainName)
        {
            // The index follows the enumeration order of the dictionary returned by the domain
            // management ACF, counting only domains of the same type as the given domain.
            IConfigBase subnet = domain.LinkAccess.ParentObject;
            if (subnet != null)
            {
                IAcfDomainManagement acfDomainManagement = subnet.AcfManager.GetAcfByName("AcfDomainManagement") as IAcfDomainManagement;
                IDictionary<string, IConfigBase> allMrpDomains = acfDomainManagement.GetDomainsOfType(GetDomainType(domain));

                int cntr = 0;
                foreach (KeyValuePair<string, IConfigBase> currentDomain in allMrpDomains)
                {
                    if (currentDomain.Key == domainName)
                    {
                        return cntr;
                    }
                    cntr++;
                }
            }

            return -1;
        }

        /// <summary>
        /// The help link 8715 is shared by both ring port columns. An unknown column yields a pair
        /// of empty strings.
        /// </summary>
        internal static KeyValuePair<string, string> GetTooltipForMrpDomainParticipants(string columnIdentifier)
        {
            string columnId = String.Empty;
            string tooltip = String.Empty;
            if (columnIdentifier == PNFunctions.Heading_MrpIoSystem) { columnId = "Heading_MrpIoSystem"; tooltip = "oh-hlp:CTHWC/8711"; }
            else if (columnIdentifier == PNFunctions.Heading_Station_DeviceNames) { columnId = "Heading_Station_DeviceNames"; tooltip = "oh-hlp:CTHWC/8712"; }
            else if (columnIdentifier == PNFunctions.Heading_MrpDomain) { columnId = "Heading_MrpDomain"; tooltip = "oh-hlp:CTHWC/8713"; }
            else if (columnIdentifier == PNFunctions.Heading_MrpRole) { columnId = "Heading_MrpRole"; tooltip = "oh-hlp:CTHWC/8714"; }
            else if (columnIdentifier == PNFunctions.Heading_MrpRingport1) { columnId = "Heading_MrpRingport1"; tooltip = "oh-hlp:CTHWC/8715"; }
            else if (columnIdentifier == PNFunctions.Heading_MrpRingport2) { columnId = "Heading_MrpRingport2"; tooltip = "oh-hlp:CTHWC/8715"; }
            else if (columnIdentifier == PNFunctions.Heading_MrpInstance) { columnId = "Heading_MrpInstance"; tooltip = "oh-hlp:CTHWC/8716"; }
            return new KeyValuePair<string, string>(columnId, tooltip);
        }

        /// <summary>
        /// Returns the active MRP domain name of a ring. In case of multiple instances the actual domain of the whole ring will be returned.
        /// </summary>
        /// <param name="ring">The ring.</param>
        /// <param name="mrpDomains">The domain.</param>
        /// <returns>The name of the MRP domain.</returns>
        [SuppressMessage("Microsoft.Performance", "CA1804:RemoveUnusedLocals", MessageId = "num", Justification = "Justified")]
        internal static string GetActualMrpDomainOfRing(IConfigObjectCollection ring, IList<IConfigBase> mrpDomains = null)
        {
            // "---" is the display value for an empty ring, for an unresolved instance, for too
            // few port interconnections, for a missing domain, or for participants spread over
            // several domains.
            string retVal = "---";
            IConfigBase actualMrpDomain = null;
            IConfigBase currentMrpDomain = null;
            foreach (IConfigBase intSubmodule in ring)
            {
                if (MultipleMrpUtilities.AreMultipleInstancesAvailable(intSubmodule))
                {
                    int maxInstances = intSubmodule.AttributeAccess.GetAnyAttribute<int>(SmartConfigAttributes.PnMrpMaxInstances, new AttributeAccessCode(), 0);
                    int instanceNum = MultipleMrpUtilities.GetInstanceNumberOfMultipleInterface(ring, intSubmodule, maxInstances);
                    bool enoughPortInterconnection = false;
                    enoughPortInterconnection = MultipleMrpUtilities.IsThereEnoughPortInterconnection(intSubmodule, instanceNum);
                    if (instanceNum == -1 || !enoughPortInterconnection)
                    {
                        return "---";
                    }
                    currentMrpDomain = MultipleMrpDataUtilities.GetDomainOfInstance(intSubmodule, instanceNum);
                }
                else
                {
                    currentMrpDomain = NavigationUtilities.GetMediaRedundancyDomainOfInterface(intSubmodule);
                }
                // Every interface in the ring must resolve to the same domain object; the
                // comparison is by reference.
                if (currentMrpDomain == null || (actualMrpDomain != null && actualMrpDomain != currentMrpDomain))
                {
                    return "---";
                }
                actualMrpDomain = currentMrpDomain;
                retVal = AttributeUtilities.GetName(actualMrpDomain);
            }
            // if the caller wants to get the list of the MRP domains
            if (mrpDomains != null)
            {
                mrpDomains.Add(actualMrpDomain);
            }
            return retVal;
        }

        /// <summary>
        /// Returns the active media redundancy domain of an interface.
        /// </summary>
        /// <param name="ring">The ring.</param>
        /// <param name="interfaceSubmodule">The interface submodule.</param>
        /// <returns></returns>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "Justified")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Justified")]
        internal static IConfigBase GetActiveMediaRedundancyDomainOfInterface(IConfigObjectCollection ring, IConfigObject interfaceSubmodule)
        {
            if (interfaceSubmodule == null)
            {
                throw new ArgumentNullException("interfaceSubmodule");
            }
            if (ring == null)
            {
                throw new ArgumentNullException("ring");
            }
            IConfigBase domain = null;
            if (MultipleMrpUtilities.AreMultipleInstancesAvailable(interfaceSubmodule))
            {
                int maxInstances = interfaceSubmodule.AttributeAccess.GetAnyAttribute<int>(SmartConfigAttributes.PnMrpMaxInstances, new AttributeAccessCode(), 0);
                // Unlike GetActualMrpDomainOfRing, an instance number of -1 is passed on
                // unchecked, and no port interconnection check is made.
                int instanceNum = MultipleMrpUtilities.GetInstanceNumberOfMultipleInterface(ring, interfaceSubmodule, maxInstances);
                domain = MultipleMrpDataUtilities.GetDomainOfInstance(interfaceSubmodule, instanceNum);
            }
            else
            {
                domain = NavigationUtilities.GetMediaRedundancyDomainOfInterface(interfaceSubmodule);
            }
            return domain;
        }

        /// <summary>Returns the number of sync masters of a sync domain.</summary>
        /// <param name="syncDomain">Sync domain</param>
        /// <returns>Number of sync master.</returns>
        internal static int GetNumberOfSyncMastersInSyncDomain(IConfigBase syncDomain)
        {
            return GetNumberOfSyncMastersInSyncDomain(syncDomain, false);
        }

        /// <summary>Returns the number of secondary sync masters of a sync domain.</summary>
        /// <param name="syncDomain">Sync domain</param>
        /// <returns>Number of secondary sync master.</returns>
        internal static int GetNumberOfSecondarySyncMastersInSyncDomain(IConfigBase syncDomain)
        {
            return GetNumberOfSyncMastersInSyncDomain(syncDomain, true);
        }

        /// <summary>
        /// Returns the number of sync masters of a sync domain.
        /// </summary>
        /// <param name="syncDomain">Sync domain</param>
        /// <param name="secondaryMasterNeeded">if set to <c>true</c> [secondary master needed].</param>
        /// <returns></returns>
        private static int GetNumberOfSyncMastersInSyncDomain(IConfigBase syncDomain, bool secondaryMasterNeeded)
        {
            if (syncDomain == null)
            {
                return 0;
            }
            int numberOfSyncMasters = 0;

            // obtain all IO devices and the controller that are inside the sync domain
            IConfigObjectCollection interfaceSubmodules = syncDomain.LinkAccess.GetObjectCollection((int)DomainData.InterfaceSubmodules);
            // accessCode is reset for each connector but is never read afterwards.
            AttributeAccessCode accessCode = new AttributeAccessCode();
            foreach (IConfigBase interfaceSubmodule in interfaceSubmodules)
            {
                List<ICoreObject> connectors = NavigationUtilities.GetIOConnectors(interfaceSubmodule.CoreObject);
                if (connectors != null)
                {
                    foreach (ICoreObject connector in connectors)
                    {
                        // Connectors of IO devices count only if they are linked to a master
                        // system. Other connectors, such as the controller's, always count.
                        if (!Utility.IsIODevice(connector.GetConfigObject()) || IsIOConnectorConnected(connector))
                        {
                            accessCode.Reset();
                            PnIrtSyncRole irtSyncRole = PnAttributeUtility.GetAdjustedSyncRole(connector);
                            // Primary counting includes Syncmaster and Syncmaster_Autosettings.
                            // Secondary counting includes only Syncmaster_Redundancy. The two
                            // counts never overlap.
                            if ((!secondaryMasterNeeded && (irtSyncRole == PnIrtSyncRole.Syncmaster || irtSyncRole == PnIrtSyncRole.Syncmaster_Autosettings)) ||
                                (secondaryMasterNeeded && irtSyncRole == PnIrtSyncRole.Syncmaster_Redundancy))
                            {
                                numberOfSyncMasters++;
                            }
                        }
                    }
                }
            }
            return numberOfSyncMasters;
        }

        /// <summary>
        /// Gets all Mrp rings of a specific subnet.
        /// </summary>
        /// <param name="subnet"></param>
        /// <param name="ringCount"></param>
        /// <returns></returns>
        internal static List<IConfigObjectCollection> GetMrpRingsOnSubnet(IConfigBase subnet, out int ringCount)
        {
            if (subnet != null)
            {
                // ringCount is 0 both when the subnet is null and when no rings are found. The
                // list is null in both of those cases as well.
                List<IConfigObjectCollection> mrpRings = PnTopologyUtilities.GetRings(NavigationUtilities.GetInterfacesOfSubnet(subnet));
                if (mrpRings == null)
                {
                    // no rings on subnet
                    ringCount = 0;
                }
                else
                {
                    ringCount = mrpRings.Count;
                }
                return mrpRings;
            }
            ringCount = 0;
            return null;
        }

        /// <summary>
        /// Checks the slaves outside the boundaries of sync domain.
        /// </summary>
        /// <param name="deviceInterface">The device interface.</param>
        /// <returns>
        /// return all interface submodules that are not accessible by SyncMaster
        /// </returns>
        internal static IEnumerable<IConfigBase> CheckSlavesOutsideOfTheBoundariesOfSyncDomain(IConfigBase deviceInterface)
        {
            if (deviceInterface == null)
            {
                yield break;
            }
            ICoreObject syncConnectorOfInterface = NavigationUtilities.GetSyncronizationRelevantConnector(deviceInterface);

            if (syncConnectorOfInterface == null)
            {
                yield break;
            }

            PnIrtSyncRole syncRole = PnAttributeUtility.GetAdjustedSyncRole(syncConnectorOfInterface);

            IConfigBase syncDomain = NavigationUtilities.GetSyncDomainOfInterface(deviceInterface);

            // Only a primary Syncmaster role triggers the search; redundant or autosettings
            // masters yield nothing. The yielded items are boundary port modules, not interfaces.
            if (syncDomain != null && syncRole == PnIrtSyncRole.Syncmaster)
            {
                List<IConfigBase> interfacesOutSide;
                List<IConfigBase> boundaryPorts;
                GetInterfacesOutsideOfTheBoundariesOfSyncDomain(deviceInterface, syncDomain, out interfacesOutSide, out boundaryPorts, true);

                foreach (IConfigBase slave in boundaryPorts)
                {
                    yield return slave;
                }
            }
        }

        /// <summary>
        /// Gets all the interface modules let from interface of sync master that are not member of the same sync domain.
        /// </summary>
        /// <param name="interfaceOfSyncMaster">Interface of the sync master.</param>
        /// <param name="syncDomain">The sync domain.</param>
        /// <param name="notAccessibleInterfaces">The not accessible interfaces.</param>
        /// <param name="boundaryPorts">The boundary ports.</param>
        /// <param name="onlySlaves">if set to <c>true</c> only interfaces that are slaves are collected.</param>
        /// <exception cref="System.ArgumentNullException">The parameter syncDomain is null.</exception>
        private static void GetInterfacesOutsideOfTheBoundariesOfSyncDomain(IConfigBase interfaceOfSyncMaster, IConfigBase syncDomain, out List<IConfigBase> notAccessibleInterfaces, out List<IConfigBase> boundaryPorts, bool onlySlaves)
        {
            if (syncDomain == null)
            {
                throw new ArgumentNullException("syncDomain");
            }

            // Interfaces without a sync-relevant connector or with role NotPresent are skipped.
            // Their ports are never inspected.
            ICollection<IConfigBase> allPortInterconnections = PnNavigationUtility.GetAccessiblePortInterconnectedIterfaces(interfaceOfSyncMaster);

            notAccessibleInterfaces = new List<IConfigBase>();
            boundaryPorts = new List<IConfigBase>();
            foreach (IConfigBase actualInterface in allPortInterconnections)
            {
                ICoreObject syncConnectorOfActualInterface = NavigationUtilities.GetSyncronizationRelevantConnector(actualInterface);
                if (syncConnectorOfActualInterface == null ||
                    PnAttributeUtility.GetAdjustedSyncRole(syncConnectorOfActualInterface) == PnIrtSyncRole.NotPresent)
                {
                    continue;
                }

                IConfigObjectCollection allPortModules = NavigationUtilities.GetPortModules(actualInterface);
                foreach (IConfigBase portModule in allPortModules)
                {
                    List<IConfigBase> partnerPorts = Utility.GetPartnerPorts(portModule);
                    if (partnerPorts.Count == 0)
                    {
                        continue;
                    }

                    foreach (IConfigBase partnerPort in partnerPorts)
                    {
                        IConfigBase interfaceOfPartnerPort = NavigationUtilities.GetInterfaceOfPort(partnerPort);
                        // Only partner ports whose interface lies in the same sync domain are
                        // considered. A boundary flag on such a link means the partner is cut off.
                        if (NavigationUtilities.GetSyncDomainOfInterface(interfaceOfPartnerPort) == NavigationUtilities.GetSyncDomainOfInterface(actualInterface))
                        {
                            AttributeAccessCode accessCode = new AttributeAccessCode();
                            bool boundaryFlag =
                                portModule.AttributeAccess.GetAnyAttribute<uint>(SmartConfigAttributes.PnIrtPortSyncDomainBoundary, accessCode, 0) ==
                                (uint)(PnIrtBoundaryFlag.IrtPortBoundary) && accessCode.IsOkay;

                            if (boundaryFlag)
                            {
                                // The variable is reused for the partner's connector, which
                                // shadows the actual interface's connector for the rest of the
                                // loop.
                                syncConnectorOfActualInterface = NavigationUtilities.GetSyncronizationRelevantConnector(interfaceOfPartnerPort);
                                if (syncConnectorOfActualInterface != null)
                                {
                                    PnIrtSyncRole syncRoleOfPartnerInterface = PnAttributeUtility.GetAdjustedSyncRole(syncConnectorOfActualInterface);
                                    // When onlySlaves is set, partners with role NotPresent are
                                    // excluded. A port is recorded once in boundaryPorts even if
                                    // it has several cut-off partners, but notAccessibleInterfaces
                                    // may contain duplicates.
                                    if ((syncRoleOfPartnerInterface != PnIrtSyncRole.NotPresent) || (!onlySlaves))
                                    {
                                        notAccessibleInterfaces.Add(interfaceOfPartnerPort);
                                        if (!boundaryPorts.Contains(portModule))
                                        {
                                            boundaryPorts.Add(portModule);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Without fragmentation a fixed 125000 is returned. With fragmentation the result is (20 +
        /// max(98, longest RTC1/2 frame)) * 80 plus the safety margin, but never below
        /// MaxMinYellowTime. Example: a longest frame of 200 gives (20 + 200) * 80 = 17600, plus
        /// the margin. Frames shorter than 98 are counted as 98, which gives at least 118 * 80 =
        /// 9440.
        /// </summary>
        public static uint GetYellowTime(IAcfSyncDomain acfSyncDomain)
        {
            if (!acfSyncDomain.IsFragmentationActive)
            {
                return 125000u;
            }

            return Math.Max(
                (20u +
                 Math.Max(98u, acfSyncDomain.SlcAndCytatoResults.MaxRTC12FrameLength)) *
                80u + acfSyncDomain.MaxYellowSafetyMargin,
                acfSyncDomain.MaxMinYellowTime);
        }

        /// <summary>
        /// The red period is limited by the cyclic bandwidth, the maximum red period length, and
        /// the send clock less both the yellow time and the minimum fragmentation time; the
        /// smallest wins. The subtractions are unsigned, so if yellowTime or minFragTime exceeds
        /// SendClock the result wraps to a huge value and the other limits decide.
        /// </summary>
        public static long GetMaxSizeRed(AcfSyncDomain acfSyncDomain)
        {
            uint yellowTime = GetYellowTime(acfSyncDomain);
            uint minFragTime = GetMinFragTime(acfSyncDomain);

            return Math.Min(acfSyncDomain.MaxBandwidthForCyclic,
                            Math.Min(acfSyncDomain.MaxRedPeriodLength,
                                    Math.Min(acfSyncDomain.SendClock - yellowTime, acfSyncDomain.SendClock - minFragTime)));
        }

        /// <summary>
        /// Without fragmentation the value is the largest frame start time + 121760 + the safety
        /// margin, but at least 125000. With fragmentation a fragment size of 256 is used for send
        /// clocks above 62500 and 128 otherwise, each scaled by 80. Example: a send clock of 125000
        /// gives 256 * 80 = 20480 on top of the start time and margin.
        /// </summary>
        public static uint GetMinFragTime(AcfSyncDomain acfSyncDomain)
        {
            uint minFragTime;
            if (!acfSyncDomain.IsFragmentationActive)
            {
                minFragTime = Math.Max(125000u,
                                       acfSyncDomain.MaxFrameStartTime + 121760u +
                                       acfSyncDomain.MaxYellowSafetyMargin);
            }
            else
            {
                uint maxFragmentTime = (uint)(acfSyncDomain.SendClock > 62500L
                                                  ? 256
                                                  : 128);

                minFragTime = acfSyncDomain.MaxFrameStartTime + maxFragmentTime * 80u +
                              acfSyncDomain.MaxYellowSafetyMargin;
            }

            return minFragTime;
        }

        internal static string GetItemNameForIOSystemGrid(ICoreObject interfaceSubmodule, ICoreObject deviceItem, ICoreObject iOSystem)
        {
            // When no controller is linked, the parent of the device item is used instead. If
            // neither exists, null is returned.
            ICoreObject ioController = interfaceSubmodule.GetLinkedObject(DeviceItemData.Controller);
            if ((ioController == null))
            {
                if ((deviceItem != null))
                {
                    ioController = deviceItem.GetParent();
                }
                if ((ioController == null))
                {
                    return null;
                }
            }

            // The format is "Controller.[CP.]Interface" without an IO system, or
            // "Controller.[CP.]IOSystem (position)" with one. The CP segment appears only if the
            // device item is a CP.
            System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder(AttributeUtilities.GetName(ioController));
            stringBuilder.Append(".");
            if (DeviceItemType.Get(deviceItem).Cp)
            {
                stringBuilder.Append(AttributeUtilities.GetName(deviceItem));
                stringBuilder.Append(".");
            }
            if ((iOSystem == null))
            {
                stringBuilder.Append(AttributeUtilities.GetName(interfaceSubmodule));
            }
            else
            {
                stringBuilder.Append(AttributeUtilities.GetName(iOSystem));
                stringBuilder.Append(" (");
                stringBuilder.Append(AttributeUtilities.GetPositionNumber(iOSystem));
                stringBuilder.Append(")");
            }

            return stringBuilder.ToString();
        }

        public static bool IsIOConnectorConnected(ICoreObject ioConnector)
        {
            if ((ioConnector == null))
            {
                return false;
            }

            // A connector counts as connected when it has a head-module-to-master-system link.
            return ((ioConnector.GetLinkedObject(DeviceItemData.HeadModuleToMastersystem) != null));
        }
        internal static int GetActiveMrpInstanceNum(IConfigObjectCollection participants)
        {
            AttributeAccessCode ac = new AttributeAccessCode();
            // A participant is counted when it supports MRP and its role is not None. ToList never
            // returns null, so the null branch never runs.
            var mrpParticipants = participants.Cast<IConfigBase>().
                                  Where(interfaceSubmodule => interfaceSubmodule.AttributeAccess.GetAnyAttribute<bool>(SmartConfigAttributes.PnMrpSupported, ac.GetNew(), false)).
                                  Where(interfaceSubmodule => interfaceSubmodule.AttributeAccess.GetAnyAttribute<uint>(SmartConfigAttributes.PnMrpRole, ac.GetNew(), 0) != (int)PnMrpRole.None).ToList();
            if (mrpParticipants == null)
            {
                return 0;
            }
            return mrpParticipants.Count();
        }
    }
    #endregion // Class DomainManagementUtility
}
