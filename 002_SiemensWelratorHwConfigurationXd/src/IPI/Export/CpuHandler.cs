/*
 * Moves a CPU module between configuration objects and per-module attribute dictionaries in both
 * directions. On export, a CpuHandler built from a source object gathers the CPU's attributes from
 * two export handlers, adds its rack position and item type, and serializes them under its module
 * name. It then creates one child handler per MPI, PROFIBUS DP and PROFINET interface and exports
 * each of them. On import or update, a CpuHandler built from a target proxy finds that module name
 * in the module data and finds or creates a proxy CPU on the right rack. It then applies the
 * attributes and passes every entry whose parent is this CPU to child handlers from
 * SubmoduleFactory.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.DomainObject.ObjectFrameLegacy;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.IntItf;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.Basics.Services.DomainObject;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.IPI.Interfaces;
using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.IPI.Constants;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.IPI.Export
{
    internal class CpuHandler : IHardwareModule, IExportValidation
    {
        /// <summary>
        /// Key under which this CPU's data is stored in module dictionaries; child entries name it
        /// as their ParentModuleName.
        /// </summary>
        private readonly string m_ModuleAttributesName;
        /// <summary>
        /// Rebuilt on every export and holds a single entry, this CPU's serialized attributes under
        /// the module name.
        /// </summary>
        private IDictionary<string, object> m_ModuleAttributes;
        /// <summary>
        /// Only the export constructor creates this list, so ExportModuleAttributes needs an
        /// instance built by that constructor.
        /// </summary>
        private readonly IList<IHardwareModule> m_InterfaceModules;

        /// <summary>
        /// Set only by the export constructor; m_ImportTarget is set only by the import
        /// constructor, so each instance works in one direction.
        /// </summary>
        private readonly IConfigBase m_Source;
        private readonly IConfigBase m_ImportTarget;
        private readonly IIpiUtilityFacade m_IpiUtilityFacade;
        /// <summary>
        /// Each direction has a base handler that works from the shared CPU attribute list and a
        /// client handler built on the working context; the constructors create only the pair for
        /// their own direction.
        /// </summary>
        private readonly ICpuImportAttributeHandler m_ClientImportAttributeHandler;
        private readonly ICpuExportAttributeHandler m_ClientExportAttributeHandler;
        private readonly ICpuImportAttributeHandler m_HwcnImportAttributeHandler;
        private readonly ICpuExportAttributeHandler m_HwcnExportAttributeHandler;
        /// <summary>
        /// Domain view of the wrapped object, resolved once in the constructor; it is null when the
        /// provider returns nothing that implements IHwTarget.
        /// </summary>
        private IHwTarget m_HwTarget;
        private readonly IWorkingContext m_WorkingContext;
        /// <summary>
        /// Identifier passed to the DLC resolver to obtain the service that maps core objects to
        /// domain objects.
        /// </summary>
        private const string c_DlcHwTargetProvider = "Siemens.Welrator.HwConfiguration.Basics.Services.DomainObject.HwTargetProvider";

        private string ModuleAttributesName
        {
            get { return m_ModuleAttributesName; }
        }

        public IDictionary<string, object> ModuleAttributes
        {
            get { return m_ModuleAttributes; }
        }

        public IList<IHardwareModule> Childs
        {
            get { return m_InterfaceModules; }
        }


        public IConfigBase SourceToExport
        {
            get { return m_Source; }
        }
        /// <summary>
        /// Import-side constructor: the target's working context must be readable here, because
        /// both the client handler and GetDomainObject depend on it.
        /// </summary>
        public CpuHandler(string moduleAttributesName, IConfigBase targetProxy, IIpiUtilityFacade ipiUtilityFacade)
        {
            var attributeHolder = new AttributeHolder();
            m_ImportTarget = targetProxy.ConfigObject;
            m_IpiUtilityFacade = ipiUtilityFacade;
            m_ModuleAttributesName = moduleAttributesName;
            m_WorkingContext = m_ImportTarget.HwcnBasicsFacade.WorkingContext;
            m_HwcnImportAttributeHandler = new CpuImportAttributeHandler(attributeHolder.CpuAttributes);
            m_ClientImportAttributeHandler = new CpuImportClientAttributeHandler(m_WorkingContext);
            GetDomainObject(targetProxy);
        }

        /// <summary>
        /// Export-side constructor: it also creates the child list that ProcessCpuInterfaceModules
        /// fills.
        /// </summary>
        public CpuHandler(string moduleAttributesName, IConfigBase source)
        {
            var attributeHolder = new AttributeHolder();
            m_ModuleAttributesName = moduleAttributesName;
            m_InterfaceModules = new List<IHardwareModule>();
            m_Source = source.ConfigObject;
            m_WorkingContext = m_Source.HwcnBasicsFacade.WorkingContext;
            m_HwcnExportAttributeHandler = new CpuExportAttributeHandler(attributeHolder.CpuAttributes);
            m_ClientExportAttributeHandler = new CpuExportClientAttributeHandler(m_WorkingContext);
            GetDomainObject(source);
        }

        /// <summary>
        /// Forwards the check and its error text to the client export handler for the resolved
        /// target.
        /// </summary>
        bool IExportValidation.CanExport(out MultilingualText errorMessage)
        {
            return m_ClientExportAttributeHandler.CanExport(m_HwTarget, out errorMessage);
        }

        void IHardwareModule.ExportModuleAttributes()
        {
            // The base handler's attributes are added first and the client handler's second into
            // one local dictionary before serialization.
            IDictionary<string, object> moduleAttributes = new Dictionary<string, object>();
            if (m_HwcnExportAttributeHandler != null)
                CommonUtilities.AddRange(moduleAttributes,
                    m_HwcnExportAttributeHandler.ExportAttributes(m_Source, m_HwTarget));

            if (m_ClientExportAttributeHandler != null)
                CommonUtilities.AddRange(moduleAttributes,
                    m_ClientExportAttributeHandler.ExportAttributes(m_Source, m_HwTarget));

            m_ModuleAttributes = new Dictionary<string, object>();

            // Dictionary.Add throws if a handler already returned one of these two keys.
            // RackPositionNumber is what GetRack reads back on import to choose the rack.
            moduleAttributes.Add("RackPositionNumber",
                IpiUtilities.GetRackPositionNumberFromDeviceItem(SourceToExport));

            moduleAttributes.Add("DeviceItemTypeSubstitute",
                DeviceItemType.Get(SourceToExport).AttributeValue);

            // The whole CPU dictionary becomes one serialized value, so ModuleAttributes holds one
            // entry no matter how many attributes there are.
            m_ModuleAttributes.Add(ModuleAttributesName, IpiUtilities.Serialize(moduleAttributes));
            // Children are built and exported only after the CPU's own attributes are stored, and
            // they are added to Childs in creation order.
            var interfaceModules = CreateChildObjects(SourceToExport);
            ProcessCpuInterfaceModules(interfaceModules);
        }


        void IHardwareModule.IntializeModuleAttributes(IDictionary<string, IDictionary<string, object>> moduleData)
        {
            IDictionary<string, object> cpuData;
            // A null dictionary, or one without this CPU's name, is ignored without error.
            if (moduleData == null || !moduleData.TryGetValue(m_ModuleAttributesName, out cpuData))
                return;

            var cpuProxy = GetCpuProxy(cpuData);
            if (cpuProxy is null)
                return;

            InitializeTargetAttribute(cpuProxy, moduleData, cpuData);
        }

        /// <summary>
        /// Returns null only when no rack can be found. The proxy is reused if the rack already has
        /// a CPU and created otherwise. In both cases its position is then aligned with the source.
        /// </summary>
        private IConfigObject GetCpuProxy(IDictionary<string, object> cpuData)
        {
            var upiRack = GetRack(cpuData, m_ImportTarget);
            if (upiRack is null)
                return null;

            // An unboxing cast: the value must be a boxed int, and a missing key throws.
            var positionNumber = (int)cpuData["PositionNumber"];

            m_IpiUtilityFacade.HandleSpecialScenarioForCpuAndCp(upiRack, positionNumber, false);
            var cpuProxy = m_IpiUtilityFacade.GetCpu(upiRack);

            if (cpuProxy is null)
            {
                cpuProxy = CreateCpuProxy(upiRack, cpuData, positionNumber);
                // Only a newly created proxy is linked to the import target. A reused proxy
                // instead gets its data type service initialized from the stored Subtype.
                EstablishPartnerLinks(cpuProxy.ConfigObject);
            }
            else
            {
                m_IpiUtilityFacade.IntializePeDataTypeService(cpuProxy, cpuData["Subtype"].ToString());
            }

            SetProxyCpuPositionNumber(cpuProxy, positionNumber);

            return cpuProxy;
        }

        /// <summary>
        /// The links are written in both directions: the import target points to the new CPU as
        /// RedundantPartner, and the new CPU points back as LeadingRedundantPartner.
        /// </summary>
        private void EstablishPartnerLinks(IConfigBase newCpu)
        {
            m_ImportTarget.CoreObject.AddLink(DeviceItemBaseData.RedundantPartner, newCpu.CoreObject);
            newCpu.CoreObject.AddLink(DeviceItemBaseData.LeadingRedundantPartner, m_ImportTarget.CoreObject);
        }

        private void SetProxyCpuPositionNumber(IConfigObject cpuProxy, int sourceCpuPositionNumber)
        {
            // The attribute is written only when it differs. For example, a proxy reading 2 and a
            // source of 2 causes no write.
            if (GetProxyCpuPositionNumber(cpuProxy) != sourceCpuPositionNumber)
            {
                cpuProxy.AttributeAccess.SetAnyAttribute("PositionNumber", sourceCpuPositionNumber);
            }
        }

        private int GetProxyCpuPositionNumber(IConfigObject cpuProxy)
        {
            // -99 is passed as the fallback value, so a proxy without a readable position always
            // counts as different and gets rewritten.
            return cpuProxy.AttributeAccess.GetAnyAttribute("PositionNumber", new AttributeAccessCode(), -99);
        }

        /// <summary>
        /// Follows the same lookup as import but skips the view description and the position
        /// mapping. Children receive UpdateModuleAttributes together with the bus address flag.
        /// </summary>
        void IHardwareModule.UpdateModuleAttributes(IDictionary<string, IDictionary<string, object>> moduleData,
            bool updateBusAddress)
        {
            IDictionary<string, object> cpuData;
            if (moduleData == null || !moduleData.TryGetValue(m_ModuleAttributesName, out cpuData))
                return;

            var cpuProxy = GetCpuProxy(cpuData);

            if (cpuProxy is null)
                return;

            SetIntializeAttributes(cpuData, cpuProxy);

            var interfaceSubmodulesData = GetInterfaceSubmoduleData(moduleData);
            UpdateChildModules(moduleData, cpuProxy, updateBusAddress, interfaceSubmodulesData);

            IpiUtilities.SetPositionNumberForProxy(cpuProxy, interfaceSubmodulesData);
        }

        private void GetDomainObject(IConfigBase module)
        {
            var objectProvider = m_WorkingContext.DlcResolver.Get<ICoreToDomainObjectSupport>(c_DlcHwTargetProvider);
            // The `as` cast leaves m_HwTarget null instead of throwing when the domain object is
            // missing or of another type.
            var domain = objectProvider.TryGetDomainObject(typeof(IHwTarget), module.ConfigObject.CoreObject);
            m_HwTarget = domain as IHwTarget;
        }

        private void SetIntializeAttributes(IDictionary<string, object> cpuData, IConfigObject proxyCpu)
        {
            // The base handler runs before the client handler, so the client handler's writes take
            // effect last.
            if (m_HwcnImportAttributeHandler != null)
                m_HwcnImportAttributeHandler.ImportAttributes(proxyCpu, m_HwTarget, cpuData);

            if (m_ClientImportAttributeHandler != null)
                m_ClientImportAttributeHandler.ImportAttributes(proxyCpu, m_HwTarget, cpuData);
        }

        /// <summary>
        /// Children are added as all MPI, then all DP, then all PROFINET handlers. Numbering starts
        /// at 1 again for each kind: one MPI and two DP interfaces give MPI 1, DP 1 and DP 2.
        /// </summary>
        private IList<IHardwareModule> CreateChildObjects(IConfigBase cpu)
        {
            var cpuModules = NavigationUtilities.GetSubModules(cpu.ConfigObject);
            var children = new List<IHardwareModule>();

            var profibusDPInterfaces = IpiUtilities.FilterInterfaceModules(cpuModules, (int)NodeType.Dp);
            var mPiInterfaceModules = IpiUtilities.FilterInterfaceModules(cpuModules, (int)NodeType.Mpi);
            var pnInterfaceModules = IpiUtilities.FilterInterfaceModules(cpuModules, (int)NodeType.Ie);

            for (int mpiIndex = 0; mpiIndex < mPiInterfaceModules.Count; mpiIndex++)
            {
                children.Add(new MpiInterfaceModuleHandler("MPISubModule", mpiIndex + 1, mPiInterfaceModules[mpiIndex], ModuleAttributesName));
            }

            for (int profibusIndex = 0; profibusIndex < profibusDPInterfaces.Count; profibusIndex++)
            {
                children.Add(new ProfibusInterfaceModuleHandler("DPSubModule", profibusIndex + 1, profibusDPInterfaces[profibusIndex], ModuleAttributesName));
            }

            for (int profinetIndex = 0; profinetIndex < pnInterfaceModules.Count; profinetIndex++)
            {
                children.Add(new ProfinetInterfaceModuleHandler("PnioSubModule", profinetIndex + 1, pnInterfaceModules[profinetIndex], ModuleAttributesName));
            }

            return children;
        }

        private void ProcessCpuInterfaceModules(IList<IHardwareModule> interfaceModules)
        {
            // Each child exports before it is added, so Childs only ever holds children that have
            // already exported.
            foreach (var interfaceModule in interfaceModules)
            {
                interfaceModule.ExportModuleAttributes();
                m_InterfaceModules.Add(interfaceModule);
            }
        }

        private void ImportChildModules(
            IDictionary<string, IDictionary<string, object>> moduleData,
            IConfigObject cpuModule, IList<IDictionary<string, object>> interfaceSubmodulesData)
        {
            // Every entry is scanned. Only entries whose ParentModuleName equals this CPU's name,
            // compared case-sensitively, and that have a NodeType are passed to the factory.
            foreach (var pair in moduleData)
            {
                object parentName;
                object type;
                if (pair.Value.TryGetValue("ParentModuleName", out parentName) &&
                    string.Compare(parentName.ToString(), m_ModuleAttributesName) == 0 &&
                    pair.Value.TryGetValue("NodeType", out type))
                {
                    var module = SubmoduleFactory.CreateInstance(type, pair.Key, cpuModule, interfaceSubmodulesData);
                    // The factory may return null for a node type it does not handle; such entries
                    // are skipped.
                    if (module != null)
                        module.IntializeModuleAttributes(moduleData);
                }
            }
        }

        /// <summary>
        /// Mirrors ImportChildModules but calls UpdateModuleAttributes on each child created.
        /// </summary>
        private void UpdateChildModules(
            IDictionary<string, IDictionary<string, object>> moduleData,
            IConfigObject cpuModule, bool updateBusAddress, IList<IDictionary<string, object>> interfaceSubmodulesData)
        {
            foreach (var pair in moduleData)
            {
                object parentName;
                object type;
                if (pair.Value.TryGetValue("ParentModuleName", out parentName) &&
                    string.Compare(parentName.ToString(), m_ModuleAttributesName) == 0 &&
                    pair.Value.TryGetValue("NodeType", out type))
                {
                    var module = SubmoduleFactory.CreateInstance(type, pair.Key, cpuModule, interfaceSubmodulesData);
                    if (module != null)
                        module.UpdateModuleAttributes(moduleData, updateBusAddress);
                }
            }
        }


        /// <summary>
        /// Applied only on the import path; the escaped backslashes give double backslashes in the
        /// stored path.
        /// </summary>
        private void SetExtraAttributes(IConfigObject cpu)
        {
            cpu.AttributeAccess.SetGenericAttribute("ViewDescription",
                "Unspecific\\\\IPIProxy\\\\CPU\\\\_global\\\\IPIProxyCPU.vd.xml#IPIProxyCPUWithSlots");
        }

        /// <summary>
        /// Collects the raw dictionaries of this CPU's DP, MPI and Ethernet children in enumeration
        /// order. Other node types are left out, and NodeType must be a boxed int for the cast to
        /// succeed.
        /// </summary>
        private IList<IDictionary<string, object>> GetInterfaceSubmoduleData(IDictionary<string, IDictionary<string, object>> modulesData)
        {
            var interfaceSubmodulesData = new List<IDictionary<string, object>>();
            foreach (var pair in modulesData)
            {
                object parentName = null;
                object type;
                if (pair.Value.TryGetValue("ParentModuleName", out parentName) &&
                    string.Compare(parentName.ToString(), m_ModuleAttributesName) == 0 &&
                    pair.Value.TryGetValue("NodeType", out type))
                {
                    var moduleTypeValue = (int)type;
                    if (moduleTypeValue == (int)NodeType.Dp ||
                        moduleTypeValue == (int)NodeType.Mpi ||
                        moduleTypeValue == (int)NodeType.Ie)
                    {
                        interfaceSubmodulesData.Add(pair.Value);
                    }
                }
            }

            return interfaceSubmodulesData;
        }

        /// <summary>
        /// The proxy is created with an empty name at the source position, using the fixed proxy
        /// CPU type identifier.
        /// </summary>
        private IConfigObject CreateCpuProxy(IConfigBase rack, IDictionary<string, object> cpuData, int sourceCpuPositionNumber)
        {
            return m_IpiUtilityFacade.CreateHardwareObject(string.Empty, rack, sourceCpuPositionNumber, "IPIProxyDevice\\ProxyCPU\\6ES7XXX_XXXXX_XXXX_1.0");
        }

        /// <summary>
        /// Without a stored rack position this falls back to the rack of the given object;
        /// otherwise the rack is looked up by that number.
        /// </summary>
        private IConfigBase GetRack(IDictionary<string, object> cpudata, IConfigBase cpu)
        {
            object rackPositionNumber;
            if (!cpudata.TryGetValue("RackPositionNumber", out rackPositionNumber))
                return NavigationUtilities.GetRack(cpu);

            return IpiUtilities.GetRackFromCpu(cpu, (int)rackPositionNumber);
        }

        /// <summary>
        /// The order matters: attributes and view description come first, then the children.
        /// Position numbers are set after the children have been imported, and the mapping is read
        /// last because it is taken from the proxy's state at that point.
        /// </summary>
        private void InitializeTargetAttribute(IConfigObject cpuProxy, IDictionary<string, IDictionary<string, object>> moduleData, IDictionary<string, object> cpuData)
        {
            SetIntializeAttributes(cpuData, cpuProxy);
            SetExtraAttributes(cpuProxy);

            var interfaceSubmodulesData = GetInterfaceSubmoduleData(moduleData);

            ImportChildModules(moduleData, cpuProxy, interfaceSubmodulesData);
            m_IpiUtilityFacade.SetPositionNumberForProxy(cpuProxy, interfaceSubmodulesData);

            cpuProxy.AttributeAccess.SetGenericAttribute("PositionNumberMapping", m_IpiUtilityFacade.GetPositionNumberMapping(cpuProxy));
        }

    }
}
