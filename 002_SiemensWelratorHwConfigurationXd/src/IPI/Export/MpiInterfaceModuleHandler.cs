using System;
using System.Collections.Generic;

using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.IPI.Constants;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.IPI.Export
{
    /// <summary>
    /// This class serves the purpose to handle the import and export functionality of mpi interface module
    /// </summary>
    class MpiInterfaceModuleHandler : IHardwareModule
    {
        /// <summary>
        /// Each handler is built for either export or import, never both: the export constructor
        /// sets the number, attribute dictionary, source and parent name, while the import
        /// constructor sets only the import target and sibling submodule data.
        /// </summary>
        private string m_ModuleAttributesName;
        private int m_ModuleNumber;
        /// <summary>
        /// Stays null for an instance built with the import constructor, so ModuleAttributes
        /// returns null and ExportModuleAttributes would throw on such an instance.
        /// </summary>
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
            // An interface submodule has no child modules to walk, so the tree traversal stops
            // here.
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
                // Null for an instance built with the export constructor, which makes Device null
                // and causes SetSubModuleAttributes to return before changing anything.
                if (m_ImportTarget == null)
                {
                    return null;
                }

                // The device is the logical container linked to the import target, and
                // CreateHardwareObject needs it to place the new submodule.
                return m_ImportTarget.LinkAccess.GetLinkedObject((int)Automation.DomainModel.BaseDeviceItemData.LogicalContainer);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MpiInterfaceModuleHandler"/> class.
        /// </summary>
        /// <param name="moduleAttributesName">Name of the module attributes.</param>
        /// <param name="targetProxy">The target proxy.</param>
        /// <param name="interfaceSubmodulesData">The module data.</param>
        public MpiInterfaceModuleHandler(string moduleAttributesName, IConfigObject targetProxy,
            IList<IDictionary<string, object>> interfaceSubmodulesData)
        {
            m_ModuleAttributesName = moduleAttributesName;
            m_ImportTarget = targetProxy.ConfigObject;
            m_InterfaceSubmodulesData = interfaceSubmodulesData;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MpiInterfaceModuleHandler"/> class.
        /// </summary>
        /// <param name="moduleAttributesName">Name of the module attributes.</param>
        /// <param name="moduleNumber">The module number.</param>
        /// <param name="source">The source.</param>
        /// <param name="parentModuleName">Name of the parent module.</param>
        public MpiInterfaceModuleHandler(string moduleAttributesName, int moduleNumber, IConfigBase source, string parentModuleName)
        {
            m_ModuleAttributesName = moduleAttributesName;
            m_ModuleNumber = moduleNumber;
            m_ModuleAttributes = new Dictionary<string, object>();
            m_Source = source.ConfigObject;
            m_ParentModuleName = parentModuleName;
        }

        /// <summary>
        /// Exports the required module attributes to object
        /// </summary>
        void IHardwareModule.ExportModuleAttributes()
        {
            AttributeAccessCode accessCode = new AttributeAccessCode();
            IAttributeAccess attributeAccess = SourceToExport.AttributeAccess;
            string name = attributeAccess.GetAnyAttribute<string>("Name", accessCode, string.Empty);

            // generating base64 string from module name string
            string encodedModuleName = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(name));
            string subType = Basics.Utilities.Subtype.Get(SourceToExport).ToString();
            // Each read takes a fresh access code, so a failure on one attribute does not carry
            // into the next check.
            int positionNumber = attributeAccess.GetAnyAttribute<int>("PositionNumber", accessCode.GetNew(), 99);

            Dictionary<string, object> attributesData = new Dictionary<string, object>();

            attributesData.Add("Name",
                encodedModuleName); // this base64 encoded module name string imported in to ipi file
            attributesData.Add("Subtype", subType); // subtype of the sub module
            attributesData.Add("PositionNumber", positionNumber);// position of the submodule in cpu
            attributesData.Add("ParentModuleName", ParentModuleName);
            attributesData.Add("IsBase64Supported", true);
            attributesData.Add("NodeNameUI", IpiAttributeUtilities.GetNodeNameUi(SourceToExport));
            // Node keys are merged into the same flat dictionary, so Add throws if a node
            // attribute name matches a module key such as "Name" or "Subtype".
            foreach (var attributeData in GetNodeAttributes(SourceToExport))
            {
                attributesData.Add(attributeData.Key, attributeData.Value);
            }

            // The entry key nests the parent name around the attributes name and module number, so
            // submodules of different parents or numbers do not collide.
            string dictionaryEntryName = IpiUtilities.GenerateAttributeName(ParentModuleName,
                IpiUtilities.GenerateAttributeName(ModuleAttributesName, m_ModuleNumber));

            string invariantTypeName = attributeAccess.GetAnyAttribute<string>("InvariantTypeName", accessCode.GetNew(), string.Empty);
            // This checks only the InvariantTypeName read, because GetNew reset the code. When the
            // read fails the key is left out, and import sets the attribute only when the key is
            // present.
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
            // Missing data or a missing entry for this submodule is not an error, and nothing is
            // created in that case.
            if (moduleData != null && moduleData.TryGetValue(ModuleAttributesName, out attributeValue))
            {
                // On first creation the bus address is always applied, unlike the update path,
                // which lets the caller decide.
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
                // The cast needs a boxed int, so a number stored as another numeric type would
                // throw InvalidCastException.
                int positionNumber = (int)attributeValue["PositionNumber"];
                IConfigObject slotElement = NavigationUtilities.GetElementByPositionNumber(m_ImportTarget, positionNumber);
                // With no element in the slot the submodule is created fresh, and otherwise the
                // existing one is updated in place.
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
        /// <param name="mpiSubmoduledata">sub module data.</param>
        /// <param name="updateBusAddress">bool updateBusAddress</param>
        private void SetSubModuleAttributes(IDictionary<string, object> mpiSubmoduledata, bool updateBusAddress)
        {
            // If there is no device, then import cannot proceed.
            if (Device == null)
                return;

            IConfigObject mpiSubmodule;

            int positionNumber = (int)mpiSubmoduledata["PositionNumber"];
            // if this submodule was added after exporting cpu, cpu module would have gone back to default state.
            // Since IPI handler does not create submodules directly (this is what happens in case of PB) and insert them to told positions and demands placing modules after creation (CreateModule changes module config to such a state that makes next import step fail).
            // HandleSpecialScenarioForCpuAndCp actually here serves the purpose to bring back SlotPermitted/Restriction to Permitted before import happens.
            IpiUtilities.HandleSpecialScenarioForCpuAndCp(m_ImportTarget, positionNumber, false);

            string encodedModuleName = IpiUtilities.GetNameFromModuleData(mpiSubmoduledata);

            // Records without this flag keep the name as plain text and are not decoded.
            if (mpiSubmoduledata.ContainsKey("IsBase64Supported"))
            {
                byte[] data = Convert.FromBase64String(encodedModuleName);
                encodedModuleName = System.Text.Encoding.UTF8.GetString(data);
            }

            // An empty NodeAlternativeTypes, which export writes when the value is null, selects
            // the MPI proxy and "Profibus" selects the MPI+DP proxy. Any other value falls back to
            // the DP proxy. A missing key throws KeyNotFoundException.
            if (string.IsNullOrEmpty(mpiSubmoduledata["NodeAlternativeTypes"].ToString()))
            {
                mpiSubmodule = IpiUtilities.CreateHardwareObject(encodedModuleName, m_ImportTarget, Device, positionNumber, "IPIProxyDevice\\ProxyCPU\\ProxyMPI\\6ES7XXX_XXXXX_XXXX_MPI_1.0");
            }
            else if (mpiSubmoduledata["NodeAlternativeTypes"].ToString().Equals("Profibus"))
            {
                mpiSubmodule = IpiUtilities.CreateHardwareObject(encodedModuleName, m_ImportTarget, Device, positionNumber, "IPIProxyDevice\\ProxyCPU\\ProxyMPI+DP\\6ES7XXX_XXXXX_XXXX_MPI+DP_1.0");
            }
            else
            {
                mpiSubmodule = IpiUtilities.CreateHardwareObject(encodedModuleName, m_ImportTarget, Device, positionNumber, "IPIProxyDevice\\ProxyCPU\\ProxyDP\\6ES7XXX_XXXXX_XXXX_DP_1.0");
            }

            // Creation can fail, and in that case the remaining attributes and node settings are
            // skipped for this submodule.
            if (mpiSubmodule == null)
            {
                return;
            }

            // The submodule number comes from this position together with the sibling interface
            // submodule data, not from the position alone.
            mpiSubmodule.AttributeAccess.SetGenericAttribute("SubmodulePositionNumber",
                             IpiUtilities.CalculateInterfaceSubmoduleNumber(positionNumber, m_InterfaceSubmodulesData));
            mpiSubmodule.AttributeAccess.SetAnyAttribute<string>("SubtypeSubstitute", mpiSubmoduledata["Subtype"].ToString());

            object invariantTypeName;
            if (mpiSubmoduledata.TryGetValue("InvariantTypeName", out invariantTypeName))
            {
                mpiSubmodule.AttributeAccess.SetAnyAttribute<string>("InvariantTypeName", Convert.ToString(invariantTypeName, System.Globalization.CultureInfo.InvariantCulture));
            }

            object nodeNameUi;
            if (mpiSubmoduledata.TryGetValue("NodeNameUI", out nodeNameUi))
            {
                mpiSubmodule.AttributeAccess.SetAnyAttribute<string>("NodeNameUI", Convert.ToString(nodeNameUi));
            }

            SetNodeAttributes(mpiSubmoduledata, mpiSubmodule, updateBusAddress);
        }

        /// <summary>
        /// Get node attributes for export.
        /// </summary>
        private IDictionary<string, object> GetNodeAttributes(IConfigBase subModule)
        {
            IConfigBase node = NavigationUtilities.GetNode(subModule.ConfigObject, (int)NodeType.Mpi);
            IDictionary<string, object> nodeAttributes = new Dictionary<string, object>();
            foreach (var pbMpiNodeAttributeNames in AttributeHolder.GetPbMpiNodeAttributes())
            {
                object attributeValue;
                if (IpiUtilities.TryGetAttributeValue(node, pbMpiNodeAttributeNames.SourceAttributeName, out attributeValue))
                {
                    // A null alternative type is exported as an empty string so that import's
                    // IsNullOrEmpty check picks the plain MPI proxy.
                    if (pbMpiNodeAttributeNames.SourceAttributeName == "NodeAlternativeTypes" && attributeValue == null)
                    {
                        nodeAttributes.Add(pbMpiNodeAttributeNames.SourceAttributeName, string.Empty);
                    }
                    else
                    {
                        nodeAttributes.Add(pbMpiNodeAttributeNames.SourceAttributeName, attributeValue);
                    }
                }
            }

            nodeAttributes.Add("NodeName", AttributeUtilities.GetName(node));
            // The node is looked up with the MPI operating mode, and that mode value is recorded
            // as the node type.
            nodeAttributes.Add("NodeType", (int)NodeType.Mpi);

            return nodeAttributes;
        }

        /// <summary>
        /// Sets the attributes for node
        /// </summary>
        /// <param name="mpiPbSubmodule">The Profibus sub module.</param>
        /// <param name="updateBusAddress">flag to specify whether to update bus address or not.</param>
        private void SetNodeAttributes(IDictionary<string, object> mpiSubmoduledata, IConfigObject mpiPbSubmodule, bool updateBusAddress)
        {
            // Unlike the lookup on export, this takes the first node regardless of operating mode.
            IConfigBase node = NavigationUtilities.GetFirstNode(mpiPbSubmodule);
            if (node == null)
            {
                return;
            }

            object nodeName;
            if (mpiSubmoduledata.TryGetValue("NodeName", out nodeName))
            {
                node.AttributeAccess.SetAnyAttribute<string>("Name", nodeName.ToString());
            }

            AttributeAccessCode attributeLocalCode = new AttributeAccessCode();
            foreach (var pbMpiNodeAttributes in AttributeHolder.GetPbMpiNodeAttributes())
            {
                object attributeData;
                if (mpiSubmoduledata.TryGetValue(pbMpiNodeAttributes.SourceAttributeName, out attributeData))
                {
                    // If the attribute is disabled by the business code which exposessome attributes, then
                    // this will return false.If the attributes are not supported then this will return false.
                    node.AttributeAccess.GetGenericAttribute(pbMpiNodeAttributes.SourceAttributeName,
                                                               attributeLocalCode.GetNew(), string.Empty);

                    if (attributeLocalCode.IsOkay)
                    {
                        // Other attributes are always copied. The bus address is written only when
                        // the caller allows it and the address is above zero, so an address of 0
                        // or lower never overwrites the current one.
                        if (!pbMpiNodeAttributes.SourceAttributeName.Equals("NodePBMpiAddress") ||
                            (updateBusAddress && Convert.ToInt32(mpiSubmoduledata["NodePBMpiAddress"]) > 0))
                        {
                            // The value is written under the target name, which can differ from
                            // the source name used as the key.
                            node.AttributeAccess.SetGenericAttribute(pbMpiNodeAttributes.TargetAttributeName, attributeData);
                        }
                    }
                }
            }
        }
    }
}
