namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO
{
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.HwConfiguration.Basics.Basics;
    using Siemens.Welrator.HwConfiguration.Basics.Utilities;
    using System.Collections.Generic;
    using Siemens.Welrator.HwConfiguration.Model;
    using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
    using ITypedModelObjectPNInterface = Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.PNInterface.ITypedModelObjectPNInterface;

    /// <summary>
    /// Defines a checker which determines if the current interface is part of a ring with an inactive mrp.
    /// </summary>
    internal class MrpWithoutRoleInRingChecker : PNIO._Interface.IMrpWithoutRoleInRingChecker
    {
        /// <summary>
        /// The interface submodule.
        /// </summary>
        private ICoreObject m_InterfaceSubmodule;

        /// <summary>
        /// Initializes a new instance of the <see cref="MrpWithoutRoleInRingChecker"/> class.
        /// </summary>
        /// <param name="interfaceSubmodule">The submodule with Actual_Attributes the checker should be executed for.</param>
        internal MrpWithoutRoleInRingChecker(ICoreObject interfaceSubmodule)
        {
            // The checker is bound to one interface submodule for its lifetime, so a null
            // submodule is rejected here rather than on the first check.
            this.m_InterfaceSubmodule = interfaceSubmodule ?? throw new System.ArgumentNullException(nameof(interfaceSubmodule));
        }


        /// <summary>
        /// Checks if m_InterfaceSubmodule is part of a ring without active mrp.
        /// </summary>
        /// <returns>A value indicating if the submodule is part of a ring based on R1 Protokoll.</returns>
        public bool IsMrpWithoutRoleInRing()
        {
            // Only node 0 of the interface is used to find the subnet. With no subnet, or a subnet
            // without a config object, the interface cannot be in a ring and the result is false.
            ICoreObject subnet = this.m_InterfaceSubmodule.GetConfigObject().GetNode(0).GetSubnet()?.CoreObject;
            IConfigObject configObject = subnet?.GetConfigObject();

            if (configObject == null)
            {
                return false;
            }

            IConfigObjectCollection interfaceSubmodules = configObject.GetInterfacesOfSubnet();
            // Interfaces of unmanaged switches are added before rings are built, so rings that
            // close through such switches are found too.
            AddUnmanagedSwitcesInterfaces(configObject, interfaceSubmodules);

            List<IConfigObjectCollection> ringsF = interfaceSubmodules.GetRings();
            if (ringsF == null)
            {
                return false;
            }

            IConfigBase configObjectF = this.m_InterfaceSubmodule.GetConfigObject();
            // Only the first ring that contains the interface decides the result; later rings are
            // not examined.
            foreach (IConfigObjectCollection ring in ringsF)
            {
                if (ring.Contains(configObjectF))
                {
                    return this.CheckRingWithoutActiveMrp(ring, configObjectF);
                }
            }

            return false;
        }

        private void AddUnmanagedSwitcesInterfaces(IConfigObject subnet, IBaseConfigObjectCollection interfaceSubmodules)
        {
            foreach (var unmanagedSwitch in GetUnmanagedSwitches(subnet))
            {
                var anInterfaces = unmanagedSwitch.LinkAccess.GetObjects("LinkNavigator", "GetInterfacesLocalExt");
                // Only the first interface of each switch is taken, and it is skipped if already
                // present so the ring search sees no duplicates.
                if(anInterfaces != null && anInterfaces.Count != 0 && !interfaceSubmodules.Contains(anInterfaces[0]))
                {
                    interfaceSubmodules.Add(anInterfaces[0]);
                }
            }
        }

        private IList<IConfigObject> GetUnmanagedSwitches(IConfigObject subnet)
        {
            var unmanagedSwitches = new List<IConfigObject>();
            var project = subnet.GetProject();
            foreach (ICoreObject aCoreObject in project.HwcnBasicsFacade.LinkNavigator.GetObjects(project.CoreObject, "LinkNavigator", "GetDevicesExt"))
            {
                long anUICapabilities;
                CoreAttributeAccess.GetAttributeFast<long>(aCoreObject, "UICapabilities", typeof(IPersistentExpandoData), out anUICapabilities, 1052689L, true);

                // A device counts as an unmanaged switch only when flag 16 is clear and flag
                // 1048576 is set in its UICapabilities.
                if ((anUICapabilities & 16L) == 0L && 
                    (anUICapabilities & 1048576L) > 0L)
                {
                    var aSwitch = project.HwcnBasicsFacade.GetConfigObject(aCoreObject);
                    unmanagedSwitches.Add(aSwitch);
                }
            }

            return unmanagedSwitches;
        }

        private bool IsMultipleMrpActive(ITypedModelObjectPNInterface pnInterface, IConfigBase configObject)
        {
            bool retVal = false;
            // Without MRP support the method query is skipped and multiple MRP counts as inactive.
            if (pnInterface.PnMrpSupported)
            {
                IMethodData data = m_InterfaceSubmodule.LoadHwcnBasicsFacadeDlc().CreateMethodData();
                data.Name = "GetIsMultipleMrpActive";
                configObject.BaseActions.CallMethod(data);
                retVal = (bool)data.Arguments["IsMultipleMrpActive"];
            }

            return retVal;
        }

        private bool TypedInterfaceChecks(IConfigBase interfaceSubmodule)
        {
            // The typed view comes from m_InterfaceSubmodule. The only caller passes that
            // submodule's own config object, so both refer to the same interface.
            using (ITypedModelObjectPNInterface pnInterface =
                TypedModelObjectUtility.GetTypedModelObject<ITypedModelObjectPNInterface>(this.m_InterfaceSubmodule, this.m_InterfaceSubmodule.LoadHwcnBasicsFacadeDlc()))
            {
                if (pnInterface == null)
                {
                    return false;
                }

                // True only when IsPnAddMediaRedundancyProtSupported is set but
                // PnAddMediaRedundancyProtSupported is off, MRP is supported, the MRP role is 0
                // and multiple MRP is not active.
                return pnInterface.IsPnAddMediaRedundancyProtSupported
                    && !pnInterface.PnAddMediaRedundancyProtSupported
                    && pnInterface.PnMrpSupported
                    && pnInterface.PnMrpRole == 0u
                    && !this.IsMultipleMrpActive(pnInterface, interfaceSubmodule);
            }
        }

        /// <summary>
        /// Checks if m_InterfaceSubmodule is part of a ring without mrp.
        /// </summary>
        /// <param name="ring">The ring to check.</param>
        /// <param name="interfaceSubmodule">The interface submodule.</param>
        /// <returns>A value indicating if the submodule is part of a ring based on R1 protocol.</returns>
        private bool CheckRingWithoutActiveMrp(IBaseConfigObjectCollection ring, IConfigBase interfaceSubmodule)
        {
            // Any of the first three conditions being true makes the result false. Because of
            // short-circuiting, the typed interface checks run only when none of them hold.
            return !IsDockingPortInRing(interfaceSubmodule, ring)
                && !this.IsInterfaceInMrpRing(ring, interfaceSubmodule)
                && !this.AlternativeRedundancyActive(interfaceSubmodule)
                && this.TypedInterfaceChecks(interfaceSubmodule);
        }

        /// <summary>
        /// Gets a value indicating whether AlternativeRedundancy is selected or not.
        /// </summary>
        /// <param name="configObject">The configobject to check for the attribute.</param>
        /// <returns>The value indicating whether PnAlternativeRedundancy is active.</returns>
        private bool AlternativeRedundancyActive(IConfigBase configObject)
        {
            AttributeAccessCode code = new AttributeAccessCode();
            return configObject.AttributeAccess.GetAnyAttribute<bool>("PnAlternativeRedundancy", code, false);
        }

        /// <summary>
        /// Gets a value indicating whether m_InterfaceSubmodule is included in the ring with an active mrp.
        /// </summary>
        /// <param name="ring">The ring to check.</param>
        /// <param name="interfaceSubmodule">The interface.</param>
        /// <returns>The value indicating whether m_InterfaceSubmodule is included in the ring with an active Mrp.</returns>
        private bool IsInterfaceInMrpRing(IBaseConfigObjectCollection ring, IConfigBase interfaceSubmodule)
        {
            using (ITypedModelObjectPNInterface pnInterface =
                TypedModelObjectUtility.GetTypedModelObject<ITypedModelObjectPNInterface>(interfaceSubmodule.ConfigObject.CoreObject, interfaceSubmodule.ConfigObject.HwcnBasicsFacade))
            {
                if (pnInterface == null)
                {
                    return false;
                }

                if (pnInterface.PnMrpSupported)
                {
                    var data = interfaceSubmodule.HwcnBasicsFacade.CreateMethodData();
                    data.Name = "GetIsMultipleMrpActive";
                    interfaceSubmodule.BaseActions.CallMethod(data);
                    if ((bool)data.Arguments["IsMultipleMrpActive"])
                    {
                        return this.IsMultipleMrpInstanceOfInterfaceInMrpRing(ring, interfaceSubmodule);
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Gets value indicating whether is a port in the ting over the docking with enabled mrp.
        /// </summary>
        /// <param name="interfaceSubmodule">The interface submodule.</param>
        /// <param name="ring">The ring.</param>
        /// <returns>True: at least one port in the ring is over a docking port</returns>
        private static bool IsDockingPortInRing(IConfigBase interfaceSubmodule, IBaseConfigObjectCollection ring)
        {
            foreach (IConfigBase port in interfaceSubmodule.GetPortModules())
            {
                // The first linked port whose interface is in the ring decides. Its
                // PnIsMultipleConnectionEnabled value is returned and the remaining ports are not
                // examined.
                foreach (IConfigObject portBehindPort in port.LinkAccess.GetLinkedObjects((int)DeviceItemData.PortToPorts))
                {
                    IConfigBase interfaceInRing = portBehindPort.GetInterfaceOfPort();
                    if (ring.Contains(interfaceInRing))
                    {
                        AttributeAccessCode code = new AttributeAccessCode();
                        return port.AttributeAccess.GetAnyAttribute<bool>("PnIsMultipleConnectionEnabled", code, false);
                    }
                }
            }

            return false;
        }

        private bool IsMultipleMrpInstanceOfInterfaceInMrpRing(IBaseConfigObjectCollection ring, IConfigBase interfaceSubmodule)
        {
            using (var pnInterface = TypedModelObjectUtility.GetTypedModelObject<ITypedModelObjectPNInterface>(interfaceSubmodule.ConfigObject.CoreObject, interfaceSubmodule.ConfigObject.HwcnBasicsFacade))
            {
                if (pnInterface == null)
                {
                    return false;
                }

                // Instances are numbered from 1 to PnMrpMaxInstances inclusive. A maximum of 0
                // skips the loop and yields false.
                for (int i = 1; i <= pnInterface.PnMrpMaxInstances; i++)
                {
                    var data = interfaceSubmodule.HwcnBasicsFacade.CreateMethodData();
                    data.Name = "GetSelectedRingPortsOfInstance";
                    data.Arguments["InstanceNumber"] = i;
                    interfaceSubmodule.BaseActions.CallMethod(data);
                    // TrueForAll returns true for an empty list, so an instance with no selected
                    // ring ports counts as lying in the ring.
                    if (((List<IConfigBase>)data.Arguments["SelectedRingPorts"]).TrueForAll(ringPort =>
                    {
                        return this.DoesRingportHasPartnerInterfaceInRing(ringPort, ring);
                    }))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        private bool DoesRingportHasPartnerInterfaceInRing(IConfigBase ringPort, IBaseConfigObjectCollection ring)
        {
            IConfigObjectCollection remotePortModules = ringPort.LinkAccess.GetLinkedObjects((int)DeviceItemData.PortToPorts);
            // A ring port without a linked partner port means its instance is not treated as part
            // of the ring.
            if (remotePortModules == null || remotePortModules.Count == 0)
            {
                return false;
            }

            foreach (var remotePortModule in remotePortModules)
            {
                var remoteInterface = ((IConfigBase)remotePortModule).GetInterfaceOfPort();
                // Every partner port must belong to an interface in the ring. One outside port
                // rejects the whole ring port.
                if (!ring.Contains(remoteInterface))
                {
                    return false;
                }
            }

            return true;
        }
    }
}
