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
    /// Class ProfibusCpHandler handles import/export of profibus cp module.
    /// </summary>
    class ProfibusCpHandler : IHardwareModule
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
        /// Cp object to be exported
        /// </summary>
        private IConfigBase m_Source;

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
                return null;
            }
        }

        /// <summary>
        /// Gets  the PROFIBUS CP which is to be exported.
        /// </summary>
        /// <value> The PROFIBUS CP . </value>
        public IConfigBase SourceToExport
        {
            get
            {
                return m_Source;
            }
        }
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="ProfibusCpHandler"/> class.
        /// </summary>
        /// <param name="moduleAttributesName">Module attribute name</param>
        /// <param name="targetProxy">Target where the configuration will be imported</param>
        public ProfibusCpHandler(string moduleAttributesName, IConfigBase targetProxy)
        {
            m_ModuleAttributesName = moduleAttributesName;
            m_ImportTarget = targetProxy.ConfigObject;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProfibusCpHandler"/> class.
        /// </summary>
        /// <param name="moduleAttributesName">Module attribute name</param>
        /// <param name="moduleNumber">unique module number</param>
        /// <param name="source">Profibus Cp which is to be exported</param>
        public ProfibusCpHandler(string moduleAttributesName, int moduleNumber, IConfigBase source)
        {
            m_ModuleAttributesName = moduleAttributesName;
            m_ModuleNumber = moduleNumber;
            m_ModuleAttributes = new Dictionary<string, object>();
            m_Source = source.ConfigObject;
        }


        /// <summary>
        /// Exports the module data.
        /// </summary>
        void IHardwareModule.ExportModuleAttributes()
        {
            IDictionary<string, object> attributes = new Dictionary<string, object>();

            // Export collects name, slot and rack position first, so the import side can find the
            // rack and slot before any other attribute is read.
            attributes.Add("Name", AttributeUtilities.GetName(this.SourceToExport));
            attributes.Add("PositionNumber", AttributeUtilities.GetPositionNumber(this.SourceToExport));
            attributes.Add("RackPositionNumber", IpiUtilities.GetRackPositionNumberFromDeviceItem(this.SourceToExport));

            // An attribute is written only if it is found on the CP itself, or in a submodule when
            // the attribute allows that search. Attributes found in neither place are left out of
            // the data.
            foreach (AttributeDetails attributeDetail in AttributeHolder.GetCpAttributes())
            {
                object attributeValue;
                if (IpiUtilities.TryGetAttributeValue(this.SourceToExport, attributeDetail.SourceAttributeName, out attributeValue))
                {
                    attributes.Add(attributeDetail.SourceAttributeName, attributeValue);
                }
                else if (attributeDetail.IsSearchInSubmodule && IpiUtilities.TryGetAttributeValueInSubmodule(this.SourceToExport, attributeDetail.SourceAttributeName, out attributeValue))
                {
                    attributes.Add(attributeDetail.SourceAttributeName, attributeValue);
                }
            }

            // The node keys are added to the same dictionary as the CP attributes. If a node
            // attribute name matched a CP attribute name, Add would throw.
            foreach (KeyValuePair<string, object> nodedata in GetNodeAttributes(this.SourceToExport))
            {
                attributes.Add(nodedata.Key, nodedata.Value);
            }

            // The attribute name is built from the module name and the module number, so two CPs
            // of the same kind stay apart in the exported collection.
            m_ModuleAttributes.Add(IpiUtilities.GenerateAttributeName(this.ModuleAttributesName, m_ModuleNumber), IpiUtilities.Serialize(attributes));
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
                if (moduleDataCollection.TryGetValue(this.ModuleAttributesName, out moduleData))
                {
                    // The rack can be null here. SetCpAttributes then returns without creating
                    // anything.
                    IConfigBase rack = GetRack(moduleData, m_ImportTarget);
                    // On first import the bus address may always be overwritten. Only updates take
                    // the caller's choice.
                    SetCpAttributes(moduleData, rack, true);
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
            if (moduleDataCollection != null)
            {
                IDictionary<string, object> moduleData;
                if (moduleDataCollection.TryGetValue(this.ModuleAttributesName, out moduleData))
                {
                    IConfigBase rack = GetRack(moduleData, m_ImportTarget);
                    // This cast needs "PositionNumber" to be present and boxed as an int. If it is
                    // missing or has another type, the call throws.
                    int positionNumber = (int)moduleData["PositionNumber"];
                    IConfigObject existingModule = NavigationUtilities.GetElementByPositionNumber(rack, positionNumber);
                    // If the slot is empty, a new proxy is created. If it holds a compatible
                    // module, that module is updated in place. If it holds an incompatible module,
                    // nothing is done.
                    if (null == existingModule)
                    {
                        SetCpAttributes(moduleData, rack, updateBusAddress);
                    }
                    else if (IpiUtilities.IsCompatible(existingModule, moduleData))
                    {
                        IpiUtilities.UpdateCommonAttributes(moduleData, existingModule);
                        SetNodeAttributes(moduleData, existingModule, updateBusAddress);
                    }
                }
            }
        }


        /// <summary>
        /// Sets the Cp attributes.
        /// </summary>
        /// <param name="profibusCpdata">The profibus cp data.</param>
        /// <param name="rack">The rack.</param>
        /// <param name="updateBusAddress">allow to override bus address.</param>
        private void SetCpAttributes(IDictionary<string, object> profibusCpdata, IConfigBase rack, bool updateBusAddress)
        {
            if (rack == null)
            {
                return;
            }
            // This runs before the proxy is created, so the slot is prepared at the exported
            // position number.
            IpiUtilities.HandleSpecialScenarioForCpuAndCp(rack, (int)profibusCpdata["PositionNumber"], false);

            //Create an instance of proxy module in dummy rack            
            IConfigObject device = NavigationUtilities.GetDevice(rack);
            if (null == device)
            {
                return;
            }

            // The proxy is always created from the fixed PROFIBUS proxy CP type, whatever the
            // exported module's real type was.
            IConfigObject profibusCp = IpiUtilities.CreateHardwareObject(IpiUtilities.GetNameFromModuleData(profibusCpdata),
                                                                                          rack, device,
                                                                                          (int)profibusCpdata["PositionNumber"],
                                                                                          "IPIProxyDevice\\ProxyCP\\PROFIBUS\\MDD_6ES7XXX-XXXX-XXXX-CP-PROFIBUS_1.0");

            if (null == profibusCp)
            {
                return;
            }

            // now set the attributes from the module data
            AttributeAccessCode attributeAccessCode = new AttributeAccessCode();

            foreach (AttributeDetails attributeDetail in AttributeHolder.GetCpAttributes())
            {
                if (profibusCpdata.ContainsKey(attributeDetail.SourceAttributeName))
                {
                    // This read only checks that the proxy has the attribute. Values for
                    // attributes the proxy lacks are skipped without a message.
                    profibusCp.AttributeAccess.GetGenericAttribute(attributeDetail.SourceAttributeName, attributeAccessCode.GetNew(),
                        string.Empty);
                    if (attributeAccessCode.IsOkay)
                    {
                        if (attributeDetail.SourceAttributeName.Equals("DeviceItemFeatures"))
                        {
                            IProxyCpDeviceItemFeaturesRepairer repairer = new Import.ProxyCpDeviceItemFeaturesRepairer();
                            // The exported value must be boxed as a long, or this cast throws.
                            repairer.DisableSecurityFeatures(profibusCp.ConfigObject.CoreObject, (long)profibusCpdata[attributeDetail.SourceAttributeName]);
                        }
                        else if (attributeDetail.SourceAttributeName.Equals("BrowsingParameters"))
                        {
                            // Exporting side is missing "Protection level 2" bit, => we have to subtract to have the account id again.
                            if ((((long)profibusCpdata[attributeDetail.SourceAttributeName]) & 0x100000000) == 0)
                            {
                                long defaultvalue = profibusCp.AttributeAccess.GetAnyAttribute<long>(attributeDetail.SourceAttributeName, attributeAccessCode.GetNew(), -99L);
                                long newValue = defaultvalue - 0x100000000;
                                profibusCp.AttributeAccess.SetGenericAttribute(attributeDetail.TargetAttributeName, newValue);
                            }
                        }
                        else
                        {
                            profibusCp.AttributeAccess.SetGenericAttribute(attributeDetail.TargetAttributeName, profibusCpdata[attributeDetail.SourceAttributeName]);
                        }
                    }
                }
            }

            // Node settings are set last, because the node exists only after the proxy has been
            // created.
            SetNodeAttributes(profibusCpdata, profibusCp, updateBusAddress);
        }

        /// <summary>
        /// Gets the rack if "RackPositionNumber" property is set for profibus module otherwise it return the rack in which CPU is configured.
        /// </summary>
        /// <param name="profibusCpdata">The profibus cp data.</param>
        /// <param name="cpu">The CPU.</param>
        /// <returns> IConfigBase obj of rack</returns>
        private IConfigBase GetRack(IDictionary<string, object> profibusCpdata, IConfigBase cpu)
        {
            object rackPositionNumber;
            if (!profibusCpdata.TryGetValue("RackPositionNumber", out rackPositionNumber))
            {
                // If no rack position was exported, the CPU's own rack is used.
                return NavigationUtilities.GetRack(cpu);
            }

            // The rack position must be boxed as an int for this unboxing cast.
            return IpiUtilities.GetRackFromCpu(cpu, (int)rackPositionNumber);
        }

        /// <summary>
        /// Gets node data present in Sub Module
        /// </summary>
        /// <param name="subModule">Sub Module detail</param>
        /// <returns>Key for Node and its data</returns>
        private IDictionary<string, object> GetNodeAttributes(IConfigBase subModule)
        {
            IConfigBase node = NavigationUtilities.GetNode(subModule.ConfigObject);
            IDictionary<string, object> nodeData = new Dictionary<string, object>();
            if (null == node)
            {
                return nodeData;
            }
            foreach (AttributeDetails nodeAttributeDetail in AttributeHolder.GetPbMpiNodeAttributes())
            {
                object attributeValue;
                if (IpiUtilities.TryGetAttributeValue(node, nodeAttributeDetail.SourceAttributeName, out attributeValue))
                {
                    // A null "NodeAlternativeTypes" is stored as an empty string, so the
                    // serialized data never has a null for this key.
                    if (((nodeAttributeDetail.SourceAttributeName == "NodeAlternativeTypes") && (attributeValue == null)))
                    {
                        nodeData.Add(nodeAttributeDetail.SourceAttributeName, string.Empty);
                    }
                    else
                    {
                        nodeData.Add(nodeAttributeDetail.SourceAttributeName, attributeValue);
                    }
                }
            }
            // "NodeName" and "NodeType" are added after the loop. If the attribute list ever
            // returned either name, Add would throw a duplicate-key error.
            nodeData.Add("NodeName", AttributeUtilities.GetName(node));
            // This hard-coded value marks the node as a PROFIBUS/MPI node for the importer.
            nodeData.Add("NodeType", 1);
            return nodeData;
        }

        /// <summary>
        /// Sets node data of the Cp from the module data
        /// </summary>
        /// <param name="profibusCpdata">The profibus cp data.</param>
        /// <param name="profibusCp">The profibus cp.</param>
        /// <param name="updateBusAddress">allow to override bus address.</param>
        private void SetNodeAttributes(IDictionary<string, object> profibusCpdata, IConfigObject profibusCp, bool updateBusAddress)
        {
            IConfigBase node = NavigationUtilities.GetNode(profibusCp.ConfigObject);

            // If the module has no node, the node data is ignored.
            if (null == node)
            {
                return;
            }
            AttributeAccessCode attributeAccessCode = new AttributeAccessCode();

            object nodeName;
            // if not present in the dictionary, retain the default value.
            if (profibusCpdata.TryGetValue("NodeName", out nodeName))
            {
                // The name is set even when updateBusAddress is false. Only the address is
                // protected by that flag.
                node.ConfigObject.AttributeAccess.SetAnyAttribute<string>("Name", nodeName.ToString());
            }

            foreach (AttributeDetails nodeAttributeDetail in AttributeHolder.GetPbMpiNodeAttributes())
            {
                object attributeValue;
                if (profibusCpdata.TryGetValue(nodeAttributeDetail.SourceAttributeName, out attributeValue))
                {
                    // Check if the attribute is present before setting it
                    node.ConfigObject.AttributeAccess.GetGenericAttribute(nodeAttributeDetail.SourceAttributeName, attributeAccessCode.GetNew(), string.Empty);
                    if (attributeAccessCode.IsOkay)
                    {
                        // Every node attribute except the address is always copied.
                        if (!nodeAttributeDetail.SourceAttributeName.Equals("NodePBMpiAddress"))
                        {
                            node.ConfigObject.AttributeAccess.SetGenericAttribute(nodeAttributeDetail.TargetAttributeName, attributeValue);
                        }
                        // Set the Bus Address based on the user preference "updateBusAddress" and the availability of data "NodePBMpiAddress" in XDD
                        else if (updateBusAddress && Convert.ToInt32(profibusCpdata["NodePBMpiAddress"]) > 0)
                        {
                            node.ConfigObject.AttributeAccess.SetGenericAttribute(nodeAttributeDetail.TargetAttributeName, attributeValue);
                        }
                    }
                }
            }
        }
    }
}
