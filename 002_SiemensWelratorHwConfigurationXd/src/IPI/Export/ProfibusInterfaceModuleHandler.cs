using System;
using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.IPI.Constants;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.IPI.Export
{
    /// <summary>
    /// This class serves the purpose to handle the import and export functionality of profibus interface module
    /// </summary>
    class ProfibusInterfaceModuleHandler : IHardwareModule
    {
        private string m_ModuleAttributesName;
        private int m_ModuleNumber;
        private Dictionary<string, object> m_ModuleAttributes;
        private IConfigBase m_Source;
        private string m_ParentModuleName;
        private IConfigBase m_ImportTarget;
        private IList<IDictionary<string, object>> m_InterfaceSubmodulesData;

        /// <summary>
        /// Returns module's name
        /// </summary>
        private string ModuleAttributesName
        {
            get
            {
                return m_ModuleAttributesName;
            }
        }

        /// <summary>
        /// Returns module's information
        /// </summary>
        public IDictionary<string, object> ModuleAttributes
        {
            get { return m_ModuleAttributes; }
        }

        /// <summary>
        /// Returns modules's child
        /// </summary>
        public IList<IHardwareModule> Childs
        {
            get { return null; }
        }

        /// <summary>
        /// Returs the source to Export
        /// </summary>
        public IConfigBase SourceToExport
        {
            get { return m_Source; }
        }

        /// <summary>
        /// Returns module's parent name
        /// </summary>
        private string ParentModuleName
        {
            get { return m_ParentModuleName; }
        }

        /// <summary>
        /// Returns device on which import has to happen
        /// </summary>
        private IConfigBase Device
        {
            get
            {
                if (m_ImportTarget == null)
                {
                    return null;
                }

                return m_ImportTarget.LinkAccess.GetLinkedObject((int)Automation.DomainModel.BaseDeviceItemData.LogicalContainer);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProfibusInterfaceModuleHandler"/> class.
        /// </summary>
        /// <param name="moduleAttributesName">Name of the module attributes.</param>
        /// <param name="targetProxy">The target proxy.</param>
        /// <param name="interfaceSubmodulesData">The module data.</param>
        public ProfibusInterfaceModuleHandler(string moduleAttributesName, IConfigObject targetProxy,
            IList<IDictionary<string, object>> interfaceSubmodulesData)
        {
            m_ModuleAttributesName = moduleAttributesName;
            m_ImportTarget = targetProxy.ConfigObject;
            m_InterfaceSubmodulesData = interfaceSubmodulesData;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProfibusInterfaceModuleHandler"/> class.
        /// </summary>
        /// <param name="moduleAttributesName">Name of the module attributes.</param>
        /// <param name="moduleNumber">The module number.</param>
        /// <param name="source">The source.</param>
        /// <param name="parentModuleName">Name of the parent module.</param>
        public ProfibusInterfaceModuleHandler(string moduleAttributesName, int moduleNumber, IConfigBase source, string parentModuleName)
        {
            m_ModuleAttributesName = moduleAttributesName;
            m_ModuleNumber = moduleNumber;
            m_ModuleAttributes = new Dictionary<string, object>();
            m_Source = source.ConfigObject;
            m_ParentModuleName = parentModuleName;
        }

        /// <summary>
        /// Exports the required module attributes to submodule
        /// </summary>
        void IHardwareModule.ExportModuleAttributes()
        {
            AttributeAccessCode accessCode = new AttributeAccessCode();
            IAttributeAccess attributeAccess = SourceToExport.AttributeAccess;
            string name = attributeAccess.GetAnyAttribute<string>("Name", accessCode, string.Empty);

            // generating base64 string from module name string
            string encodedModuleName = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(name));
            string subType = Basics.Utilities.Subtype.Get(SourceToExport).ToString();
            int positionNumber = attributeAccess.GetAnyAttribute<int>("PositionNumber", accessCode.GetNew(), 99);
            // The default of 99 is exported when the DP master mode cannot be read. It is written
            // back on import as DPMasterModeSubstitute.
            uint dpMasterMode = attributeAccess.GetAnyAttribute<uint>("DPMasterMode", accessCode.GetNew(), 99u);

            Dictionary<string, object> attributesData = new Dictionary<string, object>();

            attributesData.Add("Name",
                encodedModuleName); // this base64 encoded module name string imported in to ipi file
            attributesData.Add("Subtype", subType); // subtype of the sub module
            attributesData.Add("PositionNumber", positionNumber);// position of the submodule in cpu
            attributesData.Add("DPMasterMode", dpMasterMode);// dpmaster mode to export
            attributesData.Add("NodeNameUI", IpiAttributeUtilities.GetNodeNameUi(SourceToExport));
            uint operationTestCommissioningRouting = 0;
            // OperationTestCommissioningRouting is added only when it can be read, and import sets
            // it only when the key is present.
            if (IpiAttributeUtilities.TryGetOperationTestCommissioningRouting(SourceToExport, out operationTestCommissioningRouting))
            {
                attributesData.Add("OperationTestCommissioningRouting", operationTestCommissioningRouting);
            }
            attributesData.Add("ParentModuleName", ParentModuleName);
            attributesData.Add("IsBase64Supported", true);

            foreach (var attributeData in GetNodeAttributes(SourceToExport))
            {
                attributesData.Add(attributeData.Key, attributeData.Value);
            }

            // The key nests the parent name around the attributes name and module number, the same
            // scheme the MPI handler uses.
            string dictionaryEntryName = IpiUtilities.GenerateAttributeName(ParentModuleName,
                IpiUtilities.GenerateAttributeName(ModuleAttributesName, m_ModuleNumber));

            // The access code is reset here, so only the InvariantTypeName read decides whether
            // the key is written.
            string invariantTypeName = attributeAccess.GetAnyAttribute<string>("InvariantTypeName", accessCode.GetNew(), string.Empty);
            if (accessCode.IsOkay)
            {
                attributesData.Add("InvariantTypeName", invariantTypeName);
            }

            m_ModuleAttributes.Add(dictionaryEntryName, IpiUtilities.Serialize(attributesData));
        }

        /// <summary>
        /// Creates the node an dits concerned attributes according to sub module data
        /// </summary>
        /// <param name="moduleData">sub module data from IPI file</param>
        void IHardwareModule.IntializeModuleAttributes(IDictionary<string, IDictionary<string, object>> moduleData)
        {
            IDictionary<string, object> attributeValue;
            // When there is no entry for this submodule, nothing happens.
            if (moduleData != null && moduleData.TryGetValue(ModuleAttributesName, out attributeValue))
            {
                SetSubModuleAttributes(attributeValue, true);
            }
        }

        /// <summary>
        /// Updates the node and its concerned attributes according to sub modules data
        /// </summary>
        /// <param name="moduleData">node data from ipi file</param>
        /// <param name="updateBusAddress">bool updateBusAddress</param>
        void IHardwareModule.UpdateModuleAttributes(IDictionary<string, IDictionary<string, object>> moduleData, bool updateBusAddress)
        {
            IDictionary<string, object> attributeValue;
            if (moduleData != null && moduleData.TryGetValue(ModuleAttributesName, out attributeValue))
            {
                // PositionNumber must be stored as a boxed int, or the cast throws.
                int positionNumber = (int)attributeValue["PositionNumber"];
                IConfigObject slotElement = NavigationUtilities.GetElementByPositionNumber(m_ImportTarget, positionNumber);
                if (slotElement == null)
                {
                    SetSubModuleAttributes(attributeValue, updateBusAddress);
                }
                else
                {
                    IpiUtilities.UpdateCommonAttributes(attributeValue, slotElement);
                    SetNodeAttributes(attributeValue, slotElement, updateBusAddress);
                }
            }
        }

        /// <summary>
        /// Create the structure for sub module with the specified subModuleData.
        /// </summary>
        /// <param name="profibusSubModuledata">sub module data.</param>
        /// <param name="updateBusAddress">bool updateBusAddress</param>
        private void SetSubModuleAttributes(IDictionary<string, object> profibusSubModuledata, bool updateBusAddress)
        {
            // If there is no device, then import cannot proceed.
            if (Device == null)
                return;

            // Create the sub module.
            int positionNumber = (int)profibusSubModuledata["PositionNumber"];
            // This brings the slot back to a permitted state before creation, as the MPI handler
            // does, because the slot can be in its default state at this point.
            IpiUtilities.HandleSpecialScenarioForCpuAndCp(m_ImportTarget, positionNumber, false);
            string encodedModuleName = IpiUtilities.GetNameFromModuleData(profibusSubModuledata);

            if (profibusSubModuledata.ContainsKey("IsBase64Supported"))
            {
                byte[] data = Convert.FromBase64String(encodedModuleName);
                // Names are decoded from Base64 only when the record carries the
                // "IsBase64Supported" flag.
                encodedModuleName = System.Text.Encoding.UTF8.GetString(data);
            }
            // Unlike the MPI handler, this always uses the DP proxy whatever the node's
            // alternative types are.
            IConfigObject profibusSubmodule = IpiUtilities.CreateHardwareObject(encodedModuleName, m_ImportTarget, Device, positionNumber, "IPIProxyDevice\\ProxyCPU\\ProxyDP\\6ES7XXX_XXXXX_XXXX_DP_1.0");

            if (profibusSubmodule == null)
            {
                return;
            }
            profibusSubmodule.AttributeAccess.SetAnyAttribute<string>("SubtypeSubstitute", profibusSubModuledata["Subtype"].ToString());
            profibusSubmodule.AttributeAccess.SetGenericAttribute("SubmodulePositionNumber",
                IpiUtilities.CalculateInterfaceSubmoduleNumber(positionNumber, m_InterfaceSubmodulesData));
            // Convert.ToUInt32 accepts any numeric box here, while the (uint) cast on the routing
            // value below needs an exact uint and throws for other types.
            profibusSubmodule.AttributeAccess.SetGenericAttribute("DPMasterModeSubstitute", Convert.ToUInt32(profibusSubModuledata["DPMasterMode"]));

            object operationTestCommissioningRouting;
            if (profibusSubModuledata.TryGetValue("OperationTestCommissioningRouting", out operationTestCommissioningRouting))
            {
                profibusSubmodule.AttributeAccess.SetGenericAttribute("OperationTestCommissioningRouting", (uint)operationTestCommissioningRouting);
            }

            object invariantTypeName;
            if (profibusSubModuledata.TryGetValue("InvariantTypeName", out invariantTypeName))
            {
                profibusSubmodule.AttributeAccess.SetAnyAttribute<string>("InvariantTypeName", Convert.ToString(invariantTypeName, System.Globalization.CultureInfo.InvariantCulture));
            }

            object nodeNameUi;
            if (profibusSubModuledata.TryGetValue("NodeNameUI", out nodeNameUi))
            {
                profibusSubmodule.AttributeAccess.SetAnyAttribute<string>("NodeNameUI", Convert.ToString(nodeNameUi));
            }

            SetNodeAttributes(profibusSubModuledata, profibusSubmodule, updateBusAddress);
        }

        /// <summary>
        /// Get node attributes for export.
        /// </summary>
        private Dictionary<string, object> GetNodeAttributes(IConfigBase subModule)
        {
            IConfigBase node = NavigationUtilities.GetNode(subModule.ConfigObject, (int)NodeType.Dp);
            Dictionary<string, object> nodeAttributes = new Dictionary<string, object>();
            foreach (var pbMpiNodeAttributes in AttributeHolder.GetPbMpiNodeAttributes())
            {
                object attributeValue;
                if (IpiUtilities.TryGetAttributeValue(node, pbMpiNodeAttributes.SourceAttributeName, out attributeValue))
                {
                    // A null alternative type is exported as an empty string, which keeps the key
                    // present for import.
                    if (pbMpiNodeAttributes.SourceAttributeName == "NodeAlternativeTypes" && attributeValue == null)
                    {
                        nodeAttributes.Add(pbMpiNodeAttributes.SourceAttributeName, string.Empty);
                    }
                    else
                    {
                        nodeAttributes.Add(pbMpiNodeAttributes.SourceAttributeName, attributeValue);
                    }
                }
            }

            nodeAttributes.Add("NodeName", AttributeUtilities.GetName(node));
            // The node is read in DP operating mode, and that mode is recorded as the node type.
            nodeAttributes.Add("NodeType", (int)NodeType.Dp);

            return nodeAttributes;
        }

        /// <summary>
        /// Sets the attributes for node
        /// </summary>
        /// <param name="profibusSubModule">The Profibus sub module.</param>
        /// <param name="updateBusAddress">flag to specify whether to update bus address or not.</param>
        private void SetNodeAttributes(IDictionary<string, object> profibusSubModuledata, IConfigObject profibusSubModule, bool updateBusAddress)
        {
            // The node is looked up by DP operating mode, matching the export side, unlike the MPI
            // handler's first-node lookup.
            IConfigBase node = NavigationUtilities.GetNode(profibusSubModule.ConfigObject, (int)NodeType.Dp);
            if (node == null)
            {
                return;
            }

            object nodeName;
            if (profibusSubModuledata.TryGetValue("NodeName", out nodeName))
            {
                node.AttributeAccess.SetAnyAttribute<string>("Name", nodeName.ToString());
            }

            AttributeAccessCode attributeLocalCode = new AttributeAccessCode();
            foreach (var pbMpiNodeAttributes in AttributeHolder.GetPbMpiNodeAttributes())
            {
                object attributeData;
                if (profibusSubModuledata.TryGetValue(pbMpiNodeAttributes.SourceAttributeName, out attributeData))
                {
                    // If the attribute is disabled by the business code which exposessome attributes, then
                    // this will return false.If the attributes are not supported then this will return false.
                    node.AttributeAccess.GetGenericAttribute(pbMpiNodeAttributes.SourceAttributeName,
                                                               attributeLocalCode.GetNew(), string.Empty);

                    if (attributeLocalCode.IsOkay)
                    {
                        // The bus address is copied only when updateBusAddress is set and the
                        // imported address is positive. All other attributes are copied whenever
                        // the probe succeeds.
                        if (!pbMpiNodeAttributes.SourceAttributeName.Equals("NodePBMpiAddress") ||
                            (updateBusAddress && Convert.ToInt32(profibusSubModuledata["NodePBMpiAddress"]) > 0))
                        {
                            node.AttributeAccess.SetGenericAttribute(pbMpiNodeAttributes.TargetAttributeName, attributeData);
                        }
                    }
                }  
            }
        }
    }
}
