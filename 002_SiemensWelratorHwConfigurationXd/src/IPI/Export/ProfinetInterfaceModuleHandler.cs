/*
 * Moves one PROFINET interface submodule between the configuration model and a flat, keyed
 * attribute store, in both directions. On export, the handler built from a source object collects
 * the submodule's name as Base64 of its UTF-8 bytes, its subtype, position, parent name, node data
 * and the PN submodule attribute list into one dictionary, then stores it serialized under a
 * generated key. On import, the handlers built from a target proxy look up their own entry in the
 * incoming module data, then either update a submodule found at the same position number or create
 * a proxy submodule and write the values onto it.
 */
#region Using directives
using System;
using System.Collections.Generic;
using System.Text;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.IPI.Constants;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Automation.DomainModel;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.IPI.Export;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

#endregion

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.IPI.Export
{
    /// <summary>
    /// Handle Profinet Interface
    /// </summary>
    internal class ProfinetInterfaceModuleHandler : IHardwareModule
    {
        #region Private Fields

        /// <summary>
        /// On import this is the key of the handler's entry in the module data; on export it is one
        /// part of the generated attribute name.
        /// </summary>
        private string m_ModuleAttributesName;
        /// <summary>
        /// Stays zero when built by the first import constructor; on export it is combined with the
        /// handler name into the key.
        /// </summary>
        private int m_ModuleNumber;
        /// <summary>
        /// Only the export constructor creates this dictionary, and ExportModuleAttributes adds its
        /// single serialized entry to it.
        /// </summary>
        private Dictionary<String, object> m_ModuleAttributes;
        // Export Attributes
        private IConfigBase m_Source;
        /// <summary>
        /// Used twice: written as the "ParentModuleName" value and used as the outer prefix of the
        /// generated key.
        /// </summary>
        private string m_ParentModuleName;

        //Import Attributes
        private IConfigBase m_ImportTarget;
        /// <summary>
        /// Passed on to compute the SubmodulePositionNumber of a newly created submodule.
        /// </summary>
        private IList<IDictionary<string, object>> m_InterfaceSubmodulesData;
        #endregion

        #region IHardwareModule Members

        #region Private Properties
        private string ModuleAttributesName
        {
            get
            {
                return m_ModuleAttributesName;
            }
        }
        #endregion Private Properties


        #region IHardwareModule Members

        public IDictionary<string, object> ModuleAttributes
        {
            get { return m_ModuleAttributes; }
        }

        public IList<IHardwareModule> Childs
        {
            // Returns null, so callers get no child modules to walk for this handler.
            get { return null; }
        }

        public IConfigBase SourceToExport
        {
            get { return m_Source; }
        }

        #endregion

        #endregion

        #region Private Properties
        private string ParentModuleName
        {
            get { return m_ParentModuleName; }
        }

        private IConfigBase Device
        {
            get
            {
                // The device that logically contains the import target; it is null when there is
                // no import target, and GetProfinetSubmodule then creates nothing.
                return m_ImportTarget == null ? null : m_ImportTarget.LinkAccess.GetLinkedObject((int)BaseDeviceItemData.LogicalContainer) as IConfigBase; 
            }
        }
        #endregion

        #region Constructor

        /// <summary>
        /// Import constructor without a module number; it keeps the proxy's inner ConfigObject, not
        /// the proxy itself.
        /// </summary>
        public ProfinetInterfaceModuleHandler(string moduleAttributesName, IConfigObject targetProxy, IList<IDictionary<string, object>> interfaceSubmodulesData)
        {
            m_ModuleAttributesName = moduleAttributesName;
            m_ImportTarget = targetProxy.ConfigObject;
            m_InterfaceSubmodulesData = interfaceSubmodulesData;
        }

        public ProfinetInterfaceModuleHandler(string moduleAttributesName, IConfigObject targetProxy, int moduleNumber, IList<IDictionary<string, object>> interfaceSubmodulesData)
        {
            m_ModuleAttributesName = moduleAttributesName;
            m_ImportTarget = targetProxy.ConfigObject;
            m_ModuleNumber = moduleNumber;
            m_InterfaceSubmodulesData = interfaceSubmodulesData;
        }

        /// <summary>
        /// Export constructor; it is the only one that sets the source, the parent name and the
        /// output dictionary.
        /// </summary>
        public ProfinetInterfaceModuleHandler(string moduleAttributesName, int moduleNumber, IConfigBase source, string parentModuleName)
        {
            m_ModuleAttributesName = moduleAttributesName;
            m_ModuleNumber = moduleNumber;
            m_ModuleAttributes = new Dictionary<string, object>();
            m_Source = source.ConfigObject;
            m_ParentModuleName = parentModuleName;
        }
        #endregion

        #region Export

        void IHardwareModule.ExportModuleAttributes()
        {
            AttributeAccessCode code = new AttributeAccessCode();
            IAttributeAccess sourceAttributeAccess = SourceToExport.AttributeAccess;
            string moduleName = sourceAttributeAccess.GetAnyAttribute<String>("Name", code, String.Empty);
            // The name is stored Base64-encoded so that any characters survive serialization, e.g.
            // "PN" becomes "UE4=". The IsBase64Supported flag below tells the importer to decode
            // it.
            string encodedModuleName = Convert.ToBase64String(Encoding.UTF8.GetBytes(moduleName));
            String subtype = (Subtype.Get(SourceToExport)).ToString();
            // PositionNumber falls back to 99 when the attribute cannot be read.
            int positionNumber = sourceAttributeAccess.GetAnyAttribute<int>("PositionNumber", code.GetNew(), 99);

            #region ExportAttributesToTia

            IDictionary<string, object> moduleDetails = new Dictionary<string, object>();
            //Order is important
            moduleDetails.Add("Name", encodedModuleName);
            moduleDetails.Add("Subtype", subtype);
            moduleDetails.Add("PositionNumber", positionNumber);
            moduleDetails.Add("ParentModuleName", ParentModuleName);
            moduleDetails.Add("IsBase64Supported", true);
            moduleDetails.Add("NodeType", (int)NodeType.Fixed);
            moduleDetails.Add("NodeNameUI", IpiAttributeUtilities.GetNodeNameUi(SourceToExport));

            // The optional attributes are added after the fixed keys. Dictionary.Add throws on a
            // duplicate key, so none of these names may repeat a key already added, and the same
            // holds for the node attributes below.
            TryAddAttributes(moduleDetails);

            IDictionary<string, object> nodeAttributes = ProfinetNodeHelper.GetNodeAttributes(SourceToExport);
            foreach (KeyValuePair<string, object> item in nodeAttributes)
            {
                moduleDetails.Add(item.Key, item.Value);
            }
            #endregion

            // The key is nested as parent name, then handler name plus module number, so several
            // interface modules under different parents get distinct keys.
            String name = IpiUtilities.GenerateAttributeName(ParentModuleName, IpiUtilities.GenerateAttributeName(ModuleAttributesName, m_ModuleNumber));
            // The whole dictionary is stored as one serialized value under that key.
            m_ModuleAttributes.Add(name, IpiUtilities.Serialize(moduleDetails));
        }

        /// <summary>
        /// Copies each PN submodule attribute that the source actually has, under its source
        /// attribute name. Attributes that cannot be read are skipped, not written as defaults.
        /// </summary>
        private void TryAddAttributes(IDictionary<String, object> allModelAttributes)
        {
            IEnumerable<AttributeDetails> attributeDetails = AttributeHolder.GetPnSubModuleAttributes();
            foreach (AttributeDetails attributeDetail in attributeDetails)
            {
                object value;
                if (IpiUtilities.TryGetAttributeValue(SourceToExport, attributeDetail.SourceAttributeName, out value))
                {
                    allModelAttributes.Add(attributeDetail.SourceAttributeName, value);
                }
            }
        }
        #endregion

        #region Import

        /// <summary>
        /// Initial fill of a proxy: without an entry for this handler name nothing happens,
        /// otherwise a submodule is always created or written, with bus addresses included.
        /// </summary>
        void IHardwareModule.IntializeModuleAttributes(IDictionary<string, IDictionary<string, object>> moduleData)
        {
            // If the device has the pn interface module add the data
            //else none of code should be executed because its newly created proxy device
            if (moduleData != null && moduleData.TryGetValue(ModuleAttributesName, out IDictionary<String, object> data))
            {
                SetSubModuleAttributes(data, true);
            }
        }

        void IHardwareModule.UpdateModuleAttributes(IDictionary<string, IDictionary<string, object>> moduleData, bool updateBusAddress)
        {
            // If the device has the pn interface module add the data
            //else none of code should be executed because its newly created proxy device
            if (moduleData != null && moduleData.TryGetValue(ModuleAttributesName, out IDictionary<String, object> data))
            {
                // The unboxing cast needs the stored value to be a boxed int; any other type
                // throws.
                int positionNumber = (int)data["PositionNumber"];
                // The existing submodule is matched by position number only.
                IConfigObject targetPnInterfaceSubmodule = NavigationUtilities.GetElementByPositionNumber(m_ImportTarget, positionNumber);

                // if not found create new node proxy
                if (targetPnInterfaceSubmodule == null)
                {
                    // Nothing at that position yet, so the full create path runs, honouring
                    // updateBusAddress.
                    SetSubModuleAttributes(data, updateBusAddress);
                }
                else
                {
                    // An existing submodule keeps its identity; only common, node and PN
                    // attributes are overwritten.
                    IpiUtilities.UpdateCommonAttributes(data, targetPnInterfaceSubmodule);
                    ProfinetNodeHelper.SetNodeAttributes(targetPnInterfaceSubmodule, data, updateBusAddress);
                    SetPnSubModuleAttributes(data, targetPnInterfaceSubmodule);
                }
            }
        }

        /// <summary>
        /// Creates or fetches the proxy submodule, then writes name, subtype substitute, submodule
        /// position, position mapping, PN attributes, node UI name and node attributes, in that
        /// order.
        /// </summary>
        private void SetSubModuleAttributes(IDictionary<string, object> profinetSubmoduledata, bool updateBusAddress)
        {
            int sourcePositionNumber = (int)profinetSubmoduledata["PositionNumber"];
            Subtype proxysCurrentSubtype = Subtype.Get(m_ImportTarget);
            // This runs before the submodule lookup, so it runs even when no submodule is produced
            // afterwards.
            IpiUtilities.HandleSpecialScenarioForCpuAndCp(m_ImportTarget, sourcePositionNumber, false);
            IConfigObject targetProfinetSubModule = GetProfinetSubmodule(profinetSubmoduledata, sourcePositionNumber, proxysCurrentSubtype);

            // With no containing device there is no submodule, so none of the attributes are
            // written.
            if (targetProfinetSubModule == null)
                return;

            string name = IpiUtilities.GetNameFromModuleData(profinetSubmoduledata);

            // Only the presence of the key is checked, not its value. Data with the flag is
            // decoded, and older data without it is used as is.
            if (profinetSubmoduledata.ContainsKey("IsBase64Supported"))
            {
                byte[] data = Convert.FromBase64String(name);
                name = Encoding.UTF8.GetString(data);
            }

            if (profinetSubmoduledata.ContainsKey("Name"))
            {
                targetProfinetSubModule.AttributeAccess.SetGenericAttribute("Name", name);
            }

            // The exported subtype is kept as a string under SubtypeSubstitute rather than
            // changing the submodule's own subtype.
            targetProfinetSubModule.AttributeAccess.SetAnyAttribute("SubtypeSubstitute", profinetSubmoduledata["Subtype"].ToString());
            // The submodule number is derived from the source position and the list of interface
            // submodules given to the constructor.
            targetProfinetSubModule.AttributeAccess.SetGenericAttribute("SubmodulePositionNumber", IpiUtilities.CalculateInterfaceSubmoduleNumber(sourcePositionNumber, m_InterfaceSubmodulesData));
            // Computed from the submodule just configured, so it must follow the position
            // assignment above.
            targetProfinetSubModule.AttributeAccess.SetGenericAttribute("PositionNumberMapping", IpiUtilities.GetPositionNumberMapping(targetProfinetSubModule));
            SetPnSubModuleAttributes(profinetSubmoduledata, targetProfinetSubModule);

            object nodeNameUi;
            if (profinetSubmoduledata.TryGetValue("NodeNameUI", out nodeNameUi))
            {
                // Formatted with the invariant culture so that a number or date in the data does
                // not vary with the local culture.
                targetProfinetSubModule.AttributeAccess.SetAnyAttribute(
                    "NodeNameUI",
                    Convert.ToString(nodeNameUi, System.Globalization.CultureInfo.InvariantCulture));
            }
            ProfinetNodeHelper.SetNodeAttributes(targetProfinetSubModule, profinetSubmoduledata, updateBusAddress);
        }

        /// <summary>
        /// For each known PN attribute present in the data, it probes the submodule by its source
        /// name. If the probe reads fine the value is set under the target name; otherwise
        /// IpiUtilities.AddAttribute is handed the data and the attribute details.
        /// </summary>
        private void SetPnSubModuleAttributes(IDictionary<string, object> profinetSubmoduledata, IConfigObject profinetSubmodule)
        {
            IEnumerable<AttributeDetails> attributeDetails = AttributeHolder.GetPnSubModuleAttributes();
            foreach (AttributeDetails attributeDetail in attributeDetails)
            {
                if (profinetSubmoduledata.ContainsKey(attributeDetail.SourceAttributeName))
                {
                    AttributeAccessCode code = new AttributeAccessCode();
                    // The returned value is ignored; the call is made only to find out from the
                    // access code whether the attribute can be read.
                    profinetSubmodule.AttributeAccess.GetGenericAttribute(attributeDetail.SourceAttributeName, code.GetNew(), string.Empty);

                    if (code.IsOkay)
                    {
                        SetGenericAttribute(profinetSubmoduledata, profinetSubmodule, attributeDetail);
                    }
                    else
                    {
                        IpiUtilities.AddAttribute(profinetSubmoduledata, attributeDetail, profinetSubmodule.ConfigObject);
                    }
                }
            }
        }

        private static void SetGenericAttribute(IDictionary<string, object> profinetSubmoduledata, IConfigObject profinetSubmodule,
            AttributeDetails moduleData)
        {
            // Writes under the target attribute name with the value taken from the data under the
            // source attribute name; export used the source name only.
            profinetSubmodule.AttributeAccess.SetGenericAttribute(moduleData.TargetAttributeName, profinetSubmoduledata[moduleData.SourceAttributeName]);
        }

        private IConfigObject GetProfinetSubmodule(IDictionary<string, object> profinetSubmoduledata, int sourcePositionNumber, Subtype parentSubtype)
        {
            if (Device == null)
            {
                return null;
            }
            IConfigObject profinetSubmoduleProxy = null;
            // The parent's subtype picks between two fixed catalog paths for the new proxy: one
            // when the parent is a CPU, the other otherwise. Creation uses the stored Name value,
            // which SetSubModuleAttributes overwrites afterwards with the decoded name.
            if (parentSubtype.CPU)
            {
                profinetSubmoduleProxy = IpiUtilities.CreateHardwareObject(profinetSubmoduledata["Name"].ToString(), m_ImportTarget, Device, sourcePositionNumber, "IPIProxyDevice\\ProxyCPU\\ProxyIE\\6ES7XXX_XXXXX_XXXX_IE_1.0");
            }
            else
            {
                profinetSubmoduleProxy = IpiUtilities.CreateHardwareObject(profinetSubmoduledata["Name"].ToString(), m_ImportTarget, Device, sourcePositionNumber, "IPIProxyDevice\\ProxyCP\\IE\\MDD_6ES7XXX-XXXX-XXXX-CP-IE_Pluggable_1.0");
            }
            return profinetSubmoduleProxy;
        }
        #endregion
    }
}
