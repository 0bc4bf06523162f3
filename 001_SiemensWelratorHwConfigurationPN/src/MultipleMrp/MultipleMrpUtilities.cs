/*
 * Manages the MRP (media redundancy) roles of a PROFINET interface that can run several MRP
 * instances, together with the ring ports each instance uses. Role lookups read either the
 * interface's own role attribute or the role stored on a domain-instance object that
 * MultipleMrpInterfaceSubmoduleHandler returns. Changing a role or a ring port updates the links
 * between domain instances and port submodules and each port's selected-ring-port flag. When
 * instances other than the first gain or lose a role, role and diagnostics move between the
 * interface and instance 1. Ring matching finds which instance of an interface serves a given ring
 * on a subnet, or which free instance number that ring should get.
 */
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.PNInterface;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.Mrp.Roles;
using Siemens.Welrator.HwConfiguration.PNFunctions.MultipleMrp.Logging;
using System.Diagnostics.CodeAnalysis;
using Siemens.Welrator.HwConfiguration.Application.Services.Printing.PropertyPrinting;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.TypedModelObjects.PNFunctions.PNInterface;
using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement;
using Siemens.Welrator.HwConfiguration.PNFunctions.Helpers;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.ModelObjects;
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.Base;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.MultipleMrp
{
    /// <summary>
    /// Stateless apart from one lazily built helper, so every public method takes the interface
    /// submodule or ring objects it works on as arguments.
    /// </summary>
    public static class MultipleMrpUtilities
    {
        /// <summary>
        /// Created on first access and then shared by every call that checks whether an interface
        /// supports the NotInRing role.
        /// </summary>
        private static readonly Lazy<NotInRingHelper> m_NotInRingHelper = new Lazy<NotInRingHelper>();

        /// <summary>
        /// Returns the role of one MRP instance. Instance 1 can live in two places: while no
        /// instance carries a role, it is the interface's own MRP role attribute; otherwise it is
        /// the instance object's role, as for every other instance.
        /// </summary>
        public static PnMrpRole GetMultipleRole(this IConfigBase interfaceSubmodule,
            int instance)
        {
            if (interfaceSubmodule == null)
            {
                throw new ArgumentNullException(nameof(interfaceSubmodule));
            }

            // The switch back to single MRP leaves instance 1's role on the interface attribute,
            // so it is read from there when no instance is active.
            if(instance == 1 &&                                                     //case of
               !AreMultipleInstancesActive(interfaceSubmodule))               //switching from multiple mrp to normal mrp
            {
                return
                    (PnMrpRole)
                    interfaceSubmodule.AttributeAccess.GetAnyAttribute<uint>(CommonSubmoduleItemData.PnMrpRole.Name);
            }

            // if direct after adding this instance we return Role null
            var currentInstance = 
                new MultipleMrpInterfaceSubmoduleHandler(interfaceSubmodule).GetInstanceOfInterface(instance);
            // A missing instance object yields NotInRing rather than null, so callers always get a
            // usable role.
            return currentInstance != null ? 
                (PnMrpRole) currentInstance.GetAttribute<int>(
                    ModelObjectDataIdFactory.PnInstanceMrpRole) : 
                PnMrpRole.NotInRing;
        }

        /// <summary>
        /// Maps a role to its heading text. AutoManager and ManagerWithAutoManager share one
        /// heading, and any other value gives an empty string.
        /// </summary>
        public static string RoleToText(PnMrpRole currRole)
        {
            switch (currRole)
            {
                case PnMrpRole.Client:
                    return PNFunctions.Heading_Client;
                case PnMrpRole.Manager:
                    return PNFunctions.Heading_Manager;
                case PnMrpRole.AutoManager:
                case PnMrpRole.ManagerWithAutoManager:
                    return PNFunctions.Heading_ManagerAuto;
                case PnMrpRole.NotInRing:
                    return PNFunctions.Heading_NotInRing;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Builds the same role list as GetVisibleMrpMultipleRolesList, keyed by role with its
        /// heading text as the value.
        /// </summary>
        [Obsolete("Use GetVisibleMrpMultipleRolesList instead", false)]
        public static Dictionary<PnMrpRole, string>
            GetVisibleMrpMultipleRoles(IConfigBase interfaceSubmodule, int instance)
        {
            // ToDictionary throws on a repeated key, so this relies on the list holding each role
            // once; the list method adds the current role and NotInRing only when they are
            // missing.
            return GetVisibleMrpMultipleRolesList(interfaceSubmodule, instance)
                .ToDictionary(x => x, x => RoleToText(x));
        }

        /// <summary>
        /// Lists the roles to offer for one instance. The list is the device's supported
        /// multiple-instance roles, plus the instance's current role and plus NotInRing when the
        /// helper reports it supported. If the attribute cannot be read, only NotInRing is
        /// returned.
        /// </summary>
        public static IList<PnMrpRole> GetVisibleMrpMultipleRolesList(
            IConfigBase interfaceSubmodule, int instance)
        {
            if (interfaceSubmodule == null)
            {
                throw new ArgumentNullException(nameof(interfaceSubmodule));
            }
            List<PnMrpRole> visibleMrpMultipleRoles = new List<PnMrpRole>();
            // This code object reports whether the composite attribute read below succeeded; the
            // branch further down depends on it.
            AttributeAccessCode attributeAccessCode = new AttributeAccessCode();
            const string path = "Xdd:PnMrpSupportedMultipleRole/Enumerated";
            var role = interfaceSubmodule.AttributeAccess.GetAnyAttribute<ICompositeAttribute>(path, attributeAccessCode);
            // NotInRing is the default when the instance object does not exist yet.
            var multipleRole = PnMrpRole.NotInRing;            
            var instanceObject = new MultipleMrpInterfaceSubmoduleHandler(interfaceSubmodule).GetInstanceOfInterface(instance);

            if (instanceObject != null)
            {
                multipleRole = (PnMrpRole)instanceObject.GetAttribute<int>(ModelObjectDataIdFactory.PnInstanceMrpRole);
            }

            // role is only dereferenced when the access code is okay, so a failed read never
            // touches its Children.
            if (attributeAccessCode.IsOkay)
            {
                foreach (ICompositeAttribute mrpRoleAttr in role.Children)
                {
                    // Parsing ignores case, and Enum.Parse throws if an enumerated value names no
                    // PnMrpRole member.
                    var supportedRule = (PnMrpRole)Enum.Parse(typeof(PnMrpRole), mrpRoleAttr.Value, true);
                    visibleMrpMultipleRoles.Add(supportedRule);
                }

                // The instance's current role is kept selectable even when the device does not
                // list it, so a stored value never disappears from the choice.
                if (!visibleMrpMultipleRoles.Contains(multipleRole))
                {
                    visibleMrpMultipleRoles.Add(multipleRole);
                }

                //if NotInRing is missing but supported by the interface, add it
                if (!visibleMrpMultipleRoles.Contains(PnMrpRole.NotInRing) &&
                    m_NotInRingHelper.Value.IsSupported(interfaceSubmodule))
                {
                    visibleMrpMultipleRoles.Add(PnMrpRole.NotInRing);
                }
            }
            else
            {
                // attribute not found. Should never happen but to be on the safe side!
                visibleMrpMultipleRoles.Add(PnMrpRole.NotInRing);
            }
            return visibleMrpMultipleRoles;
        }

        /// <summary>
        /// Same content as GetSupportedMrpRoles, keyed by role and paired with heading text.
        /// </summary>
        [Obsolete("Use IList<PnMrpRole> as return value instead", false)]
        public static Dictionary<PnMrpRole, string> GetVisibleMrpRoles(IConfigBase interfaceSubmodule)
        {
            // ToDictionary throws on a repeated role, so any duplicate the enumerated attribute
            // still yields after RemoveDuplicatedRoles makes this call fail.
            return GetSupportedMrpRoles(interfaceSubmodule).ToDictionary(x => x, RoleToText);
        }

        /// <summary>
        /// Lists the roles offered for the interface in single-MRP mode. The list is the device's
        /// enumerated MRP roles with manager overlaps removed, plus the interface's current role
        /// and plus NotInRing when it is supported.
        /// </summary>
        public static IList<PnMrpRole> GetSupportedMrpRoles(IConfigBase interfaceSubmodule)
        {
            if (interfaceSubmodule == null)
            {
                throw new ArgumentNullException(nameof(interfaceSubmodule));
            }
               
            // The role currently stored on the interface is read first so it can be appended later
            // if the device list lacks it.
            var cachedMrpRole = (PnMrpRole)interfaceSubmodule.AttributeAccess.GetAnyAttribute<uint>(CommonSubmoduleItemData.PnMrpRole.Name);  
            var supportedMrpRoles = GetDefaultSupportedMrpRoles(interfaceSubmodule);
            // With no enumerated roles the method returns just NotInRing and skips the cached role
            // and helper checks.
            if (supportedMrpRoles.Count == 0)
            {
                supportedMrpRoles.Add(PnMrpRole.NotInRing); //if no roles are available at least the pnmrprole not_in_role is available
                return supportedMrpRoles;
            }

            // Overlaps are removed before the cached role is appended, so a stored Manager or
            // AutoManager is added back if the cleanup dropped it.
            RemoveDuplicatedRoles(supportedMrpRoles);
            if (!supportedMrpRoles.Contains(cachedMrpRole))
            {
                supportedMrpRoles.Add(cachedMrpRole);
            }

            if (!supportedMrpRoles.Contains(PnMrpRole.NotInRing) && m_NotInRingHelper.Value.IsSupported(interfaceSubmodule))
            {
                supportedMrpRoles.Add(PnMrpRole.NotInRing); //if not_in_role is supported add this role to the pnmrprole list
            }
            return supportedMrpRoles;
        }

        /// <summary>
        /// Replaces one ring port of an instance with another. Both ports are looked up by name,
        /// and if either name matches no port the call does nothing. The links are moved, the
        /// remaining selected ports are linked, and the change is logged.
        /// </summary>
        public static void SetRingPortOfInstance(IConfigBase interfaceSubmodule, string oldPort, string newPort,
            int instanceNumber)
        {
            if (interfaceSubmodule == null)
            {
                throw new ArgumentNullException(nameof(interfaceSubmodule));
            }
            // Only negative numbers are rejected here; zero passes this check.
            if (instanceNumber < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(instanceNumber), "instance must be greater than 0");
            }

            string networkName = string.Empty;
            string deviceName = string.Empty;
            string rackName = string.Empty;
            IConfigObject selectedPortObject = MultipleMrpDataUtilities.GetPortByName(interfaceSubmodule, oldPort);
            IConfigObject selectPortObject = MultipleMrpDataUtilities.GetPortByName(interfaceSubmodule, newPort);
            if (selectPortObject == null || selectedPortObject == null)
            {
                return;
            }

            var instanceObject = 
                new MultipleMrpInterfaceSubmoduleHandler(interfaceSubmodule).GetInstanceOfInterface(instanceNumber);
            // The port swap runs before linking, so the new port already holds the old port's
            // position when LinkPortsToInstance skips it.
            ChangeSelectedPort(instanceObject, selectPortObject, selectedPortObject);
            // The new port is passed as skipPort so it is not linked a second time after
            // ChangeSelectedPort has linked it.
            LinkPortsToInstance(interfaceSubmodule, instanceNumber, instanceObject, selectPortObject);

            //logging
            MultipleMrpEventSource.Logger.GetDeviceLoggingData(interfaceSubmodule.ConfigObject.CoreObject,
                out networkName, out deviceName, out rackName);
            // The log entry records the interface's and new port's object ids along with the
            // instance number.
            MultipleMrpEventSource.Logger.MrpRingPortChanged(
                networkName, deviceName, rackName, interfaceSubmodule.ConfigObject.CoreObject.Id.ToString(),
                selectPortObject.ConfigObject.CoreObject.Id.ToString(), instanceNumber.ToString());
        }

        /// <summary>
        /// True only when the device allows more than one MRP instance, for example a maximum of 2
        /// or more.
        /// </summary>
        public static bool AreMultipleInstancesAvailable(this IConfigBase interfaceSubmodule)
        {
            if (interfaceSubmodule == null)
            {
                throw new ArgumentNullException(nameof(interfaceSubmodule));
            }

            // A maximum of 0 or 1 both count as single MRP.
            return interfaceSubmodule.AttributeAccess.GetAnyAttribute<uint>(CommonSubmoduleItemData.PnMrpMaxInstances) > 1;
        }

        /// <summary>
        /// True when multiple instances are allowed and at least one linked domain instance, other
        /// than the one numbered skipInstance, holds a nonzero role. The default skipInstance of 0
        /// checks every instance.
        /// </summary>
        public static bool AreMultipleInstancesActive(IConfigBase interfaceSubmodule, int skipInstance = 0)
        {
            if (interfaceSubmodule == null)
            {
                throw new ArgumentNullException(nameof(interfaceSubmodule));
            }

            if (!AreMultipleInstancesAvailable(interfaceSubmodule))
            {
                return false;
            }

            // Walks every domain instance linked from the interface; instance numbers and roles
            // are read straight from the core objects.
            var enumerable = interfaceSubmodule.CoreObject.GetLinkedObjects(DeviceItemBaseData.InterfaceToDomainInstances);
            // ReSharper disable once LoopCanBeConvertedToQuery
            foreach (ICoreObject instance in enumerable)
            {
                if (instance.GetAttribute<int>(ModelObjectDataIdFactory.PnInstanceNumber) != skipInstance &&
                    instance.GetAttribute<uint>(ModelObjectDataIdFactory.PnInstanceMrpRole) != 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Typed-interface variant: it reads the maximum instance count from the typed property and
        /// has no instance to skip. It also tolerates a null link collection, returning false.
        /// </summary>
        public static bool AreMultipleInstancesActive(ITypedModelObjectPNInterface interfaceSubmodule)
        {
            if (interfaceSubmodule == null) throw new ArgumentNullException(nameof(interfaceSubmodule));
            if (interfaceSubmodule.PnMrpMaxInstances < 2) return false;
            // AllowUnspecifiedDirection is passed here, unlike the IConfigBase overload.
            var instancesObject = interfaceSubmodule.CoreObject.GetLinkedObjects(
                DeviceItemBaseData.InterfaceToDomainInstances, GetLinkedObjectsFlags.AllowUnspecifiedDirection);
            if (instancesObject is null) return false;
            foreach (ICoreObject instanceObject in instancesObject)
            {
                if (instanceObject.GetAttribute<uint>(ModelObjectDataIdFactory.PnInstanceMrpRole) != 0)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Stores a role on one instance and then keeps port links and the single/multiple MRP
        /// state consistent. An instance that is in a ring gets its selected ports linked, while
        /// NotInRing removes its port links. For instances above 1, role data may be moved between
        /// instance 1 and the interface.
        /// </summary>
        public static void SetMultipleMRPRole(IConfigBase interfaceSubmodule, int instanceNumber, PnMrpRole role)
        {
            if (interfaceSubmodule == null)
            {
                throw new ArgumentNullException(nameof(interfaceSubmodule));
            }
            if (instanceNumber < 0)
            {
                // Negative numbers throw, while zero is allowed through to the handler lookup.
                throw new ArgumentOutOfRangeException(nameof(instanceNumber), "instance must be greater than 0");
            }

            var instanceObject = 
                new MultipleMrpInterfaceSubmoduleHandler(interfaceSubmodule).GetInstanceOfInterface(instanceNumber);

            // The MRP role of the instance is only changed if the instance object exists
            if (instanceObject != null)
            {
                // The role is written before the switching check below, so that check already sees
                // the new value.
                instanceObject.SetAttribute(ModelObjectDataIdFactory.PnInstanceMrpRole, (uint)role);
            }

            // Roles other than NotInRing link the instance's selected ports. NotInRing drops the
            // instance's links and clears flags on ports no other instance uses.
            if (instanceObject != null && role != PnMrpRole.NotInRing)
            {
                LinkPortsToInstance(interfaceSubmodule, instanceNumber, instanceObject);
            }
            else if (instanceObject != null)
            {
                RemoveDomainInstanceToPortRelations(interfaceSubmodule, instanceObject, instanceNumber);
            }

            //switching mrp
            if (instanceNumber == 1)
            {
                return;
            }

            // Computed after the role above was stored and with instance 1 excluded, so it tells
            // whether any other instance is now in a ring. For example, setting instance 2 to
            // NotInRing while instance 3 is also NotInRing yields false.
            bool areMultipleInstancesActiveBeforeSettingMrpRole = AreMultipleInstancesActive(interfaceSubmodule.ConfigObject, 1);
            
            var firstInstance = new MultipleMrpInterfaceSubmoduleHandler(interfaceSubmodule).GetInstanceOfInterface(1);
            // Read through GetMultipleRole, so it comes from instance 1 when any instance holds a
            // role and from the interface attribute otherwise.
            uint firstInstanceRole =
                (UInt32) GetMultipleRole(interfaceSubmodule.ConfigObject, 1);
            // No other instance in a ring means the interface falls back to single MRP: instance
            // 1's role and diagnostics move onto the interface.
            if (!areMultipleInstancesActiveBeforeSettingMrpRole)
            {
                //switching to mrp from multiple mrp. Always act when non multiple mrp. Not filter role=null. Just change all attributes !!!
                ReturningToMrpFromMultipleMrp(interfaceSubmodule, firstInstance, firstInstanceRole);
            }
            else if (firstInstanceRole == 0)
            {
                //switching to multiple mrp from mrp
                SwitchingToMultipleMrpFromMrp(interfaceSubmodule, firstInstance);
            }
        }

        /// <summary>
        /// The suppression attributes only silence code-analysis rules and do not change behavior.
        /// </summary>
        [SuppressMessage("Microsoft.Globalization", "CA1303:Do not pass literals as localized parameters",
            MessageId = "Siemens.Simatic.HwConfiguration.Basics.Utilities.NavigationUtilities.GetCommonSubnet(Siemens.Automation.ObjectFrame.ICoreObject)",
            Justification = "OLDCODE")]
        [SuppressMessage("Microsoft.Globalization", "CA1303:Do not pass literals as localized parameters",
            MessageId = "Siemens.Automation.Basics.Basics.Message.#ctor(System.String)",
            Justification = "OLDCODE")]
        [SuppressMessage("Microsoft.Globalization", "CA1303:Do not pass literals as localized parameters",
            MessageId = "Siemens.Automation.Basics.Basics.Message.#ctor(System.String,Siemens.Automation.Basics.Basics.MessageType)",
            Justification = "OLDCODE")]
        [SuppressMessage("Microsoft.Globalization", "CA1303:Do not pass literals as localized parameters",
            MessageId = "Siemens.Automation.Basics.Basics.Message.#ctor(System.String,Siemens.Automation.Basics.Basics.MessageType,Siemens.Simatic.HwConfiguration.Basics.Basics.Messages.MessageContext)",
            Justification = "OLDCODE")]
        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope",
            MessageId = "Siemens.Simatic.HwConfiguration.Basics.Basics.Messages.MessageContext.#ctor(Siemens.Automation.Basics.Basics.Api.LocationResolver,System.String)",
            Justification = "OLDCODE")]
        [SuppressMessage("Microsoft.Globalization", "CA1303:Do not pass literals as localized parameters",
            MessageId = "Siemens.Simatic.HwConfiguration.Basics.Basics.IBaseConfigObjectCollection.ContainsCoreObject(Siemens.Automation.ObjectFrame.ICoreObject)",
            Justification = "OLDCODE")]
        [SuppressMessage("Microsoft.Security", "CA2100:Review SQL queries for security vulnerabilities",
            Justification = "Not a valid issue. OLDCODE")]
        [SuppressMessage("Microsoft.Globalization", "CA1303:Do not pass literals as localized parameters",
            MessageId = "Siemens.Simatic.HwConfiguration.Basics.Basics.ConfigBase.InternalErrorReport(System.String,Siemens.Simatic.HwConfiguration.Basics.Basics.SourceFileInfo)",
            Justification = "OLDCODE")]
        public static int GetInstanceNumberWithFallback(IConfigBase subnet, ICoreObjectCollection ring, 
                                                        IConfigBase multipleMrpCapableInterfaceSubmodule)
        {
            if (subnet == null)
            {
                throw new ArgumentNullException(nameof(subnet));
            }

            if (ring == null)
            {
                throw new ArgumentNullException(nameof(ring));
            }

            if (multipleMrpCapableInterfaceSubmodule == null)
            {
                throw new ArgumentNullException(nameof(multipleMrpCapableInterfaceSubmodule));
            }
            int baseNumber;
            var allRingsOfNet = DomainManagementUtility.GetMrpRingsOnSubnet(subnet, out baseNumber);
            if (allRingsOfNet == null)
            {
                return -1;
            }

            // The core objects are copied one by one because CanConfigureRing works on an
            // IConfigObjectCollection.
            var ring_list = subnet.HwcnBasicsFacade.CreateConfigObjectCollection(null, false);
            int instanceNumberOfRing;
            // ReSharper disable once LoopCanBeConvertedToQuery
            foreach (var coreObject in ring.Cast<ICoreObject>())
            {
                ring_list.AddCoreObject(coreObject);
            }
            // The boolean result is ignored; the out instance number alone carries the answer,
            // with -1 meaning no instance.
            CanConfigureRing(allRingsOfNet, ring_list, multipleMrpCapableInterfaceSubmodule, out instanceNumberOfRing);
            return instanceNumberOfRing;
        }

        /// <summary>
        /// Same as the core-object overload, but it accepts the ring already as a config object
        /// collection.
        /// </summary>
        public static int GetInstanceNumberWithFallback(IConfigBase subnet, IConfigObjectCollection ring, IConfigBase multipleMrpCapableInterfaceSubmodule)
        {
            if (subnet == null)
            {
                throw new ArgumentNullException(nameof(subnet));
            }
            if (ring == null)
            {
                throw new ArgumentNullException(nameof(ring));
            }
            if (multipleMrpCapableInterfaceSubmodule == null)
            {
                throw new ArgumentNullException(nameof(multipleMrpCapableInterfaceSubmodule));
            }

            var allRingsOfNet = DomainManagementUtility.GetMrpRingsOnSubnet(subnet, out var baseNumber);
            if (allRingsOfNet == null)
            {
                return -1;
            }
            
            CanConfigureRing(allRingsOfNet, ring, multipleMrpCapableInterfaceSubmodule, out var instanceNumberOfRing);
            return instanceNumberOfRing;
        }

        /// <summary>
        /// Decides which instance of the interface serves the given ring. If an instance's ring
        /// ports already connect only into this ring, that instance wins. Otherwise the method
        /// records the instance each subnet ring already uses, locates this ring in the subnet's
        /// list, and picks a free instance number by that position. It returns false with -1 when
        /// nothing is free.
        /// </summary>
        public static bool CanConfigureRing(List<IConfigObjectCollection> allRingsOfNet, IConfigObjectCollection ring, IConfigBase multipleMrpCapableInterfaceSubmodule, out int instanceNumberOfRing) 
        {
            // Keys are 1-based ring positions in allRingsOfNet; values are the interface's
            // instance on that ring, or -1 when it has none.
            Dictionary<int, int> instancesOfRings = new Dictionary<int, int>();
            if (allRingsOfNet == null)
            {
                throw new ArgumentNullException(nameof(allRingsOfNet));
            }
            if (ring == null)
            {
                throw new ArgumentNullException(nameof(ring));
            }
            if (multipleMrpCapableInterfaceSubmodule == null)
            {
                throw new ArgumentNullException(nameof(multipleMrpCapableInterfaceSubmodule));
            }
            // Read as int here; it bounds both the instance scan and the free-number search.
            int maxInstances = multipleMrpCapableInterfaceSubmodule.AttributeAccess.GetAnyAttribute<int>(CommonSubmoduleItemData.PnMrpMaxInstances);

            instanceNumberOfRing = GetInstanceNumberOfMultipleInterface(ring, multipleMrpCapableInterfaceSubmodule, maxInstances);
            // An existing instance on this ring is reused without looking at any other ring.
            if (instanceNumberOfRing != -1)
            {
                return true;
            }
            var ring_enumerable = ring.Cast<IConfigObject>();
            
            int baseringNumber = 0;

            // Every ring is scanned so instancesOfRings is complete, even after the ring's own
            // position has been found.
            for (int i = 1; i <= allRingsOfNet.Count; i++) 
            {
                int currentInstanceNumberOfRing = 
                    GetInstanceNumberOfMultipleInterface(allRingsOfNet[i - 1], multipleMrpCapableInterfaceSubmodule, maxInstances);
                instancesOfRings.Add(i, currentInstanceNumberOfRing);

                // If found one, no need to query for others because to get the 'Nth' Instance of the 'ring' you need one (not necesserally the right one) instance of every ring.
                if (baseringNumber == 0)
                {
                    // Only the first matching position is kept; GetRingNumber returns 0 for a
                    // non-match, so 0 here means not found yet.
                    baseringNumber = GetRingNumber(allRingsOfNet, ring_enumerable, multipleMrpCapableInterfaceSubmodule, i);
                }
            }

            // If no ring in the list matched, baseringNumber stays 0 and GetInstanceNumberOfRing
            // then finds no free number and returns -1.
            instanceNumberOfRing = GetInstanceNumberOfRing(maxInstances, baseringNumber, instancesOfRings);

            //instanceNumberOfRing is -1 if no free instances of mrp are available
            return (instanceNumberOfRing != -1);
        }

        /// <summary>
        /// Links a port to an instance from the instance's side; the instance object is assumed to
        /// exist because it is used without a null check.
        /// </summary>
        public static void AssignPortToDomainInstance(IConfigBase multipleMrpCapableInterfaceSubmodule, ICoreObject portSubmodule, int instanceNumber)
        {
            ICoreObject instance = new MultipleMrpInterfaceSubmoduleHandler(multipleMrpCapableInterfaceSubmodule).GetInstanceOfInterface(instanceNumber);
            instance.AddLink(DomainInstanceData.DomainInstanceToPorts, portSubmodule);
        }
        
        /// <summary>
        /// Get the instance of the interface whose ring ports are all connected to interfaces of the given ring
        /// </summary>
        /// <param name="ring">The ring to check</param>
        /// <param name="interfaceSubmodule">The interface of the ring-port-Interconnection</param>
        /// <param name="numberOfInstances">The number of instances of the interface</param>
        /// <returns>The instance number on this "ring" with this "interface Module" or -1 if there is none</returns>
        public static int GetInstanceNumberOfMultipleInterface(IConfigObjectCollection ring, IConfigBase interfaceSubmodule, int numberOfInstances)
        {
            if (ring == null)
            {
                throw new ArgumentNullException(nameof(ring));
            }
            if (interfaceSubmodule == null)
            {
                throw new ArgumentNullException(nameof(interfaceSubmodule));
            }

            var multipleMrpInterfaceSubmoduleHandler = new MultipleMrpInterfaceSubmoduleHandler(interfaceSubmodule);
            for (var i = 0; i < numberOfInstances; i++)
            {
                var portsOfInstance = multipleMrpInterfaceSubmoduleHandler.GetSelectedPortsOfInstance(i + 1);
                // Union keeps each partner port once, so two selected ports wired to the same
                // partner count it once.
                var partnerPorts = new List<IConfigBase>();
                foreach (IConfigBase selectedPort in portsOfInstance)
                {
                    partnerPorts = 
                        partnerPorts.Union(Utility.GetPartnerPorts(selectedPort)).ToList();
                }
                if (partnerPorts.Count != 0)
                {
                    bool allPartnerPortsOnRing = true;
                    foreach (IConfigBase partnerPort in partnerPorts)
                    {
                        var partnerInterface = 
                            NavigationUtilities.GetInterfaceFromPort(partnerPort);
                        // Every partner's interface must be a member of the ring; a single partner
                        // outside it rejects this instance.
                        allPartnerPortsOnRing &= 
                            ring.Contains(partnerInterface);
                    }
                    if (allPartnerPortsOnRing)
                    {
                        return i + 1;
                    }
                }
            }

            return -1;
        }

        /// <summary>
        /// True when every selected ring port of the instance has a distinct partner port. For
        /// example, 2 selected ports wired to 2 different partners give 2 == 2, true, while one
        /// unwired port gives 1 != 2, false. A null interface or instance -1 returns false.
        /// </summary>
        public static bool IsThereEnoughPortInterconnection(IConfigBase interfaceSubmodule, int instanceNumber)
        {
            bool result = false;

            if (instanceNumber != -1 && interfaceSubmodule != null)
            {
                var multipleMrpInterfaceSubmoduleHandler = new MultipleMrpInterfaceSubmoduleHandler(interfaceSubmodule);
                var portsOfInstance = multipleMrpInterfaceSubmoduleHandler.GetSelectedPortsOfInstance(instanceNumber);
                var partnerPorts = new List<IConfigBase>();
                foreach (IConfigBase selectedPort in portsOfInstance)
                {
                    partnerPorts = 
                        partnerPorts.Union(Utility.GetPartnerPorts(selectedPort)).ToList();
                }

                // Partners are deduplicated, so two ports wired to the same partner also give
                // false.
                result = (partnerPorts.Count == portsOfInstance.Count);
            }
            return result;
        }

        /// <summary>
        /// Finds the first domain linked to the interface that is of MRP type and has the given
        /// name, or null if none matches.
        /// </summary>
        public static IConfigObject GetMrpDomainOfInterface(IConfigBase interfaceSubmodule, string domainName)
        {
            if (interfaceSubmodule == null)
            {
                throw new ArgumentNullException(nameof(interfaceSubmodule));
            }

            var domains = interfaceSubmodule.LinkAccess.GetObjectCollection(DeviceItemData.Domains);
            AttributeAccessCode attributeAccessCode = new AttributeAccessCode();
            foreach (IConfigObject domain in domains)
            {
                // GetNew gives each domain a fresh access code, so a failed read on one domain
                // does not carry its state into the next.
                var domainType =
                    (PnDomainType) domain.AttributeAccess.GetAnyAttribute<byte>(DomainItemData.PnDomainType.Name,
                        attributeAccessCode.GetNew());
                // Domains whose type attribute cannot be read are skipped rather than treated as
                // MRP.
                if (attributeAccessCode.IsOkay && domainType == PnDomainType.Mrp && domain.GetName() == domainName)
                {
                    return domain;
                }
            }
            return null;
        }

        /// <summary>
        /// This method is called from the insight root object in the task 'onPostLoadFinished'.
        /// </summary>
        /// <param name="interfaceSubmodule">The interface to add the mrp domain</param>
        /// <param name="acfDomainManagement">The ACF domain management as <see cref="IAcfDomainManagement"/></param>
        internal static void AddMultipleInstanceSupportedInterface(IConfigBase interfaceSubmodule, IAcfDomainManagement acfDomainManagement)
        {
            bool instanceOfMultipleMrpAdded = false;
            int maxInstances = interfaceSubmodule.AttributeAccess.GetAnyAttribute<int>(CommonSubmoduleItemData.PnMrpMaxInstances);

            EngineeringSystemStates systemState = interfaceSubmodule.ConfigObject.HwcnBasicsFacade.EngineeringSystemState;
            // The system state is a flag set, so load and import are tested by masking single
            // bits.
            bool isLoadOperation = (systemState & EngineeringSystemStates.LoadOperation) == EngineeringSystemStates.LoadOperation;

            if ((systemState & EngineeringSystemStates.Import) != EngineeringSystemStates.Import) // skip this code during import
            {
                // i numbers the domain names from 2 up to maxInstances, while j is the instance
                // number handed to the domain. They differ only after a default domain shifts
                // numbering.
                for (int i = 2, j = 2; i <= maxInstances; i++, j++)
                {
                    string instanceMrpDomainName = "mrpdomain-" + i.ToString();

                    // Outside a load this runs for every instance; during a load it runs only
                    // where no domain is found for instance i.
                    if (!isLoadOperation || MultipleMrpDataUtilities.GetDomainOfInstance(interfaceSubmodule, i) == null)
                    {
                        if (!acfDomainManagement.IsDomainNameUsed(instanceMrpDomainName, PnDomainType.Mrp))
                        {
                            // add instanceMrpDomain only if not exists
                            acfDomainManagement.AddDomain(instanceMrpDomainName, PnDomainType.Mrp, false);
                        }

                        bool currentDomainIsDefault;
                        // Returns null with the flag false when the domain or its media redundancy
                        // ACF is missing.
                        AcfMediaRedDomain instanceAcfMediaRedDomain = 
                            GetAcfMediaRedDomain(acfDomainManagement, instanceMrpDomainName, out currentDomainIsDefault);
                        
                        // A default domain counts as instance 1. For example, with maxInstances 2
                        // and mrpdomain-2 default, the interface joins it as instance 1 and
                        // maxInstances becomes 3. j drops to 1 and then steps back to 2, so
                        // mrpdomain-3 is joined as instance 2.
                        if (currentDomainIsDefault)
                        {
                            instanceAcfMediaRedDomain.AddMRPParticipant(interfaceSubmodule.ConfigObject, 1);
                            instanceOfMultipleMrpAdded = true;
                            // the default domain is handled as mrpdomain-1, which means that we should increase the maxInstances by 1 
                            // and decrease the current index by 1, to add a new mrp domain
                            maxInstances += 1;
                            j--;
                        }
                        else
                        {
                            // A null ACF simply skips this instance.
                            instanceAcfMediaRedDomain?.AddMRPParticipant(interfaceSubmodule.ConfigObject, j);
                        }
                    }
                }

                // When no default domain was met in the loop, instance 1 still needs a domain, so
                // the interface joins the default MRP domain as participant 1.
                if (!instanceOfMultipleMrpAdded && !isLoadOperation)
                {
                    // here mrpdomain-1 is assured
                    AddMrpParticipantToDefaultDomain(acfDomainManagement, interfaceSubmodule);
                }
            }
        }

        /// <summary>
        /// Adds one print subsection for MRP instance index under the media redundancy section,
        /// filled from the given property adapters. Nothing is printed when printData or printItem
        /// is null.
        /// </summary>
        internal static void AddMultipleInstancesPropertyPages(IActionDataPrintItem printItem,
                               IPrintingSection printSection, IPrintActionData printData,
                               ConfigPropertyContainer printingPropertyAdapters, int index, string controllerDialogName)
        {
            if (printData != null && printItem != null)
            {
                // The parent section is retitled as media redundancy on each call, so the last
                // call decides its values.
                printSection.SetSectionValues(PNFunctions.Heading_MediaRedundancy,
                    printSection.SortIndex, PrintingSectionStyle.Section, 1000);

                // For index 2, the subsection key is "sec_MRPInstance2" and its title is the
                // instance heading followed by 2.
                var newSection = printSection.AddSubSection("sec_MRPInstance" + index,
                    $"{PNFunctions.Heading_MrpInstance}{index}", printSection.SortIndex, PrintingSectionStyle.Section,
                    100, printItem);
                string currentLayoutPath =
                    string.Format("{0}@{1}", "sec_MultipleMediaRedundancyHeader", "sec_MRPInstance");
                // The layout prefix is one above index, so index 2 uses the prefix "3_".
                string layoutPrefix = (index + 1) + "_";
                
                PrintingUtilities.AddPrintingDataToSection(
                    newSection, printData, printingPropertyAdapters, controllerDialogName, currentLayoutPath, layoutPrefix, typeof(PNFunctions).Assembly);
            }
        }

        /// <summary>
        /// Parses the device's enumerated MRP roles, ignoring case. A missing attribute gives an
        /// empty list, which GetSupportedMrpRoles turns into NotInRing only.
        /// </summary>
        private static IList<PnMrpRole> GetDefaultSupportedMrpRoles(IConfigBase interfaceSubmodule)
        {
            var role =
                interfaceSubmodule.AttributeAccess.GetAnyAttribute<ICompositeAttribute>(
                    "Xdd:PnMrpRole/Enumerated");
            // Enum.Parse throws for a value that names no PnMrpRole member.
            IList<PnMrpRole> supportedMrpRoles = role?.Children.Select(c => (PnMrpRole) Enum.Parse(typeof (PnMrpRole),
                c.Value, true)).ToList() ?? new List<PnMrpRole>();
            return supportedMrpRoles;
        }

        /// <summary>
        /// Removes duplicated roles from the list of supported roles
        /// This should not happen, but just in case
        /// </summary>
        /// <param name="supportedMrpRoles">List of supported roles per device</param>
        private static void RemoveDuplicatedRoles(ICollection<PnMrpRole> supportedMrpRoles)
        {
            // automanager has role of manager and automanager
            //if automanager is in the list, remove the manager role
            if (supportedMrpRoles.Contains(PnMrpRole.ManagerWithAutoManager) &&
                supportedMrpRoles.Contains(PnMrpRole.AutoManager))
            {
                //remove autoManager because it is covered with ManagerWithAutoManager
                supportedMrpRoles.Remove(PnMrpRole.AutoManager);
            }

            //remove double occurence of manager role if its automanager
            if(supportedMrpRoles.Contains(PnMrpRole.Manager) &&
                supportedMrpRoles.Contains(PnMrpRole.AutoManager))
            {
                // Order matters: if ManagerWithAutoManager is present, the first step has already
                // removed AutoManager, so Manager survives. For example, {Manager, AutoManager}
                // becomes {AutoManager}, while {Manager, AutoManager, ManagerWithAutoManager}
                // becomes {Manager, ManagerWithAutoManager}. Remove drops only the first
                // occurrence.
                supportedMrpRoles.Remove(PnMrpRole.Manager);
            }
        }

        /// <summary>
        /// Moves an instance's port link from the old port to the new one, marks the new port as a
        /// selected ring port, and clears the old port's mark once no instance links to it. Any
        /// null argument makes it a no-op.
        /// </summary>
        private static void ChangeSelectedPort(ICoreObject instanceObject,
            IConfigObject newPort, IConfigObject oldPort)
        {
            if (oldPort == null || newPort == null || instanceObject == null)
            {
                return;
            }
            
             //new port get role from old port to keep the sequence
            KeepSequenceOfRingPortLinks(oldPort, newPort, instanceObject);

            //new port is selected via multiple mrp properties
            newPort.AttributeAccess.SetAnyAttribute<bool>(CommonSubmoduleItemData.PnMrpIsSelectedRingPort, true);

            //check if instance is assigned to current port as selecteded port
            using (ICoreObjectCollection instances =
                    oldPort.ConfigObject.CoreObject.GetLinkedObjects(DeviceItemBaseData.PortToDomainInstances, GetLinkedObjectsFlags.AllowUnspecifiedDirection))
            {
                //assigned instances count should be 0 (because it is assigned to the new port)
                if(instances.Count == 0)
                {
                    //old port isn't selected for a multiple mrp instance anymore
                        oldPort.AttributeAccess.SetAnyAttribute<bool>(CommonSubmoduleItemData.PnMrpIsSelectedRingPort, false);
                }
            }
        }

        /// <summary>
        /// Replaces the old port's link with the new port's. When the instance has exactly two
        /// ports and the old one comes first, the new port takes that first position so the
        /// ring-port order holds. In that case nothing is added if the new port is already linked.
        /// </summary>
        private static void KeepSequenceOfRingPortLinks(IConfigObject oldPort,
            IConfigObject newPort, ICoreObject instanceObject)
        {
            ICoreObject oldCoreObject = oldPort.ConfigObject.CoreObject;
            ICoreObject newCoreObject = newPort.ConfigObject.CoreObject;

            var domainPortsCollection =
                instanceObject.GetLinkedObjects(DomainInstanceData.DomainInstanceToPorts);
            // Collection indexes are compared by object identity with the old port's core object.
            if (domainPortsCollection.Count == 2 && domainPortsCollection[0] == oldCoreObject)
            {
                //remove link from old to domaininstance
                oldCoreObject.RemoveLink(DeviceItemBaseData.PortToDomainInstances, instanceObject);
                // The old link is removed even when the new port is already present, leaving the
                // instance with its other port only.
                if (!domainPortsCollection.Contains(newCoreObject))
                {
                    //add link to list and as first node
                    domainPortsCollection.Insert(0, newCoreObject);

                    //add link from new to domaininstance
                    newCoreObject.AddLink(DeviceItemBaseData.PortToDomainInstances, instanceObject);
                }
            }
            else
            {
                //remove link
                oldCoreObject.RemoveLink(DeviceItemBaseData.PortToDomainInstances, instanceObject);
                //add new link
                newCoreObject.AddLink(DeviceItemBaseData.PortToDomainInstances, instanceObject);
            }
        }

        /// <summary>
        /// Links each currently selected port of the instance to it and flags the port as a
        /// selected ring port. skipPort is compared by reference and left untouched.
        /// </summary>
        private static void LinkPortsToInstance(IConfigBase interfaceSubmodule, int instanceNumber, ICoreObject instance, IConfigObject skipPort = null)
        {
            var multipleMrpInterfaceSubmoduleHandler = new MultipleMrpInterfaceSubmoduleHandler(interfaceSubmodule);
            foreach (IConfigBase newSelectedPort in 
                multipleMrpInterfaceSubmoduleHandler.GetSelectedPortsOfInstance(instanceNumber))
            {
                if (newSelectedPort != skipPort)
                {
                    instance.AddLink(DomainInstanceData.DomainInstanceToPorts, newSelectedPort.CoreObject);
                    newSelectedPort.AttributeAccess.SetAnyAttribute<bool>(CommonSubmoduleItemData.PnMrpIsSelectedRingPort, true);
                }
            }
        }

        /// <summary>
        /// Drops every port link of the instance and clears the selected-ring-port flag on its
        /// ports. Ports whose first linked instance has a different name are left flagged, because
        /// another instance still uses them.
        /// </summary>
        private static void RemoveDomainInstanceToPortRelations(IConfigBase interfaceSubmodule,
                                                                ICoreObject instanceObject, int instanceNumber)
        {
            var multipleMrpHandler = new MultipleMrpInterfaceSubmoduleHandler(interfaceSubmodule);
            // The instance's selected ports are captured before its links are removed below.
            var ports = multipleMrpHandler.GetSelectedPortsOfInstance(instanceNumber);
            instanceObject.RemoveLinks(DomainInstanceData.DomainInstanceToPorts);

            IList<IConfigObject> portsOfAnotherDomain = new List<IConfigObject>();
            foreach (IConfigObject portModule in interfaceSubmodule.GetPortModules())
            {
                if (portModule.AttributeAccess.GetAnyAttribute<bool>(CommonSubmoduleItemData.PnMrpIsSelectedRingPort))
                {
                    //This port is selected for other instances. Do not remove PortToDomainInstances connection for this port.
                    var instances = portModule.ConfigObject.CoreObject.GetLinkedObjects(DeviceItemBaseData.PortToDomainInstances, GetLinkedObjectsFlags.AllowUnspecifiedDirection);
                    // Only the first linked instance is compared, and by name rather than by
                    // object.
                    if (instances.IsNullOrEmpty() == false && instances[0].GetName() != instanceObject.GetName())
                    {
                        portsOfAnotherDomain.Add(portModule);
                    }
                }
            }
            foreach (var port in ports)
            {
                // Uses Equals, so a port counts as shared only if it matches one of the collected
                // ports.
                if (!portsOfAnotherDomain.Any(p => port.Equals(p)))
                {
                    port.AttributeAccess.SetAnyAttribute<bool>(CommonSubmoduleItemData.PnMrpIsSelectedRingPort, false);
                }
            }
        }

        /// <summary>
        /// Moves instance 1's role and diagnostics setting onto the interface for single-MRP mode
        /// and resets both on the instance.
        /// </summary>
        private static void ReturningToMrpFromMultipleMrp(IConfigBase interfaceSubmodule,
            ICoreObject firstInstance, uint firstInstanceRole)
        {
            //workflow: instance => attribute => role
            //set instance role to notInRing
            firstInstance.SetAttribute(ModelObjectDataIdFactory.PnInstanceMrpRole, (uint)PnMrpRole.NotInRing);
            //set interface role to first instance role
            interfaceSubmodule.AttributeAccess.SetAnyAttribute<uint>(CommonSubmoduleItemData.PnMrpRole.Name, firstInstanceRole);
            
            //multiple diagnostigs to one diagnostics
            bool firstInstanceDiagnosis = firstInstance.GetAttribute<bool>(ModelObjectDataIdFactory.PnInstanceDiagnostics);
            //set instance-diagnostics to false to remove the access to this property
            firstInstance.SetAttribute(ModelObjectDataIdFactory.PnInstanceDiagnostics, false);
            // The diagnostics value was read before the instance flag was cleared; reversing those
            // steps would always write false to the interface.
            interfaceSubmodule.AttributeAccess.SetAnyAttribute<bool>(CommonSubmoduleItemData.PnMrpDiagnosis, firstInstanceDiagnosis);
        }
        
        /// <summary>
        /// Reverse of ReturningToMrpFromMultipleMrp: moves the interface's role and diagnostics
        /// into instance 1 and resets them on the interface. If that role is in a ring, instance
        /// 1's selected ports are linked and flagged.
        /// </summary>
        private static void SwitchingToMultipleMrpFromMrp(IConfigBase interfaceSubmodule,
            ICoreObject firstInstance)
        {
            // The role is read before the interface attribute is overwritten with NotInRing below.
            var role =
                (PnMrpRole)
                    interfaceSubmodule.AttributeAccess.GetAnyAttribute<uint>(CommonSubmoduleItemData.PnMrpRole.Name);
            firstInstance.SetAttribute(
                ModelObjectDataIdFactory.PnInstanceMrpRole, (uint) role);
            interfaceSubmodule.AttributeAccess.SetAnyAttribute<uint>(CommonSubmoduleItemData.PnMrpRole.Name,
                (uint) PnMrpRole.NotInRing);
            // A NotInRing role moved into instance 1 needs no ring ports, so linking is skipped.
            if (role != PnMrpRole.NotInRing)
            {
                var multipleMrpHandler =
                    new MultipleMrpInterfaceSubmoduleHandler(interfaceSubmodule);

                foreach (IConfigBase port in multipleMrpHandler.GetSelectedPortsOfInstance(1))
                {
                    firstInstance.AddLink(DomainInstanceData.DomainInstanceToPorts, port.CoreObject);
                    port.AttributeAccess.SetAnyAttribute<bool>(CommonSubmoduleItemData.PnMrpIsSelectedRingPort, true);
                }
            }

            //multiple diagnostigs to one diagnostics
            bool firstInstanceDiagnosis = 
                interfaceSubmodule.AttributeAccess.GetAnyAttribute<bool>(CommonSubmoduleItemData.PnMrpDiagnosis);
            //set interface-diagnostics to false to remove the access to this property
            interfaceSubmodule.AttributeAccess.SetAnyAttribute<bool>(CommonSubmoduleItemData.PnMrpDiagnosis, false);
            // Written from the value captured before the interface flag was cleared.
            firstInstance.SetAttribute(ModelObjectDataIdFactory.PnInstanceDiagnostics, firstInstanceDiagnosis);
        }

        /// <summary>
        /// Get the instance number from the possibles one to this mrp ring
        /// Important: 
        /// If we have 3 rings with 3 instances and this ring have 2 instances and use the interface on the instance 2 
        /// the instance number should not be 2 in every case
        /// Ex: InterfaceRedis=1;PortA of this interface is linked with the instance 3; The new instance should be the instance 2 
        /// </summary>
        /// <param name="numberOfInstances">The number of instances of the interface</param>
        /// <param name="ringNumber">The number of the ring in the list of rings of the net</param>
        /// <param name="instancesOfRings">The instance number of the interface per ring, -1 if none</param>
        /// <returns>The free instance number or -1</returns>
        private static int GetInstanceNumberOfRing(int numberOfInstances, int ringNumber, IDictionary<int, int> instancesOfRings)
        {
            // Starts at -1 so that one ring without an instance, the ring itself, selects the
            // first free number.
            int instancesOfOtherRingsWithoutRedis = -1;
            int freeInstance;

            for (int i = 1; i <= ringNumber; i++)
            {
                if (instancesOfRings[i] == -1)
                {
                    instancesOfOtherRingsWithoutRedis++;
                }
            }
            // Get the instance number of the free instance (ex. the 3th in the list of free instances)
            freeInstance = -1;
            // Every free number is visited and the counter keeps decreasing past zero, so at most
            // one number matches. If the counter starts below zero, as when ringNumber is 0, the
            // result stays -1.
            for (int i = 1; i <= numberOfInstances; i++)
            {
                if (!instancesOfRings.Values.Contains(i))
                {
                    if (instancesOfOtherRingsWithoutRedis-- == 0)
                    {
                        freeInstance = i;
                    }
                }
            }
            return freeInstance;
        }

        /// <summary>
        /// Returns i, the 1-based position, when ring i holds exactly the same objects as the given
        /// ring and includes the interface; otherwise it returns 0.
        /// </summary>
        private static int GetRingNumber(IList<IConfigObjectCollection> allRingsOfNet, IEnumerable<IConfigObject> ring_enumerable, IConfigBase multipleMrpCapableInterfaceSubmodule, int i) 
        {
            IEnumerable<IConfigObject> individual_ring_enumerable = allRingsOfNet[i - 1].Cast<IConfigBase>().Cast<IConfigObject>();
            // Two Except checks in both directions test set equality, so element order and
            // repeated entries do not matter.
            if (individual_ring_enumerable.Except(ring_enumerable).Count() == 0 && ring_enumerable.Except(individual_ring_enumerable).Count() == 0 &&
                allRingsOfNet[i - 1].Contains(multipleMrpCapableInterfaceSubmodule))
            {
                return i;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Adds the interface as participant 1 of the first MRP domain flagged as default and
        /// stops; without a default domain it does nothing.
        /// </summary>
        private static void AddMrpParticipantToDefaultDomain(IAcfDomainManagement acfDomainManagement,
            IConfigBase interfaceSubmodule)
        {
            // ReSharper disable once LoopCanBeConvertedToQuery
            foreach (IConfigBase domain in acfDomainManagement.GetDomainsOfType(PnDomainType.Mrp).Values)
            {
                // The ACF is looked up for every domain, but it is used only for the default one.
                var mediaRedunDomain =
                    domain.AcfManager.GetAcfByName("AcfMediaRedDomain") as AcfMediaRedDomain;
                if (domain.AttributeAccess.GetAnyAttribute<bool>(
                    DomainItemData.PnIsDefaultDomain))
                {
                    mediaRedunDomain.AddMRPParticipant(interfaceSubmodule.ConfigObject, 1);
                    return;
                }
            }
        }

        /// <summary>
        /// Resolves a named MRP domain's media redundancy ACF. When the domain or ACF is missing it
        /// returns null and reports false; otherwise it reports the domain's default flag.
        /// </summary>
        private static AcfMediaRedDomain GetAcfMediaRedDomain(IAcfDomainManagement acfDomainManagement, string instanceMrpDomainName, out bool currentDomainIsDefault)
        {
            var mrpDomain = acfDomainManagement.GetDomain(instanceMrpDomainName, PnDomainType.Mrp);
            if (mrpDomain == null)
            {
                currentDomainIsDefault = false;
                return null;
            }

            // ReSharper disable once PossibleNullReferenceException
            var instanceAcfMediaRedDomain = 
                mrpDomain.AcfManager.GetAcfByName("AcfMediaRedDomain") as AcfMediaRedDomain;

            if (instanceAcfMediaRedDomain == null)
            {
                currentDomainIsDefault = false;
                return null;
            }

            // The default flag is only read once the ACF exists, so a true flag always comes with
            // a non-null result.
            currentDomainIsDefault = mrpDomain.AttributeAccess.GetAnyAttribute<bool>(DomainItemData.PnIsDefaultDomain);

            return instanceAcfMediaRedDomain;
        }                

    }
}
