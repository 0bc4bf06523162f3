using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Port
{
    /// <summary>
    /// Defines the filter for the browsing options of the port
    /// </summary>
    class PnPortBrowsingFilter : IBrowsingFilter
    {
        /// <summary>
        /// The filter ID.
        /// </summary>
        private Guid m_FilterId;

        /// <summary>
        /// The configuration object.
        /// </summary>
        readonly IConfigBase m_ConfigObject;

        /// <summary>
        /// Port is in create mode or not.
        /// </summary>
        readonly bool m_IsPartnerPortEmpty;

        /// <summary>
        /// Gets the configuration object.
        /// </summary>
        /// <value>The configuration object.</value>
        protected virtual IConfigBase ConfigObject
        {
            get
            {
                return m_ConfigObject;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PnPortBrowsingFilter"/> class.
        /// </summary>
        /// <param name="configObject">The configuration object.</param>
        /// <param name="isPartnerPortEmpty">Whether the partner port is empty.</param>
        public PnPortBrowsingFilter(IConfigBase configObject, bool isPartnerPortEmpty)
        {
            m_ConfigObject = configObject;
            m_IsPartnerPortEmpty = isPartnerPortEmpty;
            // Each instance gets a fresh id, so a clone never shares the FilterId of its source.
            m_FilterId = Guid.NewGuid();
        }

        #region interface IBrowsingFilter

        /// <summary>
        /// Clone this filter.
        /// </summary>
        /// <returns>
        /// A copy of the filter.
        /// </returns>
        public IBrowsingFilter Clone()
        {
            return new PnPortBrowsingFilter(ConfigObject, m_IsPartnerPortEmpty);
        }

        /// <summary>
        /// Gets the unique ID of this filter object.
        /// </summary>
        /// <value>A GUID reflecting the unique ID of the filter.</value>
        public Guid FilterId
        {
            get
            {
                return m_FilterId;
            }
        }

        /// <summary>
        /// Creates the filter expression tree.
        /// </summary>
        /// <param name="treeGenerator">A tree generator suitable to generate expressions for the underlying repository.</param>
        /// <returns>An expression in the specified expression type.</returns>
        public object GetExpressionTree(IExpressionTreeGenerator treeGenerator)
        {
            // No expression tree is supplied. The rules of this filter live in MatchesFilter.
            return null;
        }

        /// <summary>
        /// Matches the filter.
        /// </summary>
        /// <param name="browsable">The browsable object.</param>
        /// <returns><c>true</c> if the specified object should be displayed, otherwise <c>false</c>.</returns>
        public bool MatchesFilter(IBrowsable browsable)
        {
            // Anything that is not a core object is never listed.
            ICoreObject coreObject = browsable as ICoreObject;

            if (coreObject == null)
            {
                return false;
            }
            DeviceItemType deviceItemType = DeviceItemType.Get(coreObject);
            // Items with a missing or invalid device item type are hidden.
            if (deviceItemType != null && deviceItemType.TypeIsValid)
            {
                // A port is listed only if it can become the partner of the configured port.
                if (deviceItemType.Port)
                {
                    IConfigBase testedObject = m_ConfigObject.HwcnBasicsFacade.GetConfigObject(coreObject);
                    return PortUtility.CanConnectToPartnerPort(m_ConfigObject, testedObject, false);
                }
                else if (CanDescendentsHavePorts(coreObject, deviceItemType))
                {
                    // A container is listed only if at least one port below it could be connected.
                    return ModuleHasPorts(coreObject, deviceItemType);
                }
            }
            return false;
        }
        /// <summary>
        /// To Get elements that are of certain DeviceItem Type
        /// </summary>
        /// <param name="coreObject">CoreObject whose Elements Has to be checked.</param>
        /// <param name="deviceItemType">Type of the child objects which have to be queried</param>
        /// <returns>returns the collection of core objects</returns>
        static List<ICoreObject> GetElementsWithGivenDeviceItemType(ICoreObject coreObject, DeviceItemTypes deviceItemType)
        {
            List<ICoreObject> congifElements = new List<ICoreObject>();
            // Only direct elements are collected. The linked-object collection is disposed after
            // the scan.
            using (var elements = coreObject.GetLinkedObjects(DeviceItemData.Elements))
            {
                foreach (ICoreObject element in elements)
                {
                    if (DeviceItemType.Get(element).IsAnyTypeOf(deviceItemType))
                    {
                        congifElements.Add(element);
                    }
                }
            }
            return congifElements;
        }
        /// <summary>
        /// To check if the module is capable of having products basically interface submodules.
        /// Here, we expand the CPU, CP and Hexagon and get the submodule. If we do not find
        /// submodule, then we check directly if module is capable of having internal port.
        /// </summary>
        /// <param name="coreObject">coreObject whose parent has to be checked.</param>
        /// <param name="dit">Device item type of the object.</param>
        /// <returns>Whether the submodule is valid or not.</returns>
        bool ModuleHasPorts(ICoreObject coreObject, DeviceItemType dit)
        {
            // CPUs, CPs, head modules and non-programmable targets hold their ports under
            // interface submodules, so those are searched first.
            if (CanDescendentsHaveInterfaces(coreObject, dit))
            {
                List<ICoreObject> configSubmodules = GetElementsWithGivenDeviceItemType(coreObject, DeviceItemTypes.Interfacesubmodule);
                if (configSubmodules != null && configSubmodules.Count > 0)
                {
                    foreach (ICoreObject module in configSubmodules)
                    {
                        List<ICoreObject> configPorts = GetElementsWithGivenDeviceItemType(module, DeviceItemTypes.Port);
                        // The first interface submodule that has a connectable port decides the
                        // result. Submodules without one do not end the search.
                        if (HasConnectablePorts(configPorts))
                        {
                            return true;
                        }
                    }
                }
            }

            // Next, ports held directly by a module or interface submodule are checked.
            if (dit.Module || dit.InterfaceSubmodule)
            {
                List<ICoreObject> configPorts = GetElementsWithGivenDeviceItemType(coreObject, DeviceItemTypes.Port);
                if (configPorts != null && configPorts.Count > 0)
                {
                    return HasConnectablePorts(configPorts);
                }
            }

            return false;
        }

        /// <summary>
        /// Checks whether the submodule is valid or not.
        /// </summary>
        /// <param name="coreObject">coreObject for which, we need to check that parent is valid or not.</param>
        /// <param name="dit">device Item type of the object.</param>
        /// <returns>returns if submodule is valid or not.</returns>
        static bool CanDescendentsHaveInterfaces(ICoreObject coreObject, DeviceItemType dit)
        {
            if (dit.Cpu || dit.Cp || dit.Headmodule || coreObject.IsTypeOf(typeof(NonProgrammableTargetData).FullName)
                || coreObject.IsTypeOf(typeof(MainNonProgrammableTargetData).FullName))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Checks whether the submodule is valid or not.
        /// </summary>
        /// <param name="coreObject">coreObject for which, we need to check that parent is valid or not.</param>
        /// <param name="dit">device Item type of the object.</param>
        /// <returns>returns if submodule is valid or not.</returns>
        static bool CanDescendentsHavePorts(ICoreObject coreObject, DeviceItemType dit)
        {
            // This is the same set as CanDescendentsHaveInterfaces, plus interface submodules,
            // which can hold ports themselves.
            if (dit.Cpu || dit.Cp || dit.Headmodule || dit.InterfaceSubmodule || coreObject.IsTypeOf(typeof(NonProgrammableTargetData).FullName)
                || coreObject.IsTypeOf(typeof(MainNonProgrammableTargetData).FullName))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Gets a value indicating whether this filter has connectable ports or not.
        /// </summary>
        /// <returns>Flag stating whether the filter has connectable ports or not.</returns>
        bool HasConnectablePorts(IEnumerable<ICoreObject> ports)
        {
            // An empty sequence yields false. The scan stops at the first connectable port.
            foreach (ICoreObject port in ports)
            {
                IConfigBase configObject = m_ConfigObject.HwcnBasicsFacade.GetConfigObject(port);
                if (PortUtility.CanConnectToPartnerPort(m_ConfigObject, configObject, false))
                {
                    return true;
                }
            }
            return false;
        }
        #endregion
    }
}
