using System;
using System.Collections.Generic;
using System.Linq;

using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.IPI.Constants;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.IPI.Import.Interfaces;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.IPI.Export
{
    /// <summary>
    /// Class ProfinetCpHandler handles import/export of profinet cp module.
    /// </summary>
    internal class ProfinetCpHandler : IHardwareModule
    {
        /// <summary>
        /// Name of module attributes
        /// </summary>
        private string m_ModuleAttributesName;

        /// <summary>
        /// module number
        /// </summary>
        private int m_ModuleNumber;

        /// <summary>
        /// module attributes
        /// </summary>
        private IDictionary<string, object> m_ModuleAttributes;

        /// <summary>
        /// Profinet Cp object to be exported
        /// </summary>
        private IConfigBase m_Source;

        /// <summary>
        /// Ethernet Interface and PROFINET interface modules
        /// </summary>
        private IList<IHardwareModule> m_InterfaceModules;

        /// <summary>
        /// Target project where the configuration will be imported
        /// </summary>
        private IConfigBase m_ImportTarget;

        #region Properties

        /// <summary>
        /// Gets the name of the module attributes.
        /// </summary>
        /// <value>The name of the module attributes.</value>
        private string ModuleAttributesName
        {
            get
            {
                return m_ModuleAttributesName;
            }
        }

        /// <summary>
        /// Gets the module attributes.
        /// This is valid only for export.
        /// </summary>
        /// <value>The module attributes.</value>
        public IDictionary<string, object> ModuleAttributes
        {
            get
            {
                return m_ModuleAttributes;
            }
        }

        /// <summary>
        /// Gets the childs modules.
        /// </summary>
        /// <value>The childs module.</value>
        public IList<IHardwareModule> Childs
        {
            get
            {
                return m_InterfaceModules;
            }
        }

        /// <summary>
        /// Gets  the PROFINET CP which is to be exported.
        /// </summary>
        /// <value> The Profinet CP . </value>
        public IConfigBase SourceToExport
        {
            get
            {
                return m_Source;
            }
        }
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="ProfinetCpHandler"/> class.
        /// </summary>
        /// <param name="moduleAttributesName">Module attribute name</param>
        /// <param name="targetProxy">Target where the configuration will be imported</param>
        public ProfinetCpHandler(string moduleAttributesName, IConfigBase targetProxy)
        {
            m_ModuleAttributesName = moduleAttributesName;
            m_ImportTarget = targetProxy.ConfigObject;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProfinetCpHandler"/> class.
        /// </summary>
        /// <param name="moduleAttributesName">Module attribute name</param>
        /// <param name="moduleNumber">unique module number</param>
        /// <param name="source">Profinet Cp which is to be exported</param>
        public ProfinetCpHandler(string moduleAttributesName, int moduleNumber, IConfigBase source)
        {
            m_ModuleAttributesName = moduleAttributesName;
            m_ModuleNumber = moduleNumber;
            m_ModuleAttributes = new Dictionary<string, object>();
            m_InterfaceModules = new List<IHardwareModule>();
            m_Source = source.ConfigObject;
        }

        /// <summary>
        /// Exports the module data.
        /// </summary>
        void IHardwareModule.ExportModuleAttributes()
        {
            IDictionary<string, object> attributes = new Dictionary<string, object>();

            attributes.Add("Name", AttributeUtilities.GetName(this.SourceToExport));
            attributes.Add("PositionNumber", AttributeUtilities.GetPositionNumber(this.SourceToExport));
            // The node type is written for every PROFINET CP. This lets the import side classify
            // it as Ethernet.
            attributes.Add("NodeType", (int)NodeType.ETHERNET_ELEMENTARY);
            attributes.Add("RackPositionNumber", IpiUtilities.GetRackPositionNumberFromDeviceItem(this.SourceToExport));

            // Unlike the PROFIBUS handler, this one never searches submodules for missing CP
            // attributes.
            foreach (AttributeDetails attributeDetail in AttributeHolder.GetCpAttributes())
            {
                object attributeValue;
                if (IpiUtilities.TryGetAttributeValue(this.SourceToExport, attributeDetail.SourceAttributeName, out attributeValue))
                {
                    attributes.Add(attributeDetail.SourceAttributeName, attributeValue);
                }
            }

            IList<IConfigBase> interfaceSubmodules = IpiUtilities.GetInterfaceSubmodule(this.SourceToExport);

            // Node data is put on the CP itself only when the CP has no interface submodules.
            // Otherwise each interface submodule exports its own node data through
            // ProcessChildObjects.
            if (interfaceSubmodules.Count == 0)
            {
                foreach (KeyValuePair<string, object> nodedata in ProfinetNodeHelper.GetNodeAttributes(this.SourceToExport))
                {
                    attributes.Add(nodedata.Key, nodedata.Value);
                }
            }

            m_ModuleAttributes.Add(IpiUtilities.GenerateAttributeName(this.ModuleAttributesName, m_ModuleNumber), IpiUtilities.Serialize(attributes));

            // The children are exported after the CP's own entry, and their parent name is the
            // generated CP attribute name.
            this.ProcessChildObjects(this.SourceToExport);
        }

        /// <summary>
        /// Intializes the attributes for the proxy device item .
        /// </summary>
        /// <param name="moduleDataCollection">Module data.</param>
        void IHardwareModule.IntializeModuleAttributes(IDictionary<string, IDictionary<string, object>> moduleDataCollection)
        {
            if (moduleDataCollection != null)
            {
                IDictionary<string, object> moduleData;
                if (moduleDataCollection.TryGetValue(ModuleAttributesName, out moduleData))
                {
                    IConfigBase rack = GetRack(moduleData, m_ImportTarget);
                    IConfigObject profinetCp = GetProfinetCp(rack, moduleData);
                    if (null == profinetCp)
                    {
                        return;
                    }
                    this.SetCpAttributes(moduleData, profinetCp);
                    // The interface data is read from entries whose parent is "Cpu", not this CP.
                    // It is passed to every child handler.
                    IList<IDictionary<string, object>> interfaceSubmoduleData = this.GetInterfaceSubmoduleData(moduleDataCollection);
                    ImportChildModules(moduleDataCollection, profinetCp, interfaceSubmoduleData);
                    // Slot numbers are recorded only after the children exist, so the new
                    // interface submodules are counted.
                    SetPositionNumberForProxy(profinetCp);
                    // The mapping is read back after SetPositionNumberForProxy has written the
                    // per-slot attributes.
                    profinetCp.AttributeAccess.SetGenericAttribute("PositionNumberMapping", IpiUtilities.GetPositionNumberMapping(profinetCp));
                }
            }
        }

        /// <summary>
        /// Updates the attributes for the proxy device item .
        /// </summary>
        /// <param name="moduleDataCollection">Module data.</param>
        /// <param name="updateBusAddress">allow to override bus address</param>
        void IHardwareModule.UpdateModuleAttributes(IDictionary<string, IDictionary<string, object>> moduleDataCollection, bool updateBusAddress)
        {
            // This call runs before the null check, so a null collection throws here, not silently
            // doing nothing.
            IList<IDictionary<string, object>> interfaceSubmoduleData = this.GetInterfaceSubmoduleData(moduleDataCollection);
            if (moduleDataCollection != null)
            {
                IDictionary<string, object> moduleData;
                if (moduleDataCollection.TryGetValue(ModuleAttributesName, out moduleData))
                {
                    IConfigBase rack = GetRack(moduleData, m_ImportTarget);
                    int positionNumber = (int)moduleData["PositionNumber"];
                    // Any module found at the position is treated as this CP. Unlike the PROFIBUS
                    // update, there is no compatibility check.
                    IConfigObject profinetCp = NavigationUtilities.GetElementByPositionNumber(rack, positionNumber);
                    if (null == profinetCp)
                    {
                        profinetCp = GetProfinetCp(rack, moduleData);
                        if (null == profinetCp)
                        {
                            return;
                        }
                        // The position mapping attribute is set on this create path as on initial
                        // import.
                        this.SetCpAttributes(moduleData, profinetCp);
                        this.ImportChildModules(moduleDataCollection, profinetCp, interfaceSubmoduleData);
                        SetPositionNumberForProxy(profinetCp);
                        profinetCp.AttributeAccess.SetGenericAttribute("PositionNumberMapping", IpiUtilities.GetPositionNumberMapping(profinetCp));
                    }
                    else
                    {
                        IpiUtilities.UpdateCommonAttributes(moduleData, profinetCp);
                        this.SetCpAttributes(moduleData, profinetCp);
                        // On update, the bus address flag reaches only the child interfaces. The
                        // CP attributes carry no address.
                        this.UpdateChildModules(moduleDataCollection, profinetCp, updateBusAddress, interfaceSubmoduleData);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the rack if "RackPositionNumber" property is set for profinet module otherwise it return the rack in which CPU is configured.
        /// </summary>
        /// <param name="profinetCpdata">The profinet cp data.</param>
        /// <param name="cpu">The CPU.</param>
        /// <returns> IConfigBase obj of rack</returns>
        private IConfigBase GetRack(IDictionary<string, object> profinetCpdata, IConfigBase cpu)
        {
            object rackPositionNumber;
            if (!profinetCpdata.TryGetValue("RackPositionNumber", out rackPositionNumber))
            {
                return NavigationUtilities.GetRack(cpu);
            }

            return IpiUtilities.GetRackFromCpu(cpu, (int)rackPositionNumber);
        }

        /// <summary>
        /// Processes the child object.
        /// </summary>
        /// <param name="cp">The cp.</param>
        private void ProcessChildObjects(IConfigBase cp)
        {
            IList<IConfigBase> interfaceSubmoduleList = IpiUtilities.GetInterfaceSubmodule(cp);

            // A null list ends the export here, but ExportModuleAttributes has already read Count
            // on the same call's result.
            if (interfaceSubmoduleList == null)
            {
                return;
            }

            // Get Ethernet interface and profinet interface submodules' data
            for (int moduleCount = 0; moduleCount < interfaceSubmoduleList.Count; moduleCount++)
            {
                // The child numbers start at 1. Each child keeps the generated CP attribute name
                // as its parent, which is how the import side matches them again.
                IHardwareModule module = new ProfinetInterfaceModuleHandler("PnioSubModule", moduleCount + 1, interfaceSubmoduleList[moduleCount], IpiUtilities.GenerateAttributeName(ModuleAttributesName, m_ModuleNumber));
                module.ExportModuleAttributes();
                m_InterfaceModules.Add(module);
            }
        }

        /// <summary>
        /// Handles the import of the childs of profinet cp module.
        /// </summary>
        /// <param name="moduleData">Module data.</param>
        /// <param name="cpModule">The cp module.</param>
        /// <param name="interfaceSubmodulesData">Interface submodules data</param>
        private void ImportChildModules(IDictionary<string, IDictionary<string, object>> moduleData, IConfigObject cpModule, IList<IDictionary<string, object>> interfaceSubmodulesData)
        {
            object moduleParent;
            bool interfaceModuleFound = false;
            int moduleCount = 1;
            // Children are numbered in the dictionary's order. For Dictionary that order is not
            // guaranteed to match the exported numbering.
            foreach (KeyValuePair<string, IDictionary<string, object>> data in moduleData)
            {
                if (data.Value.TryGetValue("ParentModuleName", out moduleParent))
                {
                    // if ParentModuleName is same as the Cp module then we have a 
                    // ethernet interface or profinet interface module
                    if (string.Compare(moduleParent.ToString(), this.m_ModuleAttributesName) == 0)
                    {
                        // By Pass import check here as PN Controller  and PN Device is not
                        // populated from target module settings, but from the import file itself.
                        IHardwareModule module = new ProfinetInterfaceModuleHandler(data.Key, cpModule, moduleCount, interfaceSubmodulesData);
                        module.IntializeModuleAttributes(moduleData);
                        interfaceModuleFound = true;
                        moduleCount++;
                    }
                }
            }

            // Initial scenario Default Controller and Ethernet-interface should be available.
            if (!interfaceModuleFound)
            {
                ProfinetInterfaceModuleHandler module = new ProfinetInterfaceModuleHandler(this.m_ModuleAttributesName, cpModule, moduleCount, interfaceSubmodulesData);
                ((IHardwareModule)module).IntializeModuleAttributes(moduleData);
            }
        }

        /// <summary>
        /// Handles update of the childs of profinet cp module.
        /// </summary>
        /// <param name="moduleData">Module data.</param>
        /// <param name="cpModule">The cp module.</param>
        /// <param name="updateBusAddress">allow to override bus address</param>
        /// <param name="interfaceSubmodulesData">Interface submodules data</param>
        private void UpdateChildModules(IDictionary<string, IDictionary<string, object>> moduleData, IConfigObject cpModule, bool updateBusAddress, IList<IDictionary<string, object>> interfaceSubmodulesData)
        {
            object moduleParent;
            bool interfaceModuleFound = false;
            int moduleCount = 1;
            foreach (KeyValuePair<string, IDictionary<string, object>> data in moduleData)
            {
                if (data.Value.TryGetValue("ParentModuleName", out moduleParent))
                {
                    // if ParentModuleName is same as the Cp module then we have a 
                    // ethernet interface or profinet interface module
                    if (string.Compare(moduleParent.ToString(), ModuleAttributesName) == 0)
                    {
                        IHardwareModule module = new ProfinetInterfaceModuleHandler(data.Key, cpModule, moduleCount, interfaceSubmodulesData);
                        module.UpdateModuleAttributes(moduleData, updateBusAddress);
                        interfaceModuleFound = true;
                        moduleCount++;
                    }
                }
            }

            // Initial scenario Default Controller and Ethernet-interface should be available.
            if (!interfaceModuleFound)
            {
                ProfinetInterfaceModuleHandler module = new ProfinetInterfaceModuleHandler(ModuleAttributesName, cpModule, moduleCount, interfaceSubmodulesData);
                ((IHardwareModule)module).UpdateModuleAttributes(moduleData, updateBusAddress);
            }
        }

        /// <summary>
        /// creates profinet cp object
        /// </summary>
        /// <param name="rack">Rack where Cp is to be created.</param>
        /// <param name="profinetCpdata">module data for profinet cp.</param>
        /// <returns>profinet cp.</returns>
        private IConfigObject GetProfinetCp(IConfigBase rack, IDictionary<string, object> profinetCpdata)
        {
            if (rack == null)
            {
                return null;
            }
            // The slot is prepared before the PROFINET proxy is created at that position.
            IpiUtilities.HandleSpecialScenarioForCpuAndCp(rack, (int)profinetCpdata["PositionNumber"], false);
            //Create an instance of proxy module in dummy rack            
            IConfigObject device = NavigationUtilities.GetDevice(rack);
            if (null == device)
            {
                return null;
            }

            // The PROFINET CP is always created from the fixed Ethernet proxy CP type.
            IConfigObject profinetCp = IpiUtilities.CreateHardwareObject(IpiUtilities.GetNameFromModuleData(profinetCpdata),
                                                                                          rack, device,
                                                                                          (int)profinetCpdata["PositionNumber"],
                                                                                          "IPIProxyDevice\\ProxyCP\\ETHERNET\\MDD_6ES7XXX-XXXX-XXXX-CP-ETHERNET_1.0");
            return profinetCp;
        }

        /// <summary>
        /// set the Cp attributes.
        /// </summary>
        /// <param name="profinetCpdata">module data for profinet cp.</param>
        /// <param name="profinetCp">The profinet cp.</param>
        private void SetCpAttributes(IDictionary<string, object> profinetCpdata, IConfigObject profinetCp)
        {
            // now set the attributes from the module data
            AttributeAccessCode attributeAccessCode = new AttributeAccessCode();

            foreach (AttributeDetails attributeDetail in AttributeHolder.GetCpAttributes())
            {
                if (profinetCpdata.ContainsKey(attributeDetail.SourceAttributeName))
                {
                    profinetCp.AttributeAccess.GetGenericAttribute(attributeDetail.SourceAttributeName, attributeAccessCode.GetNew(),
                        string.Empty);
                    if (attributeAccessCode.IsOkay)
                    {
                        if (attributeDetail.SourceAttributeName.Equals("DeviceItemFeatures"))
                        {
                            IProxyCpDeviceItemFeaturesRepairer repairer = new Import.ProxyCpDeviceItemFeaturesRepairer();
                            repairer.DisableSecurityFeatures(profinetCp.ConfigObject.CoreObject, (long)profinetCpdata[attributeDetail.SourceAttributeName]);
                        }
                        else if (attributeDetail.SourceAttributeName.Equals("BrowsingParameters"))
                        {
                            // Exporting side is missing "Protection level 2" bit, => we have to subtract to have the account id again.
                            if ((((long)profinetCpdata[attributeDetail.SourceAttributeName]) & 0x100000000) == 0)
                            {
                                long defaultvalue = profinetCp.AttributeAccess.GetAnyAttribute<long>(attributeDetail.SourceAttributeName, attributeAccessCode.GetNew(), -99L);
                                long newValue = defaultvalue - 0x100000000;
                                profinetCp.AttributeAccess.SetGenericAttribute(attributeDetail.TargetAttributeName, newValue);
                            }
                        }
                        else
                        {
                            profinetCp.AttributeAccess.SetGenericAttribute(attributeDetail.TargetAttributeName, profinetCpdata[attributeDetail.SourceAttributeName]);
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Sets the position number for proxy.
        /// </summary>
        /// <param name="module">The module.</param>
        internal static void SetPositionNumberForProxy(IConfigObject module)
        {
            if (null == module)
            {
                return;
            }
            IConfigObjectCollection childItems = NavigationUtilities.GetSubModules(module.ConfigObject);
            // Per-submodule attributes are numbered from 1 in collection order. For example, a
            // third submodule in slot 5 gets the name generated for index 3 with value 5.
            for (int counter = 0; counter < childItems.Count; counter++)
            {
                int positionNumber = AttributeUtilities.GetPositionNumber(childItems[counter]);
                string attrName = IpiUtilities.GeneratePositionNumberAttributeName("PositionNumber", counter + 1);
                module.AttributeAccess.SetAnyAttribute<int>(attrName, positionNumber);
            }
        }

        /// <summary>
        /// Get Ethernet Interface and PROFINET Interface submodule attributes
        /// </summary>
        /// <param name="modulesData">Module data.</param>
        /// <returns>Ethernet Interface And PROFINET Interface submodule attributes</returns>
        private IList<IDictionary<string, object>> GetInterfaceSubmoduleData(IDictionary<string, IDictionary<string, object>> modulesData)
        {
            IList<IDictionary<string, object>> interfaceSubmodulesData = new List<IDictionary<string, object>>();
            object moduleParent = null;
            foreach (KeyValuePair<string, IDictionary<string, object>> data in modulesData)
            {
                object nodeType;
                // Only entries whose parent is "Cpu" and whose node type is Ethernet, PROFINET or
                // PROFINET IO device are collected. Entries without a node type are skipped.
                if (data.Value.TryGetValue("ParentModuleName", out moduleParent) && (string.Compare(moduleParent.ToString(), "Cpu") == 0))
                {
                    if (data.Value.TryGetValue("NodeType", out nodeType))
                    {
                        // Ethernet (IE) = 3; PROFINET = 1 and PROFINET IO Device = 2
                        int importedNodeType = (int)nodeType;
                        if ((importedNodeType == (int)NodeType.ETHERNET_ELEMENTARY) || (importedNodeType == (int)NodeType.PROFINET_IO_DEVICE) || (importedNodeType == (int)NodeType.PROFINET))
                        {
                            interfaceSubmodulesData.Add(data.Value);
                        }
                    }
                }
            }
            return interfaceSubmodulesData;
        }
    }
}
