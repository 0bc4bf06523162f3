namespace Siemens.Welrator.HwConfiguration.PNFunctions.Mrp
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using _Interfaces = Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement._Interfaces;
    using BasicFacadeDll = Siemens.Welrator.HwConfiguration.Basics.Basics;
    using BasicServices = Siemens.Welrator.HwConfiguration.Basics.Utilities;
    using BasicUtilitiesDll = Siemens.Welrator.HwConfiguration.Basics.Utilities;
    using BusinessLogicDll = Siemens.Welrator.HwConfiguration.BusinessLogic;
    using ModelDll = Siemens.Welrator.HwConfiguration.Model;
    using PNFunctions = Siemens.Welrator.HwConfiguration.PNFunctions;
    using PNFunctionsDomainManagement = Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement;
    using PNFunctionsMultipleMrp = Siemens.Welrator.HwConfiguration.PNFunctions.MultipleMrp;

    /// <summary>
    /// Class which handle all tasks concerning of mrp domains. Create mrp domains and initialize there instances.
    /// </summary>
    public class MrpDomainConfigurator : _Interfaces.IMrpDomainConfigurator
    {
        #region Private Data Members
        private readonly List<BasicFacadeDll.IConfigObjectCollection> m_AllRingsOfNet = null;

        /// <summary>
        /// Facade for the Domain management
        /// </summary>
        private readonly IAcfDomainManagement m_AcfDomainManagement = null;

        // The selected ring
        private readonly BasicFacadeDll.IConfigObjectCollection m_Ring = null;
        private int m_FreeInstanceNumber = 0;

        // the multiple mrp interface which has free instances.
        private readonly BasicFacadeDll.IConfigBase m_MultipleMrpActiveInterface = null;
        #endregion // Private Data Members

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="MrpDomainConfigurator" /> class.
        /// </summary>
        /// <param name="rings">The rings.</param>
        /// <param name="currRing">The current ring.</param>
        /// <param name="subnet">The subnet.</param>
        public MrpDomainConfigurator(List<BasicFacadeDll.IConfigObjectCollection> rings, Automation.ObjectFrame.ICoreObjectCollection currRing, BasicFacadeDll.IConfigBase subnet)
        {
            if (subnet == null)
            {
                throw new ArgumentNullException("subnet");
            }

            if (currRing == null)
            {
                throw new ArgumentNullException("currRing");
            }

            // get the facade of the Domain Managment
            this.m_AcfDomainManagement = subnet.AcfManager.GetAcfByName("AcfDomainManagement") as PNFunctions.IAcfDomainManagement;

            // Build a separate collection so the caller's collection is never changed. Null
            // entries are dropped, so every later loop over m_Ring sees only real objects.
            this.m_Ring = subnet.HwcnBasicsFacade.CreateConfigObjectCollection(null, false);

            foreach (Automation.ObjectFrame.ICoreObject coreObject in currRing)
            {
                if (coreObject != null)
                {
                    this.m_Ring.AddCoreObject(coreObject);
                }
            }

            // This must be assigned before the next line, because
            // GetInterfaceWhichUsedByMultipleRings reads both m_Ring and m_AllRingsOfNet.
            this.m_AllRingsOfNet = rings ?? throw new ArgumentNullException("rings");
            // A null result means the ring is handled as a plain MRP ring.
            this.m_MultipleMrpActiveInterface = this.GetInterfaceWhichUsedByMultipleRings();
            // The real instance number is only set by CanConfigureRing in
            // AutoConfigMultipleMRPDomain.
            this.m_FreeInstanceNumber = 0;
        }
        #endregion // Constructors

        #region Public Methods

        /// <summary>
        /// Automatics the configure.
        /// </summary>
        /// <returns>true, if successfully</returns>
        public bool AutoConfig()
        {
            // At first, create multiple mrp domain if it possible. If not, create mrp domain.
            return this.AutoConfigMultipleMRPDomain() || this.AutoConfigMRPDomain();
        }
        #endregion // Methods

        #region Private Methods

        /// <summary>
        /// Automatics the configuration of multiple mrp domains.
        /// </summary>
        /// <returns>true, if successfully</returns>
        private bool AutoConfigMultipleMRPDomain()
        {
            if (this.m_MultipleMrpActiveInterface == null)
            {
                return false;
            }

            // check the configuration of the ring regarding instances and position of the multiple mrp interface
            if (!PNFunctionsMultipleMrp.MultipleMrpUtilities.CanConfigureRing(this.m_AllRingsOfNet, this.m_Ring, this.m_MultipleMrpActiveInterface, out this.m_FreeInstanceNumber))
            {
                return true;
            }

            // check the interfaces of the ring before selecting the ring ports.
            if (this.CheckAndPrepareRing())
            {
                return true;
            }

            // select the ring ports
            if (!this.SelectRingPorts(true))
            {
                return true;
            }

            // set the roles of the interfaces and the multiple mrp interface in the ring
            this.SetRolesOfMmrpRing();

            // multiple mrp domains creation is done
            return true;
        }

        /// <summary>
        /// Automatics the configuration for mrp domains
        /// </summary>
        /// <returns>true, if successfully</returns>
        private bool AutoConfigMRPDomain()
        {
            // check the configuration of the interfaces regarding there supported attributes
            if (!this.CheckInterfacesInRing())
            {
                return false;
            }

            // check if there is any manager in the ring to be able to close the ring.
            if (!this.CheckManagerOfRing())
            {
                return false;
            }

            // select the ring ports
            if (!this.SelectRingPorts(false))
            {
                return false;
            }

            // set the roles of the interfaces in the ring
            this.SetRolesOfMrpRing();

            // add all selected interfaces and the ring ports to a new mrp domain
            this.AddRingToNewMrpDomain();
            return true;
        }

        /// <summary>
        /// Gets the interface which used by multiple rings. all other ring interfaces must also contain this interface, to be true.
        /// </summary>
        /// <returns>the interface of the domain, which used by multiple rings.</returns>
        private BasicFacadeDll.IConfigBase GetInterfaceWhichUsedByMultipleRings()
        {
            BasicFacadeDll.IConfigBase multipleMrpActiveInterface = null;

            // get the IN interface of the ring.
            foreach (BasicFacadeDll.IConfigBase interfaceSubmodule in this.m_Ring)
            {
                if (multipleMrpActiveInterface == null)
                {
                    multipleMrpActiveInterface = this.GetMultipleMrpActiveInterface(interfaceSubmodule);
                }
                else
                {
                    // If the interface is not part of all mrp domains of the project it should have instance which are unused
                    foreach (BasicFacadeDll.IConfigObjectCollection otherRing in this.m_AllRingsOfNet)
                    {
                        // The current ring may itself be in m_AllRingsOfNet. It is skipped by
                        // content, not by reference.
                        if (!this.IsTheSameRing(otherRing, this.m_Ring) &&
                            otherRing.Contains(interfaceSubmodule) &&
                            !PNFunctionsMultipleMrp.MultipleMrpUtilities.AreMultipleInstancesAvailable(interfaceSubmodule))
                        {
                            return null;
                        }
                    }
                }
            }

            return multipleMrpActiveInterface;
        }

        /// <summary>
        /// Gets the multiple mrp interface. If the interface has active multiple instances or is used by another ring.
        /// </summary>
        /// <param name="interfaceSubmodule">The interface submodule to check.</param>
        /// <returns>the interface if it has active multiple instances or is used by another ring, otherwise null.</returns>
        private BasicFacadeDll.IConfigBase GetMultipleMrpActiveInterface(BasicFacadeDll.IConfigBase interfaceSubmodule)
        {
            // at first check if the interface containing an ring instance. the second condition will be checked after the count of interfaces.
            if (PNFunctionsMultipleMrp.MultipleMrpUtilities.AreMultipleInstancesActive(interfaceSubmodule, 0))
            {
                return interfaceSubmodule;
            }

            // other rings also used this interface. this interface not used for further ring instances.
            foreach (BasicFacadeDll.IConfigObjectCollection otherRing in this.m_AllRingsOfNet)
            {
                if (!this.IsTheSameRing(otherRing, this.m_Ring) && otherRing.Contains(interfaceSubmodule))
                {
                    return interfaceSubmodule;
                }
            }

            return null;
        }

        /// <summary>
        /// Determines whether the two specified rings are the same.
        /// </summary>
        /// <param name="ring1">The first ring.</param>
        /// <param name="ring2">The second ring.</param>
        /// <returns>
        /// <c>true</c> if this both rings are the same,
        /// <c>false</c> otherwise.
        /// </returns>
        private bool IsTheSameRing(ICollection ring1, ICollection ring2)
        {
            // Except works as a set difference, so order and duplicates are ignored. The count
            // check makes the test symmetric: {A,B} and {B,A} match, while {A,B} and {A,B,C} do
            // not, because the counts differ even though nothing from the first is missing in the
            // second.
            IEnumerable<BasicFacadeDll.IConfigBase> difference = ((IEnumerable)ring1).Cast<BasicFacadeDll.IConfigBase>().Except(((IEnumerable)ring2).Cast<BasicFacadeDll.IConfigBase>());

            if (ring1.Count != ring2.Count || difference.Count() != 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Checks the interfaces of the selected ring before the ring ports be configured. Each interface should support client role. 
        /// At least one interface in this ring should have I/O Controller.
        /// </summary>
        /// <returns><c>true</c> if the ring cannot be supported, <c>false</c> otherwise.</returns>
        private bool CheckAndPrepareRing()
        {
            bool controllerIsFound = false;

            // Add to each interface a second instance role for the multiple mrp if the multiple mrp active interface has not an attribut for it
            foreach (BasicFacadeDll.IConfigObject interfaceSubmodule in this.m_Ring)
            {
                // The shared interface is always let through by
                // CheckIfInterfaceSupportsClientRole, but it still has to pass the MRP support
                // check.
                if (!this.CheckIfInterfaceSupportsClientRole(interfaceSubmodule) || !this.CheckIfInterfaceSupportsMrp(interfaceSubmodule))
                {
                    // role cannot be supported
                    return true;
                }

                // Only the first interface that is found to have a controller matters. After that
                // the check is skipped, but the loop still runs so that every interface is
                // validated and has its ports cleared.
                if (!controllerIsFound)
                {
                    controllerIsFound = this.CheckIfInterfaceHasIOController(interfaceSubmodule);
                }

                // clear the "PnMrpIsSelectedRingPort" attribute of all ports to have correct configured mrp ports.
                // this attribute will only cleared, if the ports are configured manually and not a multiple mrp ring port.
                // because or the different instances for the multiple mrp domain the repair of the ring through setting the attribute not posible.
                this.ClearPnMrpIsSelectedRingPortAttributeOfPorts(interfaceSubmodule);
            }

            // role cannot be supported, if there is not ionctrl interface.
            return !controllerIsFound;
        }

        /// <summary>
        /// Checks whether the interface submodule supports the client role.
        /// </summary>
        /// <param name="interfaceSubmodule">The interface submodule.</param>
        /// <returns><c>true</c> if the interface supports the client role, <c>false</c> otherwise.</returns>
        private bool CheckIfInterfaceSupportsClientRole(BasicFacadeDll.IConfigObject interfaceSubmodule)
        {
            // The shared interface gets its role through its own instance, so its plain role list
            // is not needed here.
            if (interfaceSubmodule != this.m_MultipleMrpActiveInterface)
            {
                BasicFacadeDll.ICompositeAttribute compositeAttribute =
                    interfaceSubmodule.AttributeAccess.GetAnyAttribute<BasicFacadeDll.ICompositeAttribute>("Xdd:PnMrpRole/Enumerated", new BasicFacadeDll.AttributeAccessCode(), null);

                if (compositeAttribute == null)
                {
                    return false;
                }
                else
                {
                    foreach (BasicFacadeDll.ICompositeAttribute ca in compositeAttribute.Children)
                    {
                        // Enum.Parse ignores case. A value that does not name a PnMrpRole throws
                        // instead of being skipped.
                        if (((BusinessLogicDll.Constants.AttributeValues.PnMrpRole)Enum.Parse(typeof(BusinessLogicDll.Constants.AttributeValues.PnMrpRole), ca.Value, true))
                             == BusinessLogicDll.Constants.AttributeValues.PnMrpRole.Client)
                        {
                            return true;
                        }
                    }

                    return false;
                }
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Checks whether the interface submodule supports the mrp role.
        /// </summary>
        /// <param name="interfaceSubmodule">The interface submodule.</param>
        /// <returns><c>true</c> if the interface supports mrp, <c>false</c> otherwise.</returns>
        private bool CheckIfInterfaceSupportsMrp(BasicFacadeDll.IConfigObject interfaceSubmodule)
        {
            BasicFacadeDll.AttributeAccessCode accessCode = new BasicFacadeDll.AttributeAccessCode();

            // check if this device supports mrp
            if (!interfaceSubmodule.AttributeAccess.GetAnyAttribute<bool>("PnMrpSupported", accessCode, false))
            {
                return false;
            }

            // check if this device supports alternative redundancy
            if (interfaceSubmodule.AttributeAccess.GetAnyAttribute<bool>("PnAlternativeRedundancy", accessCode.GetNew(), false))
            {
                // this device supports alternative redundancy, so that means the device does not support mrp at all
                return false;
            }

            // device supports mrp and do not support alternative redundancy
            return true;
        }

        /// <summary>
        /// Checks whether the interface have an other IO system besides the ModuleIOSystem
        /// </summary>
        /// <param name="interfaceSubmodule">The interface submodule.</param>
        /// <returns><c>true</c> if the interface submodule contains at least one additional IoSystem, <c>false</c> otherwise.</returns>
        private bool CheckIfInterfaceHasIOController(BasicFacadeDll.IConfigObject interfaceSubmodule)
        {
            if (interfaceSubmodule == null)
            {
                throw new ArgumentNullException("interfaceSubmodule");
            }

            BasicFacadeDll.IConfigBase subnet = PNFunctions.Common.PnNavigationUtility.GetSubnetFromInterfaceSubmodule(interfaceSubmodule);
            if (subnet != null)
            {
                // A single controller interface on the subnet is enough. The same subnet is looked
                // up again for each interface.
                return BasicUtilitiesDll.NavigationUtilities.GetControllerInterfacesOfSubnetWithoutIoSystem(subnet.CoreObject).Count > 0;
            }

            return false;
        }

        /// <summary>
        /// Clears the PnMrpIsSelectedRingPort attribute of the ports because the interface should be complete configurated again.
        /// Only if there is no multiple mrp 
        /// </summary>
        /// <param name="interfaceSubmodule">The interface sub module.</param>
        private void ClearPnMrpIsSelectedRingPortAttributeOfPorts(BasicFacadeDll.IConfigObject interfaceSubmodule)
        {
            BasicFacadeDll.IConfigObjectCollection ports = BasicUtilitiesDll.NavigationUtilities.GetPortModules(interfaceSubmodule);

            // The flags are reset only when at least three ports support ring configuration and
            // the interface has no multiple instances. Interfaces with multiple instances keep
            // their flags, because those flags may belong to other rings.
            if (this.CheckIfPortsSupportMrp(ports) && !PNFunctionsMultipleMrp.MultipleMrpUtilities.AreMultipleInstancesAvailable(interfaceSubmodule))
            {
                foreach (var port in ports)
                {
                    ((BasicFacadeDll.IConfigObject)((BasicFacadeDll.IConfigObject)port).ConfigObject).AttributeAccess.SetAnyAttribute<bool>("PnMrpIsSelectedRingPort", false);
                }
            }
        }

        /// <summary>
        /// Checks if port supports MRP
        /// </summary>
        /// <param name="ports">Ports configobjectCollection</param>
        /// <returns>True if more than two of the ports support MRP ring configuration</returns>
        private bool CheckIfPortsSupportMrp(BasicFacadeDll.IConfigObjectCollection ports)
        {
            int counter = 0;

            foreach (var port in ports)
            {
                if (((BasicFacadeDll.IConfigObject)((BasicFacadeDll.IConfigObject)(BasicFacadeDll.IConfigBase)port).ConfigObject).AttributeAccess.GetAnyAttribute<bool>("PnMrpSupportsRingConfig", new BasicFacadeDll.AttributeAccessCode(), false))
                {
                    counter++;
                }
            }

            // More than two, that is at least three. For example, two ring-capable ports give
            // false and three give true.
            return counter > 2;
        }

        /// <summary>
        /// Selects the ring ports.
        /// </summary>
        /// <param name="multipleMrpActive">if set to <c>true</c> [multiple MRP active].</param>
        /// <returns>
        ///   <c>true</c> if the ring ports could successfully selected, <c>false</c> otherwise.
        /// </returns>
        private bool SelectRingPorts(bool multipleMrpActive)
        {
            foreach (BasicFacadeDll.IConfigBase interfaceSubmodule in this.m_Ring)
            {
                // the attribute for the "IsSelectedRingPort" should be set only for the interfaces which supports IsMultipleConnectionEnabled
                List<BasicFacadeDll.IConfigObject> filteredPorts = this.GetRingPortsOfInterfaceSubmodule(interfaceSubmodule, !multipleMrpActive).ToList();

                // One port with multiple connections enabled rejects the whole ring. Interfaces
                // handled earlier in the loop have already been changed.
                if (filteredPorts.Any(port => port.AttributeAccess.GetAnyAttribute<bool>("PnIsMultipleConnectionEnabled", new BasicFacadeDll.AttributeAccessCode(), false)))
                {
                    // multiple connections not support by this interface
                    return false;
                }

                if (multipleMrpActive)
                {
                    // get the multiple mrp instance which will be set for the ports.
                    Automation.ObjectFrame.ICoreObject instance = new PNFunctions.MultipleMrp.MultipleMrpInterfaceSubmoduleHandler(this.m_MultipleMrpActiveInterface).GetInstanceOfInterface(this.m_FreeInstanceNumber);

                    if (interfaceSubmodule == this.m_MultipleMrpActiveInterface)
                    {
                        // the ports from the active multiple mrp interface should be deleted from there standard domain,
                        // because there should be only linked with the other mrp instances.
                        instance.RemoveLinks(ModelDll.DomainInstanceData.DomainInstanceToPorts);
                    }

                    // set the ring ports
                    foreach (BasicFacadeDll.IConfigBase port in filteredPorts)
                    {
                        this.SelectMmrpRingPort(port, interfaceSubmodule);
                    }
                }
                else
                {
                    // set the ring ports
                    foreach (BasicFacadeDll.IConfigBase port in filteredPorts)
                    {
                        this.SelectMrpRingPort(port, interfaceSubmodule);
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Selects the MMRP ring port.
        /// </summary>
        /// <param name="port">The port.</param>
        /// <param name="interfaceSubmodule">The interface submodule.</param>
        private void SelectMmrpRingPort(BasicFacadeDll.IConfigBase port, BasicFacadeDll.IConfigBase interfaceSubmodule)
        {
            // set "IsSelectedRingPort"
            ((BasicFacadeDll.IConfigObject)((BasicFacadeDll.IConfigObject)port).ConfigObject).AttributeAccess.SetAnyAttribute<bool>("PnMrpIsSelectedRingPort", true);

            // the ring ports from the active multiple mrp interface must be linked with there instances.
            if (interfaceSubmodule == this.m_MultipleMrpActiveInterface)
            {
                // assign the submodul of the port to the instance
                PNFunctionsMultipleMrp.MultipleMrpUtilities.AssignPortToDomainInstance(interfaceSubmodule, port.CoreObject, this.m_FreeInstanceNumber);
            }
        }

        /// <summary>
        /// Selects the MRP ring port.
        /// </summary>
        /// <param name="port">The port.</param>
        /// <param name="interfaceSubmodule">The interface submodule.</param>
        private void SelectMrpRingPort(BasicFacadeDll.IConfigBase port, BasicFacadeDll.IConfigBase interfaceSubmodule)
        {
            // only io devices and devices with three ports
            if (BasicUtilitiesDll.NavigationUtilities.GetIODeviceIOSystemConnector(interfaceSubmodule) != null || PNFunctions.Common.PortUtility.GetMrpCapablePortsOfInterface(interfaceSubmodule).Count > 2)
            {
                // set "IsSelectedRingPort"
                ((BasicFacadeDll.IConfigObject)port.ConfigObject).AttributeAccess.SetAnyAttribute<bool>("PnMrpIsSelectedRingPort", true);
            }
        }

        /// <summary>
        /// Gets the ports which belong to the ring.
        /// </summary>
        /// <param name="interfaceSubmodule">The interface sub module.</param>
        /// <param name="resetSelectedRingPort">If <c>true</c> reset the <c>PnMrpIsSelectedRingPort</c> all of ports.</param>
        /// <returns>the ring ports of the interface sub module.</returns>
        private IEnumerable<BasicFacadeDll.IConfigObject> GetRingPortsOfInterfaceSubmodule(BasicFacadeDll.IConfigBase interfaceSubmodule, bool resetSelectedRingPort)
        {
            // At most two ring ports are returned for each interface. The loop is lazy, so the
            // resets happen while the caller enumerates it.
            int portCounter = 0;

            foreach (BasicFacadeDll.IConfigObject port in BasicServices.NavigationUtilities.GetPortModules(interfaceSubmodule))
            {
                if (resetSelectedRingPort)
                {
                    // The reset runs before the limit check. For example, with ports A, B, C and D
                    // where A and B face the ring, A, B and C are reset and D is not reached.
                    port.AttributeAccess.SetAnyAttribute<bool>("PnMrpIsSelectedRingPort", false);
                }

                if (portCounter > 1)
                {
                    break;
                }

                foreach (BasicFacadeDll.IConfigBase partnerPort in PNFunctions.Common.Utility.GetPartnerPorts(port))
                {
                    // A port counts as a ring port only when one of its partners belongs to an
                    // interface in this ring. Each matching partner yields the port again, so a
                    // port with two such partners takes up both places.
                    if (this.m_Ring.Contains(BasicServices.NavigationUtilities.GetInterfaceOfPort(partnerPort)))
                    {
                        portCounter++;
                        yield return port;
                    }
                }
            }
        }

        /// <summary>
        /// Sets the roles of the multiple mmrp interfaces and other ring members from the multiple mmrp ring.
        /// </summary>
        private void SetRolesOfMmrpRing()
        {
            // Get Supported mrp roles of the interface
            List<BusinessLogicDll.Constants.AttributeValues.PnMrpRole> supportedMrpRolesCollection = this.GetSupportedMultipleMrpRoles(this.m_MultipleMrpActiveInterface);

            string newName;
            newName = this.GetNewMrpDomainName();
            // The domain is added before the containment check below, so it exists even when that
            // check returns early.
            this.m_AcfDomainManagement.AddDomain(newName, BusinessLogicDll.Constants.AttributeValues.PnDomainType.MediaRedundancy, false);

            // the multiple mrp interface must be part of the ring
            if (!this.m_Ring.Contains(this.m_MultipleMrpActiveInterface))
            {
                return;
            }

            PNFunctionsDomainManagement.AcfMediaRedDomain acfDomain;
            // The name was just added, so the indexer is expected to find it. The cast yields null
            // if the ACF does not have that type.
            acfDomain = this.m_AcfDomainManagement.GetDomainsOfType(BusinessLogicDll.Constants.AttributeValues.PnDomainType.MediaRedundancy)[newName].AcfManager.GetAcfByName("AcfMediaRedDomain") as PNFunctionsDomainManagement.AcfMediaRedDomain;
            acfDomain.AddMRPParticipant(this.m_MultipleMrpActiveInterface, this.m_FreeInstanceNumber);

            // The multiple mrp connections must be configurate correct at first because this connections can interfere with normal mrp connections
            if (!this.SetRoleOnMultipleMrpInterface(supportedMrpRolesCollection, acfDomain))
            {
                PNFunctionsMultipleMrp.MultipleMrpUtilities.SetMultipleMRPRole(this.m_MultipleMrpActiveInterface, this.m_FreeInstanceNumber, BusinessLogicDll.Constants.AttributeValues.PnMrpRole.Client);

                BasicFacadeDll.IConfigObjectCollection managersInTheRing = this.m_MultipleMrpActiveInterface.HwcnBasicsFacade.CreateConfigObjectCollection(null, true);

                int numberOfAutoManagers = 0;

                // If the multiple mrp interface could not be set as manager then set roles for other ring members
                foreach (BasicFacadeDll.IConfigBase port in this.m_Ring)
                {
                    if (port != this.m_MultipleMrpActiveInterface)
                    {
                        this.SetRoleOnNonMultipleMrpInterface(port, acfDomain, ref numberOfAutoManagers, managersInTheRing);
                    }
                }

                // A plain Manager is given out only when no member took an automatic manager role
                // and exactly one member offered Manager. Two candidates leave every member
                // without a manager.
                if (numberOfAutoManagers == 0 && managersInTheRing.Count == 1)
                {
                    // Only one interface can be manager in a ring
                    this.SetPnMrpRole(managersInTheRing[0], acfDomain, BusinessLogicDll.Constants.AttributeValues.PnMrpRole.Manager);
                }
            }
        }

        /// <summary>
        /// Sets the role on non multiple mrp interface.
        /// </summary>
        /// <param name="interfaceSubmodule">The interface submodule.</param>
        /// <param name="acfDomain">The acf domain.</param>
        /// <param name="numberOfAutoManagers">The number of auto managers.</param>
        /// <param name="managersInTheRing">All managers in this ring.</param>
        private void SetRoleOnNonMultipleMrpInterface(BasicFacadeDll.IConfigBase interfaceSubmodule, PNFunctionsDomainManagement.AcfMediaRedDomain acfDomain, ref int numberOfAutoManagers, BasicFacadeDll.IBaseConfigObjectCollection managersInTheRing)
        {
            // Get Supported mrp roles of the interface
            List<BusinessLogicDll.Constants.AttributeValues.PnMrpRole> supportedMrpRolesCollection = this.GetSupportedMultipleMrpRoles(interfaceSubmodule);

            // no manager role found yet
            bool regularMemberFound = true;

            // client role supported
            bool clientFound = false;

            foreach (BusinessLogicDll.Constants.AttributeValues.PnMrpRole role in supportedMrpRolesCollection)
            {
                // Ring interface should be a single manager
                if (role == BusinessLogicDll.Constants.AttributeValues.PnMrpRole.ManagerAuto ||
                    role == BusinessLogicDll.Constants.AttributeValues.PnMrpRole.ManagerAutoWithoutAcf)
                {
                    regularMemberFound = false;
                    this.SetPnMrpRole(interfaceSubmodule, acfDomain, role);
                    numberOfAutoManagers++;
                }
                else if (role == BusinessLogicDll.Constants.AttributeValues.PnMrpRole.Manager)
                {
                    // Only one interface can be manager in a ring
                    regularMemberFound = false;
                    managersInTheRing.Add(interfaceSubmodule);
                }
                else if (role == BusinessLogicDll.Constants.AttributeValues.PnMrpRole.Client)
                {
                    clientFound = true;
                }
            }

            // --> No manager roles were found
            //  If a client role was found but no regular role this will be configured
            if (regularMemberFound & clientFound)
            {
                this.SetPnMrpRole(interfaceSubmodule, acfDomain, BusinessLogicDll.Constants.AttributeValues.PnMrpRole.Client);
            }
            else if (regularMemberFound)
            {
                // if neither the client nor normal role were found (something unexpected happened)
                this.SetPnMrpRole(interfaceSubmodule, acfDomain, BusinessLogicDll.Constants.AttributeValues.PnMrpRole.NotSet);
            }
        }

        /// <summary>
        /// Sets the roles on multiple mrp interface.
        /// </summary>
        /// <param name="supportedMrpRolesCollection">The supported MRP roles collection.</param>
        /// <param name="acfDomain">The acf domain.</param>
        /// <returns><c>true</c> if there is a manager role for this device exists.</returns>
        private bool SetRoleOnMultipleMrpInterface(ICollection<BusinessLogicDll.Constants.AttributeValues.PnMrpRole> supportedMrpRolesCollection, PNFunctionsDomainManagement.AcfMediaRedDomain acfDomain)
        {
            // Set manager role if supported
            if (supportedMrpRolesCollection.Contains(BusinessLogicDll.Constants.AttributeValues.PnMrpRole.ManagerAuto))
            {
                PNFunctionsMultipleMrp.MultipleMrpUtilities.SetMultipleMRPRole(this.m_MultipleMrpActiveInterface, this.m_FreeInstanceNumber, BusinessLogicDll.Constants.AttributeValues.PnMrpRole.ManagerAuto);

                // Set all other ring interfaces as member, otherwise the ring could not be recognized as MRP
                this.SetPnMrpRoleInRing(false, acfDomain);

                return true;
            }

            if (supportedMrpRolesCollection.Contains(BusinessLogicDll.Constants.AttributeValues.PnMrpRole.ManagerAutoWithoutAcf))
            {
                PNFunctionsMultipleMrp.MultipleMrpUtilities.SetMultipleMRPRole(this.m_MultipleMrpActiveInterface, this.m_FreeInstanceNumber, BusinessLogicDll.Constants.AttributeValues.PnMrpRole.ManagerAutoWithoutAcf);

                // Set all other ring interfaces as member, otherwise the ring could not be recognized as MRP
                this.SetPnMrpRoleInRing(false, acfDomain);

                return true;
            }

            if (supportedMrpRolesCollection.Contains(BusinessLogicDll.Constants.AttributeValues.PnMrpRole.Manager))
            {
                PNFunctionsMultipleMrp.MultipleMrpUtilities.SetMultipleMRPRole(this.m_MultipleMrpActiveInterface, this.m_FreeInstanceNumber, BusinessLogicDll.Constants.AttributeValues.PnMrpRole.Manager);

                // if there is only one manager in the whole ring set the other devices to Client, otherwise neglect the MRP roles
                // no MRP sub-net found
                if (!this.SetPnMrpRoleInRing(true, acfDomain))
                {
                    // if there is more than one manager delete all Mrp roles
                    PNFunctionsMultipleMrp.MultipleMrpUtilities.SetMultipleMRPRole(this.m_MultipleMrpActiveInterface, this.m_FreeInstanceNumber, BusinessLogicDll.Constants.AttributeValues.PnMrpRole.NotSet);
                    this.InactivateMrpRing(this.m_MultipleMrpActiveInterface, acfDomain);
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Gets the supported mrp roles of the multiple mrp interface. Multi subnet MRP Interface
        /// </summary>
        /// <param name="multipleMrpActiveInterface">The multiple MRP active interface.</param>
        /// <returns>List of Supported Multi subnet MRP Roles</returns>
        private List<BusinessLogicDll.Constants.AttributeValues.PnMrpRole> GetSupportedMultipleMrpRoles(BasicFacadeDll.IConfigBase multipleMrpActiveInterface)
        {
            BasicFacadeDll.ICompositeAttribute compositeAttribute =
                   multipleMrpActiveInterface.AttributeAccess.GetAnyAttribute<BasicFacadeDll.ICompositeAttribute>("Xdd:PnMrpSupportedMultipleRole/Enumerated", new BasicFacadeDll.AttributeAccessCode(), null);

            // A missing attribute gives an empty list, never null. Parsing ignores case and throws
            // on names it does not know.
            return compositeAttribute?.Children.Select(c => { return (BusinessLogicDll.Constants.AttributeValues.PnMrpRole)Enum.Parse(typeof(BusinessLogicDll.Constants.AttributeValues.PnMrpRole), c.Value, true); }).ToList() ?? new List<BusinessLogicDll.Constants.AttributeValues.PnMrpRole>();
        }

        /// <summary>
        /// Gets the supported mrp roles of the interface.
        /// </summary>
        /// <param name="interfaceSubmodule">The interface sub module.</param>
        /// <returns>the list of the supported mrp roles of the interface.</returns>
        private List<BusinessLogicDll.Constants.AttributeValues.PnMrpRole> GetSupportedMrpRoles(BasicFacadeDll.IConfigBase interfaceSubmodule)
        {
            BasicFacadeDll.ICompositeAttribute compositeAttribute = interfaceSubmodule.AttributeAccess.GetAnyAttribute<BasicFacadeDll.ICompositeAttribute>("Xdd:PnMrpRole/Enumerated", new BasicFacadeDll.AttributeAccessCode(), null);
            // This reads the plain role attribute, not the multiple role attribute used above, so
            // the two lists can differ for the same interface.
            return compositeAttribute?.Children.Select(c => { return (BusinessLogicDll.Constants.AttributeValues.PnMrpRole)Enum.Parse(typeof(BusinessLogicDll.Constants.AttributeValues.PnMrpRole), c.Value, true); }).ToList() ?? new List<BusinessLogicDll.Constants.AttributeValues.PnMrpRole>();
        }

        /// <summary>
        /// Gets the new MRP domain name.
        /// </summary>
        /// <returns>a name for the mrp domain.</returns>
        private string GetNewMrpDomainName()
        {
            // Get new domain name
            int domainCounter = 1;
            string newName = string.Empty;

            // The first free number wins. For example, with mrpdomain-1 and mrpdomain-2 in use,
            // the result is mrpdomain-3.
            do
            {
                newName = "mrpdomain-" + domainCounter;
                domainCounter++;
            }
            while (this.m_AcfDomainManagement.IsDomainNameUsed(newName, BusinessLogicDll.Constants.AttributeValues.PnDomainType.MediaRedundancy));

            return newName;
        }

        /// <summary>
        /// Sets the role of the ring members, where a role was not set yet.
        /// </summary>
        /// <param name="isAllClient">if set to <c>true</c> [is all client].</param>
        /// <param name="acfDomain">The acf domain.</param>
        /// <returns><c>true</c> if all intefaces could successfully set.</returns>
        private bool SetPnMrpRoleInRing(bool isAllClient, PNFunctionsDomainManagement.AcfMediaRedDomain acfDomain)
        {
            foreach (BasicFacadeDll.IConfigBase interfaceSubmodule in this.m_Ring)
            {
                // Set new role expect the multiple mrp interface
                if (interfaceSubmodule != this.m_MultipleMrpActiveInterface)
                {
                    // check if the interface is mrp instance active
                    // if all interfaces should be set as client and the current interface is multiple and not active the only client role should be set.
                    // the other roles (off, manager) should be removed from interface.
                    if (isAllClient && PNFunctionsMultipleMrp.MultipleMrpUtilities.AreMultipleInstancesAvailable(interfaceSubmodule))
                    {
                        // An interface that is already active in another instance would be a
                        // second manager beside the shared one, so the caller switches the ring
                        // off.
                        if (!PNFunctionsMultipleMrp.MultipleMrpUtilities.AreMultipleInstancesActive(interfaceSubmodule, 0))
                        {
                            // set only client role
                            this.SetPnMrpRole(interfaceSubmodule, acfDomain, BusinessLogicDll.Constants.AttributeValues.PnMrpRole.Client);
                        }
                        else
                        {
                            // there should be only one manager in the whole mrp ring.
                            return false;
                        }
                    }
                    else
                    {
                        // Each interface should support this roles
                        BusinessLogicDll.Constants.AttributeValues.PnMrpRole newMrpRole = this.GetNewMultipleMrpRole(interfaceSubmodule);

                        // set the role (the initialization of the instance is inside of the method "SetPnMrpRole"
                        this.SetPnMrpRole(interfaceSubmodule, acfDomain, newMrpRole);
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Gets the new multiple MRP role of the interface.
        /// </summary>
        /// <param name="interfaceSubmodule">The interface sub module to check</param>
        /// <returns>if the interface supports manager r1 or r2, this role will be returned. if not, then the client role will be returned.</returns>
        private BusinessLogicDll.Constants.AttributeValues.PnMrpRole GetNewMultipleMrpRole(BasicFacadeDll.IConfigBase interfaceSubmodule)
        {
            List<BusinessLogicDll.Constants.AttributeValues.PnMrpRole> supportedRolesOfInterface = this.GetSupportedMultipleMrpRoles(interfaceSubmodule);
            if (supportedRolesOfInterface == null)
            {
                return BusinessLogicDll.Constants.AttributeValues.PnMrpRole.NotSet;
            }

            // set manager role if possible
            BusinessLogicDll.Constants.AttributeValues.PnMrpRole role = supportedRolesOfInterface.LastOrDefault(x => x == BusinessLogicDll.Constants.AttributeValues.PnMrpRole.ManagerAuto || x == BusinessLogicDll.Constants.AttributeValues.PnMrpRole.ManagerAutoWithoutAcf);
            if (role != BusinessLogicDll.Constants.AttributeValues.PnMrpRole.NotSet)
            {
                return role;
            }

            // otherwise set client role
            return BusinessLogicDll.Constants.AttributeValues.PnMrpRole.Client;
        }

        /// <summary>
        /// Sets the PnMrpRole of an interface.
        /// </summary>
        /// <param name="interfaceSubmodule">The interface sub module.</param>
        /// <param name="acfDomain">The acf domain.</param>
        /// <param name="role">The role.</param>
        private void SetPnMrpRole(BasicFacadeDll.IConfigBase interfaceSubmodule, PNFunctionsDomainManagement.AcfMediaRedDomain acfDomain, BusinessLogicDll.Constants.AttributeValues.PnMrpRole role)
        {
            if (PNFunctionsMultipleMrp.MultipleMrpUtilities.AreMultipleInstancesAvailable(interfaceSubmodule))
            {
                // Interfaces with multiple instances always join this domain as instance 1 and
                // keep the given role in PnMrpRole.
                acfDomain.AddMRPParticipant(interfaceSubmodule, 1);
                ((BasicFacadeDll.IConfigObject)interfaceSubmodule).AttributeAccess.SetAnyAttribute<uint>("PnMrpRole", (uint)role);
            }
            else
            {
                // Interfaces without multiple instances join this domain directly and keep the
                // given role in PnMrpRole; NotSet is written as Client, as they stay in the ring.
                acfDomain.AddInterfaceSubmodule(interfaceSubmodule);
                ((BasicFacadeDll.IConfigObject)interfaceSubmodule).AttributeAccess.SetAnyAttribute<uint>("PnMrpRole", (uint)(role == BusinessLogicDll.Constants.AttributeValues.PnMrpRole.NotSet ? BusinessLogicDll.Constants.AttributeValues.PnMrpRole.Client : role));
            }
        }

        /// <summary>
        /// Inactivates the mrp ring.
        /// </summary>
        /// <param name="multipleMrpActiveInterface">The multiple MRP active interface.</param>
        /// <param name="acfDomain">The ACF domain.</param>
        private void InactivateMrpRing(BasicFacadeDll.IConfigBase multipleMrpActiveInterface, PNFunctionsDomainManagement.AcfMediaRedDomain acfDomain)
        {
            foreach (BasicFacadeDll.IConfigBase interfaceSubmodule in this.m_Ring)
            {
                if (interfaceSubmodule != multipleMrpActiveInterface)
                {
                    // if the current interface is active as multiple interface the instance role should be set.
                    if (PNFunctionsMultipleMrp.MultipleMrpUtilities.AreMultipleInstancesActive(interfaceSubmodule, 0))
                    {
                        // the linked mrp instances handled as ports (m_FreeInstanceNumber), not as instances (indexer).
                        // because of this, the number of instance should be identified from the ring. the instances are ordered by the order of ports, not of instance indexer.
                        int countOfInstances = ((BasicFacadeDll.IConfigObject)interfaceSubmodule).AttributeAccess.GetAnyAttribute<int>("PnMrpMaxInstances", new BasicFacadeDll.AttributeAccessCode(), 0);
                        // Instances follow the port order in the ring, not their index. This is
                        // why the number is worked out from m_Ring and the interface's maximum
                        // instance count.
                        int instanceNumber = PNFunctionsMultipleMrp.MultipleMrpUtilities.GetInstanceNumberOfMultipleInterface(this.m_Ring, interfaceSubmodule, countOfInstances);

                        // set the "PnMrpRole" attribute to the instance off and remove the flag "PnSelectedRingPort".
                        acfDomain.AddMRPParticipant(interfaceSubmodule, instanceNumber);
                        PNFunctionsMultipleMrp.MultipleMrpUtilities.SetMultipleMRPRole(interfaceSubmodule, instanceNumber, BusinessLogicDll.Constants.AttributeValues.PnMrpRole.NotSet);
                    }
                    else if (PNFunctionsMultipleMrp.MultipleMrpUtilities.AreMultipleInstancesAvailable(interfaceSubmodule))
                    {
                        // this interface is not part of any other mrp instance
                        this.SetPnMrpRole(interfaceSubmodule, acfDomain, BusinessLogicDll.Constants.AttributeValues.PnMrpRole.NotSet);
                    }
                    else
                    {
                        // add the interface to the domain and set "PnMrpRole" to off.
                        acfDomain.AddInterfaceSubmodule(interfaceSubmodule);
                        ((BasicFacadeDll.IConfigObject)interfaceSubmodule).AttributeAccess.SetAnyAttribute<uint>("PnMrpRole", (uint)BusinessLogicDll.Constants.AttributeValues.PnMrpRole.NotSet);
                    }
                }
            }
        }

        /// <summary>
        /// Checks the interfaces in the ring before setting the roles of the interfaces and ring ports.
        /// </summary>
        /// <returns><c>true</c> if each interface is prepared to be part of an MRP ring, <c>false</c> if an interface is not correct.</returns>
        private bool CheckInterfacesInRing()
        {
            bool controllerIsFound = false;

            // Get Supported mrp roles of the interface
            foreach (BasicFacadeDll.IConfigObject interfaceSubmodule in this.m_Ring)
            {
                BasicFacadeDll.AttributeAccessCode accessCode = new BasicFacadeDll.AttributeAccessCode();

                // The ring is rejected before any attribute is read.
                if (interfaceSubmodule == null)
                {
                    return false;
                }

                // requirement is an IO-Controller in the ring
                if (!controllerIsFound)
                {
                    controllerIsFound = this.CheckIfInterfaceHasIOController(interfaceSubmodule);
                }

                // check if this device supports mrp
                if (!interfaceSubmodule.AttributeAccess.GetAnyAttribute<bool>("PnMrpSupported", accessCode.GetNew(), false))
                {
                    return false;
                }

                // check if this device supports alternative redundancy
                if (interfaceSubmodule.AttributeAccess.GetAnyAttribute<bool>("PnAlternativeRedundancy", new BasicFacadeDll.AttributeAccessCode(), false))
                {
                    // this device supports alternative redundancy, so that means the device does not support mrp at all
                    return false;
                }
            }

            // Every interface must support MRP, and at least one controller must be present. An
            // empty ring gives false.
            return controllerIsFound;
        }

        /// <summary>
        /// Sets the roles of the mrp ring.
        /// </summary>
        private void SetRolesOfMrpRing()
        {
            // Add to each attribute a header, if supported (Manager, Manager auto)
            Dictionary<BusinessLogicDll.Constants.AttributeValues.PnMrpRole, int> countOfRoles = new Dictionary<BusinessLogicDll.Constants.AttributeValues.PnMrpRole, int>()
                {
                        { BusinessLogicDll.Constants.AttributeValues.PnMrpRole.ManagerAuto, 0 },
                        { BusinessLogicDll.Constants.AttributeValues.PnMrpRole.ManagerAutoWithoutAcf, 0 },
                        { BusinessLogicDll.Constants.AttributeValues.PnMrpRole.Manager, 0 }
                };

            // Get Supported mrp roles of the interface
            foreach (BasicFacadeDll.IConfigBase interfaceSubmodule in this.m_Ring)
            {
                // The order of the ring matters, because countOfRoles carries over from one
                // interface to the next.
                List<BusinessLogicDll.Constants.AttributeValues.PnMrpRole> supportedMrpRolesCollection = this.GetSupportedMrpRoles(interfaceSubmodule);
                this.SetRoleOfInterface(supportedMrpRolesCollection, interfaceSubmodule, countOfRoles);
            }
        }

        /// <summary>
        /// Checks if at least one of the interface supports the manager role.
        /// </summary>
        /// <returns><c>true</c> if at least one interface support manager role, <c>false</c> otherwise.</returns>
        private bool CheckManagerOfRing()
        {
            // Get Supported mrp roles of the interface
            foreach (BasicFacadeDll.IConfigBase interfaceSubmodule in this.m_Ring)
            {
                List<BusinessLogicDll.Constants.AttributeValues.PnMrpRole> supportedMrpRolesCollection = this.GetSupportedMrpRoles(interfaceSubmodule);

                // Stops at the first interface with any manager role. Which role is given is
                // decided later in SetRolesOfMrpRing.
                if (this.CheckManagerRole(supportedMrpRolesCollection))
                {
                    // Mrp Ring could be checked nothing to do
                    return true;
                }
            }

            // there is no manager in the ring. Ring could not be closed.
            return false;
        }

        /// <summary>
        /// Checks if the roles contains a manager role.
        /// </summary>
        /// <param name="supportedMrpRoles">The supported MRP roles.</param>
        /// <returns>true if at least one manager role exists.</returns>
        private bool CheckManagerRole(ICollection<BusinessLogicDll.Constants.AttributeValues.PnMrpRole> supportedMrpRoles)
        {
            return supportedMrpRoles.Contains(BusinessLogicDll.Constants.AttributeValues.PnMrpRole.ManagerAuto) ||
                     supportedMrpRoles.Contains(BusinessLogicDll.Constants.AttributeValues.PnMrpRole.ManagerAutoWithoutAcf) ||
                     supportedMrpRoles.Contains(BusinessLogicDll.Constants.AttributeValues.PnMrpRole.Manager);
        }

        /// <summary>
        /// Sets the role of the interface. The roles ManagerAuto, ManagerAutoWithoutAcf and Manager are exclusive (maximum one per ring).
        /// </summary>
        /// <param name="supportedMrpRoles">The supported MRP roles of the interface.</param>
        /// <param name="interfaceSubmodule">The interface to set.</param>
        /// <param name="countOfRoles">All roles of the ring with there count. This roles are manager, cluster-manager and redundancy manager.</param>
        private void SetRoleOfInterface(ICollection<BusinessLogicDll.Constants.AttributeValues.PnMrpRole> supportedMrpRoles, BasicFacadeDll.IConfigBase interfaceSubmodule, IDictionary<BusinessLogicDll.Constants.AttributeValues.PnMrpRole, int> countOfRoles)
        {
            BusinessLogicDll.Constants.AttributeValues.PnMrpRole role = BusinessLogicDll.Constants.AttributeValues.PnMrpRole.NotSet;

            // if a manager is already found, continue to client role
            if (countOfRoles[BusinessLogicDll.Constants.AttributeValues.PnMrpRole.Manager] == 0)
            {
                // Manager has the highest priority
                if (supportedMrpRoles.Contains(BusinessLogicDll.Constants.AttributeValues.PnMrpRole.ManagerAuto))
                {
                    countOfRoles[BusinessLogicDll.Constants.AttributeValues.PnMrpRole.ManagerAuto]++;
                    role = BusinessLogicDll.Constants.AttributeValues.PnMrpRole.ManagerAuto;
                }
                else if (supportedMrpRoles.Contains(BusinessLogicDll.Constants.AttributeValues.PnMrpRole.ManagerAutoWithoutAcf))
                {
                    countOfRoles[BusinessLogicDll.Constants.AttributeValues.PnMrpRole.ManagerAutoWithoutAcf]++;
                    role = BusinessLogicDll.Constants.AttributeValues.PnMrpRole.ManagerAutoWithoutAcf;
                }
                else if (supportedMrpRoles.Contains(BusinessLogicDll.Constants.AttributeValues.PnMrpRole.Manager)
                    && countOfRoles[BusinessLogicDll.Constants.AttributeValues.PnMrpRole.ManagerAuto] == 0
                    && countOfRoles[BusinessLogicDll.Constants.AttributeValues.PnMrpRole.ManagerAutoWithoutAcf] == 0)
                {
                    countOfRoles[BusinessLogicDll.Constants.AttributeValues.PnMrpRole.Manager]++;
                    role = BusinessLogicDll.Constants.AttributeValues.PnMrpRole.Manager;
                }
            }

            // An interface that supports neither a manager role it is allowed to take nor Client
            // is written with NotSet.
            if (role == BusinessLogicDll.Constants.AttributeValues.PnMrpRole.NotSet && supportedMrpRoles.Contains(BusinessLogicDll.Constants.AttributeValues.PnMrpRole.Client))
            {
                // There were other roles supported --> set role Client
                role = BusinessLogicDll.Constants.AttributeValues.PnMrpRole.Client;
            }

            // Set the mrp role
            interfaceSubmodule.AttributeAccess.SetAnyAttribute<uint>("PnMrpRole", (uint)role);
        }

        /// <summary>
        /// Adds the ring to a new MRP domain.
        /// </summary>
        private void AddRingToNewMrpDomain()
        {
            // This follows the same numbering as GetNewMrpDomainName: the first unused
            // mrpdomain-N, starting at 1.
            int domainCounter = 1;
            string newName = "mrpdomain-" + domainCounter;
            while (this.m_AcfDomainManagement.IsDomainNameUsed(newName, BusinessLogicDll.Constants.AttributeValues.PnDomainType.MediaRedundancy))
            {
                domainCounter++;
                newName = "mrpdomain-" + domainCounter;
            }

            this.m_AcfDomainManagement.AddDomain(newName, BusinessLogicDll.Constants.AttributeValues.PnDomainType.MediaRedundancy, false);

            PNFunctionsDomainManagement.AcfMediaRedDomain acfDomain = this.m_AcfDomainManagement.GetDomainsOfType(BusinessLogicDll.Constants.AttributeValues.PnDomainType.MediaRedundancy)[newName].AcfManager.GetAcfByName("AcfMediaRedDomain") as PNFunctionsDomainManagement.AcfMediaRedDomain;

            // Add each interface to the domain
            foreach (BasicFacadeDll.IConfigBase interfaceSubmodule in this.m_Ring)
            {
                // add interface to domain
                if (PNFunctionsMultipleMrp.MultipleMrpUtilities.AreMultipleInstancesAvailable(interfaceSubmodule))
                {
                    // Interfaces with multiple instances join as instance 1. The roles were
                    // already written by SetRolesOfMrpRing.
                    acfDomain.AddMRPParticipant(interfaceSubmodule, 1);
                }
                else
                {
                    acfDomain.AddInterfaceSubmodule(interfaceSubmodule);
                }
            }
        }
        #endregion // Private methods
    }
}
