/*
 * Gathers and edits the data behind a grid of media redundancy (MRP) ring participants, with one
 * row per interface submodule or per MRP instance of it. Rows come from a given domain ring or
 * from an IO system's controller and head-module devices; each row is built by reading the station
 * name, instance number, domain, role and selected ring ports. The Subnet property and the
 * optional domain ring set in the constructor are shared by all lookups, and instance numbers
 * above zero switch every read and write from plain interface attributes to per-instance objects.
 * The remaining methods validate a chosen role, write roles, ring ports and domain membership back
 * to the persistence, and supply combo-box values and read-only flags.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ReleaseManagement;
using Siemens.Automation.UI.Controls.Grid;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement;
using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.MultipleMrp;
using Siemens.Welrator.HwConfiguration.PNFunctions.MultipleMrp;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement
{
    /// <summary>
    /// Object that wraps all BusinessLogic calls needed by the ring participants grid.
    /// </summary>
    internal class DomainRingParticipantsGridBLWrapper
    {
        /// <summary>
        /// Set only by the constructor that takes a domain ring, so it stays null when the
        /// subnet-only constructor is used; GetRingParticipantsData enumerates it and
        /// GetMrpInstanceNumber hands it on as a core collection.
        /// </summary>
        IConfigObjectCollection m_DomainRing;

        /// <summary>
        /// Gets the subnet (PROFINET subnet or IO system configuration object).
        /// </summary>
        public IConfigBase Subnet { get; private set; }

        /// <summary>
        /// Construtor for clicked MRP Domain
        /// </summary>
        public DomainRingParticipantsGridBLWrapper(IConfigBase subnet, IConfigObjectCollection domainRing)
        {
            if (subnet == null)
            {
                throw new ArgumentNullException("subnet");
            }
            if (domainRing == null)
            {
                throw new ArgumentNullException("domainRing");
            }
            this.m_DomainRing = domainRing;
            this.Subnet = subnet;
        }

        /// <summary>
        /// constructor for navigation to interface
        /// </summary>
        public DomainRingParticipantsGridBLWrapper(IConfigBase subnet)
        {
            if (subnet == null)
            {
                throw new ArgumentNullException("subnet");
            }

            this.Subnet = subnet;
        }

        /// <summary>
        /// Gets the data for the ring participants grid.
        /// </summary>
        /// <returns>The data for the ring participants grid.</returns>
        public List<DomainRingParticipantsGridData> GetRingParticipantsData()
        {
            List<DomainRingParticipantsGridData> elements = new List<DomainRingParticipantsGridData>();
            // Each member of the domain ring gives exactly one row, built with the instance number
            // derived by GetMrpInstanceNumber.
            foreach (IConfigBase interfaceSubmodule in m_DomainRing)
            {
                elements.Add(CreateDomainsRingsParticipantsData(interfaceSubmodule));
            }

            return elements;
        }

        /// <summary>
        /// Builds rows for navigation from an IO system or from a single interface; a null source
        /// yields an empty list.
        /// </summary>
        public List<DomainRingParticipantsGridData> GetIoSystemParticipantsData(IConfigBase source)
        {
            List<DomainRingParticipantsGridData> elements = new List<DomainRingParticipantsGridData>();
            if (source == null)
            {
                return elements;
            }

           
            Subtype configObjectSubtype = Subtype.Get(source);
            // A source is handled as an IO system only when its subtype is both a bus system and
            // an IO system; otherwise it is treated as a single interface submodule.
            if (configObjectSubtype == null || !(configObjectSubtype.BusSystem && configObjectSubtype.IOSystem))
            {
                // Only an active PROFINET interface submodule gives a row here, named by the
                // virtual station name of the device node above it rather than by module names.
                if (AttributeUtilities.IsActiveProfinetInterfaceSubmodule(source))
                {
                    IConfigObject deviceItem = NavigationUtilities.GetNode(source, Siemens.Welrator.HwConfiguration.Basics.SmartConfigAccess.NodeType.Device);
                    elements.Add(this.CreateDomainsRingsParticipantsDataForIODevicesGrid(deviceItem, source));
                }
            }
            else
            {
                // The IO controller row comes first: the master's parent is the object handed on
                // to row creation, and a missing master or parent simply adds no row.
                IConfigBase master = source.LinkAccess.GetLinkedObject(MastersystemData.Master);

                if (master != null)
                {
                    IConfigBase parentDevice = master.LinkAccess.GetLinkedObject(DeviceItemData.Parent);
                    if (parentDevice != null)
                    {
                        elements.Add(this.CreateDomainsRingsParticipantsData(parentDevice));
                    }
                }



                IConfigObjectCollection headModuleCollection = source.LinkAccess.GetObjectCollection(MastersystemData.HeadModules);

                if (headModuleCollection != null)
                {
                    //Head Modules
                    foreach (IConfigBase headModule in headModuleCollection)
                    {
                        IConfigBase headModuleParent = headModule.LinkAccess.GetLinkedObject(DeviceItemData.Parent);

                        if (headModuleParent != null)
                        {
                            // PnMrpMaxInstances decides how many rows a head-module device
                            // contributes; for example, a value of 2 adds two rows with instance
                            // numbers 1 and 2, while 0 or 1 adds one row whose instance is derived
                            // automatically.
                            int mrpInstanceCount = headModuleParent.ConfigObject.AttributeAccess.GetAnyAttribute<int>("PnMrpMaxInstances");
                            if (mrpInstanceCount <= 1)
                            {
                                elements.Add(this.CreateDomainsRingsParticipantsData(headModuleParent));
                            }
                            else
                            {
                                for (int singleInstanceCount = 1; singleInstanceCount <= mrpInstanceCount; singleInstanceCount++)
                                {
                                    // Passing the loop counter as instanceNumber skips the
                                    // automatic instance lookup, so each row reads the data of
                                    // that one instance.
                                    elements.Add(this.CreateDomainsRingsParticipantsData(headModuleParent, singleInstanceCount));
                                }
                            }
                        }
                    }
                }

            }
            return elements;
        }

        /// <summary>
        /// Creates the ring participants grid data for an interface submodule.
        /// </summary>
        public DomainRingParticipantsGridData CreateDomainsRingsParticipantsData(IConfigBase interfaceSubmodule, int instanceNumber = -1)
        {
            IConfigBase headModule = NavigationUtilities.GetContainer(interfaceSubmodule);
            string stationDeviceNames = GetStationDeviceNames(interfaceSubmodule, headModule);
            // -1 is the default that marks an automatically derived instance; any other value,
            // including 0, is used as given.
            int instanceNr = (instanceNumber == -1) ? GetMrpInstanceNumber(interfaceSubmodule) : instanceNumber;

            // With instance number 0 or below no instance object is fetched, and the domain and
            // role are then read from the interface submodule itself.
            ICoreObject instanceObject = GetInstanceObject(interfaceSubmodule, instanceNr);
            IConfigBase mrpDomain = GetMrpDomain(interfaceSubmodule, instanceObject);

            PnMrpRole mrpRole = GetMrpRole(interfaceSubmodule, instanceObject.GetConfigObject());

            List<IConfigBase> ringPorts = GetSelectedPortsOfInstance(interfaceSubmodule, instanceNr);

            // The row constructor throws when no MRP domain was found, so every participant passed
            // here must already belong to a domain.
            return new DomainRingParticipantsGridData(stationDeviceNames, instanceNr, mrpDomain, mrpRole,
                                               ringPorts, interfaceSubmodule, headModule);
        }

        /// <summary>
        /// Differs from CreateDomainsRingsParticipantsData only in taking the row name from the
        /// PnNameOfStationVirtual attribute of the given object and in always deriving the instance
        /// number.
        /// </summary>
        public DomainRingParticipantsGridData CreateDomainsRingsParticipantsDataForIODevicesGrid(IConfigObject source, IConfigBase interfaceSubmodule)
        {
            IConfigBase headModule = NavigationUtilities.GetContainer(interfaceSubmodule);
            string stationDeviceNames = source.AttributeAccess.GetAnyAttribute<string>("PnNameOfStationVirtual");
            int instanceNr = GetMrpInstanceNumber(interfaceSubmodule);

            ICoreObject instanceObject = GetInstanceObject(interfaceSubmodule, instanceNr);
            IConfigBase mrpDomain = GetMrpDomain(interfaceSubmodule, instanceObject);

            PnMrpRole mrpRole = GetMrpRole(interfaceSubmodule, instanceObject.GetConfigObject());

            List<IConfigBase> ringPorts = GetSelectedPortsOfInstance(interfaceSubmodule, instanceNr);

            return new DomainRingParticipantsGridData(stationDeviceNames, instanceNr, mrpDomain, mrpRole,
                                               ringPorts, interfaceSubmodule, headModule);
        }

        #region Reading metaData


        internal string GetStationDeviceNames(IConfigBase interfaceSubmodule, IConfigBase headModule)
        {
            if (interfaceSubmodule == null)
            {
                throw new ArgumentNullException("interfaceSubmodule");
            }
            if (headModule == null)
            {
                throw new ArgumentNullException("headModule");
            }

            // Joins the container name and the interface name with a dot, for example "Device_1"
            // and "IF1" give "Device_1.IF1".
            return headModule.GetName() + @"." + interfaceSubmodule.GetName();
        }

        /// <summary>
        /// Returns 0 unless the interface offers multiple MRP instances; 0 then steers callers to
        /// the single-instance attributes.
        /// </summary>
        internal int GetMrpInstanceNumber(IConfigBase interfaceSubmodule)
        {
            int instanceNr = 0;
            if (interfaceSubmodule.AreMultipleInstancesAvailable())
            {
                // The ring members are converted to a core collection first; when no domain ring
                // was given the conversion yields an empty collection.
                instanceNr = MultipleMrpUtilities.GetInstanceNumberWithFallback(this.Subnet, this.ConvertToCoreObjectCollection(this.m_DomainRing), interfaceSubmodule);
            }
            return instanceNr;
        }

        /// <summary>
        /// Convenience overloads that derive the instance number and instance object and delegate
        /// to the private lookups below.
        /// </summary>
        internal PnMrpRole GetMrpRole(IConfigBase interfaceSubmodule)
        {
            int instanceNr = GetMrpInstanceNumber(interfaceSubmodule);

            ICoreObject instanceObject = GetInstanceObject(interfaceSubmodule, instanceNr);
            return GetMrpRole(interfaceSubmodule, instanceObject.GetConfigObject());
        }

        internal IConfigBase GetMrpDomain(IConfigBase interfaceSubmodule)
        {
            int instanceNr = GetMrpInstanceNumber(interfaceSubmodule);

            ICoreObject instanceObject = GetInstanceObject(interfaceSubmodule, instanceNr);
            return GetMrpDomain(interfaceSubmodule, instanceObject);
        }

        internal IConfigBase GetMrpDomain(IConfigBase interfaceSubmodule, int mrpInstanceNumber)
        {
            ICoreObject instanceObject = GetInstanceObject(interfaceSubmodule, mrpInstanceNumber);
            return GetMrpDomain(interfaceSubmodule, instanceObject);
        }

        #endregion

        #region Validation

        /// <summary>
        /// Checks a role typed into the grid against the roles of all participants of the domain,
        /// counting the new value in place of the edited interface's stored role.
        /// </summary>
        internal bool SecondLevelValidatonMrpRolePA(IConfigObject mediaRedDomain, IConfigObject ifSubmodule, object inputValue, IErrorInfo errorInfo)
        {
            if (ifSubmodule == null)
            {
                throw new ArgumentNullException("ifSubmodule");
            }
            if (errorInfo == null)
            {
                throw new ArgumentNullException("errorInfo");
            }
            // A missing value or domain returns false without touching errorInfo, and so does a
            // domain without an AcfMediaRedDomain below.
            if (inputValue == null || mediaRedDomain == null)
            {
                return false;
            }

            PnMrpRole mrpRole = (PnMrpRole)inputValue;

            AcfMediaRedDomain domain = mediaRedDomain.AcfManager.GetAcfByName("AcfMediaRedDomain") as AcfMediaRedDomain;
            if (domain == null)
            {
                return false;
            }

            List<PnMrpRole> roles = new List<PnMrpRole>();

            // Get Role from participants
            foreach (IConfigObject participant in domain.Participants)
            {
                // The edited interface contributes only the new role, once; every other
                // participant contributes the stored role of each of its instances in this domain,
                // so one device may add several roles.
                if (participant == ifSubmodule)
                {
                    roles.Add(mrpRole);
                }
                else
                {
                    var instances = MultipleMrpDataUtilities.GetParticipantInstanceNumbersFromDomain(mediaRedDomain.ConfigObject.CoreObject, participant.ConfigObject);
                    foreach (var singleInstance in instances)
                    {
                        roles.Add(participant.ConfigObject.GetMultipleRole(singleInstance));
                    }
                }
            }

            // count the roles        
            int counterManager = roles.Count(role => role.Equals(PnMrpRole.Manager));
            // ManagerAndAutoMrpOperation and AutomaticMrpManager are counted together as automatic
            // managers, separate from plain Manager.
            int counterManagerAuto = roles.Count(role => role.Equals(PnMrpRole.ManagerAndAutoMrpOperation) || role.Equals(PnMrpRole.AutomaticMrpManager));
            int counterClient = roles.Count(role => role.Equals(PnMrpRole.Client));


            // check whether there are more than one manager if the value is Manager
            if (counterManager > 1 && mrpRole == PnMrpRole.Manager)
            {
                errorInfo.ErrorState = ErrorState.Error;
                errorInfo.ErrorDescription = PNFunctions.Msg_Mrp_MoreThanOneManager;
                return true;
            }

            // check whether there are one manager already, and the new role is not Client
            if (counterManager == 1 && counterManagerAuto != 0 && mrpRole != PnMrpRole.Client)
            {
                errorInfo.ErrorState = ErrorState.Error;
                errorInfo.ErrorDescription = PNFunctions.Msg_Mrp_ManagerAndManagerAuto;
                return true;
            }

            // No Manager available, and the new role is Client
            if (counterClient > 0 && counterManager == 0 && counterManagerAuto == 0 && mrpRole == PnMrpRole.Client)
            {
                errorInfo.ErrorState = ErrorState.Error;
                errorInfo.ErrorDescription = PNFunctions.Msg_Mrp_NoManager;
                return true;
            }

            // Returns true once the roles have been counted, whether or not an error was recorded;
            // the outcome of the check is carried by errorInfo.
            return true;
        }

        #endregion

        #region Writing metaData

        internal void AdjustMrpRoleInPersistency(ICoreObject hardwareObject, object value)
        {
            if (hardwareObject == null)
            {
                throw new ArgumentNullException("hardwareObject");
            }
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            // Parsing the string form with ignoreCase accepts either a PnMrpRole value or its name
            // in any letter case; an unknown name makes Enum.Parse throw.
            PnMrpRole role = (PnMrpRole)Enum.Parse(typeof(PnMrpRole), value.ToString(), true);
            this.SetPnMrpRoleInPersistency(hardwareObject, role);
            // Setting the role to None also switches MRP diagnosis off; the success flags of both
            // writes are ignored.
            if (role == PnMrpRole.None)
            {
                this.SetPnMrpDiagnosisInPersistency(hardwareObject, false);
            }
        }

        internal void AdjustMultipleMrpRoleInPersistency(ICoreObject hardwareObject, int multipleInstance, object value)
        {
            IConfigBase interfaceSubmodule = hardwareObject.GetConfigObject();

            // Instance numbers 0 and 1 fall back to the plain PnMrpRole attribute only while
            // multiple instances are not active on the interface.
            if (multipleInstance < 2 && !MultipleMrpUtilities.AreMultipleInstancesActive(interfaceSubmodule, 0))
            {
                AdjustMrpRoleInPersistency(hardwareObject, value);
                return;
            }

            PnMrpRole role = (PnMrpRole)Enum.Parse(typeof(PnMrpRole), value.ToString(), true);

            // Otherwise the role is written per instance through the MRP instance helper obtained
            // from the working context's domain management provider.
            var multipleMrpData = interfaceSubmodule.GetWorkingContext().DlcResolver.Get<IHwcnDomainManagementProvider>().GetDomainManagementFeature<IMrpInstanceHelperInternal>();
            multipleMrpData.SetMrpRole(role, hardwareObject, multipleInstance);

        }

        /// <summary>
        /// Moves the selected ring port from currentRingPort to toBeSetRingPort on one interface; a
        /// null currentRingPort is allowed, but the other two ports are required.
        /// </summary>
        internal void AdjustMrpRingPortInPersistency(IConfigObject interfaceSubmodule, ICoreObject currentRingPort,
                                                      ICoreObject toBeSetRingPort, ICoreObject otherRingPort)
        {
            if (interfaceSubmodule == null)
            {
                throw new ArgumentNullException("interfaceSubmodule");
            }
            if (toBeSetRingPort == null)
            {
                throw new ArgumentNullException("toBeSetRingPort");
            }
            if (otherRingPort == null)
            {
                throw new ArgumentNullException("otherRingPort");
            }

            // Names are compared in the short form without device and interface name, matching
            // GetPortNameWithoutDeviceNameAndInterfaceName in the loop.
            string currentName = (currentRingPort == null) ? String.Empty : currentRingPort.GetConfigObject().GetName();
            string toBeSetName = toBeSetRingPort.GetConfigObject().GetName();
            string otherName = otherRingPort.GetConfigObject().GetName();

            var code = new AttributeAccessCode();

            // One pass over all ports both clears the old selection and sets the new one, so a
            // port matching both names ends up selected because the set follows the clear.
            foreach (IConfigObject port in interfaceSubmodule.GetPortModules())
            {
                if (port.GetPortNameWithoutDeviceNameAndInterfaceName() == currentName)
                {
                    port.ConfigObject.AttributeAccess.SetAnyAttribute<bool>("PnMrpIsSelectedRingPort", false);
                }
                if (port.GetPortNameWithoutDeviceNameAndInterfaceName() == toBeSetName)
                {
                    port.ConfigObject.AttributeAccess.SetAnyAttribute<bool>("PnMrpIsSelectedRingPort", true);
                }


                // The other ring port is marked selected only if it is also flagged as a default
                // ring port, which keeps a second selected port in place after the swap.
                if (port.AttributeAccess.GetAnyAttribute<bool>("PnMrpIsDefaultRingPort", code.GetNew()) &&
                    port.GetPortNameWithoutDeviceNameAndInterfaceName() == otherName)
                {
                    port.AttributeAccess.SetAnyAttribute<bool>("PnMrpIsSelectedRingPort", true);
                }
            }
        }

        internal void AdjustMultipleMrpRingPortInPersistency(IConfigObject interfaceSubmodule, int mutipleInstanceNr, ICoreObject currentRingPort,
                                                             ICoreObject toBeSetRingPort)
        {
            if (interfaceSubmodule == null)
            {
                throw new ArgumentNullException("interfaceSubmodule");
            }
            if (toBeSetRingPort == null)
            {
                throw new ArgumentNullException("toBeSetRingPort");
            }

            // This uses the name without the device name, and the loop below compares it with
            // port names built the same way.
            string currentName = (currentRingPort == null) ? String.Empty : currentRingPort.GetConfigObject().GetPortNameWithoutDeviceName();
            string toBeSetName = toBeSetRingPort.GetConfigObject().GetPortNameWithoutDeviceName();

            // A non-zero instance stores the ring port per instance; instance 0 instead moves the
            // PnMrpIsDefaultRingPort flag between ports rather than the selected flag.
            if (mutipleInstanceNr != 0)
            {
                MultipleMrpUtilities.SetRingPortOfInstance(interfaceSubmodule, currentName, toBeSetName, mutipleInstanceNr);
            }
            else
            {
                foreach (IConfigObject port in interfaceSubmodule.GetPortModules())
                {
                    if (port.GetPortNameWithoutDeviceName() == currentName)
                    {
                        port.ConfigObject.AttributeAccess.SetAnyAttribute<bool>("PnMrpIsDefaultRingPort", false);
                    }
                    if (port.GetPortNameWithoutDeviceName() == toBeSetName)
                    {
                        port.ConfigObject.AttributeAccess.SetAnyAttribute<bool>("PnMrpIsDefaultRingPort", true);
                    }
                }
            }
        }

        #endregion

        #region Context help

        /// <summary>
        /// Builds combo-box entries showing each port's short name with its core object as value; a
        /// null predicate keeps every port.
        /// </summary>
        internal IList<NamedValue> GetFilteredRingPortComboBoxValues(IConfigBase interfaceSubmodule, Func<ICoreObject, bool> predicate = null)
        {
            if (interfaceSubmodule == null)
            {
                throw new ArgumentNullException("interfaceSubmodule");
            }

            var portCollection = interfaceSubmodule.GetPortModules();
            var availablePmTypes = new List<NamedValue>();
            foreach (IConfigBase module in portCollection)
            {
                var portName = ((IConfigObject)module.ConfigObject).GetPortNameWithoutDeviceNameAndInterfaceName();

                if (predicate == null || predicate(module.CoreObject))
                {
                    availablePmTypes.Add(new NamedValue(new MultiLanguageString(portName), module.CoreObject));
                }
            }
            return availablePmTypes;
        }

        /// <summary>
        /// Returns true when the ring port combo box must be read-only; interfaces with multiple
        /// instances available are always editable.
        /// </summary>
        internal bool EvaluateRingPortComboBoxReadOnlyFlag(IConfigBase ifSubmodule, IConfigBase ringPort1, IConfigBase ringPort2)
        {
            if (ifSubmodule == null)
            {
                throw new ArgumentNullException("ifSubmodule");
            }

            if (ifSubmodule.AreMultipleInstancesAvailable())
            {
                return false;
            }

            // With no ring ports selected the box stays editable only if PnMrpSupported could be
            // read and is true.
            if (ringPort1 == null && ringPort2 == null)
            {
                var code = new AttributeAccessCode();
                var mrpSupported = ifSubmodule.AttributeAccess.GetAnyAttribute<bool>("PnMrpSupported", code);
                if (!(code.IsOkay && mrpSupported))
                {
                    return true;
                }
            }
            else
            {
                var mrpPorts = ifSubmodule.GetMrpCapablePortsOfInterface();
                // With a selected port there is nothing to choose when the interface has at most
                // two MRP-capable ports, for example 2 ports gives read-only while 3 gives
                // editable.
                if (mrpPorts.Count <= 2)
                {
                    return true;
                }
            }
            return false;
        }

        internal void SetMultipleMrpdomainofInterfaceInPersistency(IConfigBase interfaceSubmodule, object value, int instanceNumber)
        {
            IConfigBase medRedDomain = value as IConfigBase;
            // Searches the domains of the given domain's parent for an MRP domain with the same
            // Name attribute.
            var domains = medRedDomain.LinkAccess.ParentObject.LinkAccess.GetLinkedObjects(SubnetData.Domains, null);
            foreach (IConfigBase dom in domains)
            {
                if (dom.AttributeAccess.GetAnyAttribute<byte>("PnDomainType") == Convert.ToByte(PnDomainType.Mrp) &&
                    dom.AttributeAccess.GetAnyAttribute<string>("Name") == medRedDomain.AttributeAccess.GetAnyAttribute<string>("Name"))
                {
                    // On a match the participant is added, with its instance number, through the
                    // ACF of the given domain; a missing ACF ends the search with nothing added.
                    var mrpDomain = medRedDomain.AcfManager.GetSingleAcfByInterface(typeof(AcfMediaRedDomain)) as AcfMediaRedDomain;
                    if (mrpDomain == null)
                    {
                        break;
                    }
                    mrpDomain.AddMRPParticipant(interfaceSubmodule, instanceNumber);

                    return;
                }
            }
        }


        internal void SetMrpDomainOfInterfaceInPersistency(IConfigBase interfaceSubmodule, object value)
        {
            IConfigBase mediaRedDomain = value as IConfigBase;

            // Does nothing when either argument is missing, when value is not a config object or
            // when the domain has no media redundancy ACF.
            if (mediaRedDomain != null && interfaceSubmodule != null)
            {
                var mediaRedDomainAcf = mediaRedDomain.AcfManager.GetSingleAcfByInterface(typeof(IAcfMediaRedDomain)) as IAcfDomain;
                if (mediaRedDomainAcf != null)
                {
                    mediaRedDomainAcf.AddInterfaceSubmodule(interfaceSubmodule);
                }
            }

        }

        /// <summary>
        /// Lists every MRP domain of the subnet by name, with the domain object as value; without a
        /// domain management ACF or domain dictionary the list is empty.
        /// </summary>
        public List<NamedValue> GetAllMrpDomain()
        {
            var acfDomainManagement = Subnet.AcfManager.GetSingleAcfByInterface(typeof(IAcfDomainManagement)) as IAcfDomainManagement;
            IDictionary<string, IConfigBase> mrpDomains = acfDomainManagement?.GetDomainsOfType(PnDomainType.Mrp);
            var values = new List<NamedValue>();
            if (mrpDomains != null)
            {
                foreach (var mrpDomain in mrpDomains)
                {
                    values.Add(new NamedValue((MultiLanguageString)mrpDomain.Key, mrpDomain.Value));
                }
            }

            return values;
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Reads PnInstanceMrpRole from the instance object when one is given, otherwise PnMrpRole
        /// from the interface, and casts the stored number to PnMrpRole.
        /// </summary>
        private PnMrpRole GetMrpRole(IConfigBase interfaceSubmodule, IConfigObject instanceObject)
        {
            PnMrpRole mrpRole;
            if (instanceObject != null)
            {
                mrpRole = (PnMrpRole)instanceObject.AttributeAccess.GetAnyAttribute<uint>("PnInstanceMrpRole");
            }
            else
            {
                mrpRole = (PnMrpRole)interfaceSubmodule.AttributeAccess.GetAnyAttribute<uint>("PnMrpRole");
            }

            return mrpRole;
        }

        /// <summary>
        /// Without an instance object the interface's own media redundancy domain is used; with
        /// one, the domain is reached through the instance's DomainInstanceToDomain link searched
        /// upwards and converted back to a config object.
        /// </summary>
        private IConfigBase GetMrpDomain(IConfigBase interfaceSubmodule, ICoreObject instanceObject)
        {
            IConfigBase mrpDomain = null;
            if (instanceObject == null)
            {
                mrpDomain = interfaceSubmodule.GetMediaRedundancyDomainOfInterface();
            }
            else
            {
                ICoreObject coreMrpDomain = instanceObject.GetLinkedObject(DomainInstanceData.DomainInstanceToDomain, GetLinkedObjectsFlags.GoUp);
                mrpDomain = interfaceSubmodule.HwcnBasicsFacade.GetConfigObject(coreMrpDomain);
            }

            return mrpDomain;
        }



        internal List<IConfigBase> GetSelectedPortsOfInstance(IConfigBase interfaceSubmodule, int mrpInstanceNumber)
        {
            var ringPorts = new List<IConfigBase>();

            // Instance numbers above 0 read the ports stored for that instance; 0 or below calls
            // the interface's GetSelectedRingPorts method by name.
            if (mrpInstanceNumber > 0)
            {
                var instanceHandler = new MultipleMrpInterfaceSubmoduleHandler(interfaceSubmodule);
                ringPorts = instanceHandler.GetSelectedPortsOfInstance(mrpInstanceNumber);
            }
            else
            {
                var methodData = interfaceSubmodule.HwcnBasicsFacade.CreateMethodData();
                methodData.Name = "GetSelectedRingPorts";
                interfaceSubmodule.ConfigObject.BaseActions.CallMethod(methodData);
                // The method returns its ports in the SelectedRingPorts argument; a null result
                // leaves the list empty.
                var ringPortList = (IConfigObjectCollection)methodData.Arguments["SelectedRingPorts"];

                if (ringPortList != null)
                {
                    foreach (IConfigObject port in ringPortList)
                    {
                        ringPorts.Add(port.ConfigObject);
                    }
                }
            }

            return ringPorts;
        }

        internal ICoreObject GetInstanceObject(IConfigBase interfaceSubmodule, int instanceNumber)
        {
            ICoreObject instanceObject = null;
            // Returns null for instance numbers 0 or below, which callers treat as the
            // single-instance case.
            if (instanceNumber > 0)
            {
                MultipleMrpInterfaceSubmoduleHandler instancehandler = new MultipleMrpInterfaceSubmoduleHandler(interfaceSubmodule);
                instanceObject = instancehandler.GetInstanceOfInterface(instanceNumber);
            }
            return instanceObject;
        }

        private ICoreObjectCollection ConvertToCoreObjectCollection(IConfigObjectCollection collection)
        {
            // The collection is created by the subnet's persistence and stays empty for a null
            // input.
            ICoreObjectCollection coreCollection = this.Subnet.CoreObject.Persistence.CreateCoreObjectCollection();

            if (collection != null)
            {
                foreach (IConfigBase conObj in collection)
                {
                    coreCollection.Add(conObj.CoreObject);
                }
            }
            return coreCollection;
        }

        private bool SetPnMrpRoleInPersistency(ICoreObject hardwareObject, PnMrpRole role)
        {
            return hardwareObject.GetConfigObject().AttributeAccess.SetAnyAttribute<uint>("PnMrpRole", (uint)role).IsOkay;
        }

        private bool SetPnMrpDiagnosisInPersistency(ICoreObject hardwareObject, bool value)
        {
            return hardwareObject.GetConfigObject().AttributeAccess.SetAnyAttribute<bool>("PnMrpDiagnosis", value).IsOkay;
        }

        #endregion

        /// <summary>
        /// Immutable row of the ring participants grid; the constructor rejects null for every
        /// reference argument except the role, which is a value.
        /// </summary>
        internal class DomainRingParticipantsGridData
        {
            public string StationDeviceNames { get; private set; }

            public int MrpInstance { get; private set; }

            public IConfigBase MrpDomain { get; private set; }

            public PnMrpRole MrpRole { get; private set; }

            public IConfigBase MrpRingport1 { get; private set; }

            public IConfigBase MrpRingport2 { get; private set; }

            public IConfigBase InterfaceSubmodule { get; private set; }

            public IConfigBase HeadModule { get; private set; }

            public DomainRingParticipantsGridData(string stationDeviceNames, int mrpInstance, IConfigBase mrpDomain, PnMrpRole mrpRole, List<IConfigBase> selectedPorts, IConfigBase interfaceSubmodule, IConfigBase headModule)
            {
                if (stationDeviceNames == null)
                {
                    throw new ArgumentNullException("stationDeviceNames");
                }
                if (mrpDomain == null)
                {
                    throw new ArgumentNullException("mrpDomain");
                }
                if (selectedPorts == null)
                {
                    throw new ArgumentNullException("selectedPorts");
                }
                if (interfaceSubmodule == null)
                {
                    throw new ArgumentNullException("interfaceSubmodule");
                }
                if (headModule == null)
                {
                    throw new ArgumentNullException("headModule");
                }

                StationDeviceNames = stationDeviceNames;
                MrpInstance = mrpInstance;
                MrpDomain = mrpDomain;
                MrpRole = mrpRole;
                // Only the first two selected ports are kept as ring port 1 and 2; missing ones
                // become null and any further ports are dropped.
                MrpRingport1 = selectedPorts.Count > 0 ? selectedPorts[0] : null;
                MrpRingport2 = selectedPorts.Count > 1 ? selectedPorts[1] : null;
                InterfaceSubmodule = interfaceSubmodule;
                HeadModule = headModule;
            }
        }
    }


}
