/*
 * Holds the parameters for one consistency check, filled through explicit interface setters that
 * each assign one field and return the same instance, so a caller can chain them before handing
 * the object to a check. The public getters expose the identity data: member, mapping, name, CPU,
 * command processor, context and base data. The cache, services, client model, failsafe flag and
 * OpcUa structure can be read only through ICheckInput. BaseData is classed as provider or
 * consumer data by type tests, and EndpointType turns that into the text the checks put in their
 * messages. Clone copies all thirteen fields into a new instance that shares the same referenced
 * objects, so a variant can be set up without changing the original.
 */
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.OpcUa.Client;
using OpcUa.Itf.Interfaces.PublicDomainObjects;
using IBaseData = global::Siemens.Welrator.OpcUa.Base.Types.IBaseData;

namespace Siemens.Welrator.Safety.OpcUa.Base.ConsistencyCheck
{
    public class CheckInput : ICheckInput
    {
        private IFDataMember m_DataMember;
        private string m_Mapping;
        private string m_Name;
        private IFCpu m_FCpu;
        private ICommandProcessor m_CommandProcessor;
        private ICoreContext m_CoreContext;
        private IBaseData m_BaseData;
        private IMappingDataMemberCache m_DataMemberCache;
        private IStructureCheckService m_StructureCheckService;
        private IClientService m_ClientService;
        private IClientModel m_ClientModel;
        private bool m_IsFailsafe;
        private OpcUaStructuredDataType m_OpcUaStructure;

        /// <summary>
        /// Every reference starts as null and the strings start empty, so any getter returns null
        /// until its setter has run. m_FCpu is left at its default, which is also null.
        /// m_IsFailsafe starts as true, so an input counts as failsafe unless SetIsFailsafe(false)
        /// is called.
        /// </summary>
        public CheckInput()
        {
            m_DataMember = null;
            m_Mapping = string.Empty;
            m_Name = string.Empty;
            m_CommandProcessor = null;
            m_CoreContext = null;
            m_BaseData = null;
            m_DataMemberCache = null;
            m_StructureCheckService = null;
            m_ClientService = null;
            m_ClientModel = null;
            m_IsFailsafe = true;
            m_OpcUaStructure = null;
        }

        public IFDataMember DataMember { get { return m_DataMember; } }

        public string Mapping { get { return m_Mapping; } }

        public string Name { get { return m_Name; } }
        
        public IFCpu FCpu { get { return m_FCpu; } }

        public ICommandProcessor CommandProcessor { get { return m_CommandProcessor; } }

        public ICoreContext CoreContext { get { return m_CoreContext; } }
        
        public IBaseData BaseData { get { return m_BaseData; } }
        
        /// <summary>
        /// This is a direct cast, so it throws InvalidCastException when BaseData is set but is not
        /// provider data, and it returns null when BaseData is null. Test IsProviderRelated before
        /// reading it.
        /// </summary>
        public IProviderData ProviderData { get { return (IProviderData)m_BaseData; } }

        /// <summary>
        /// Same rule as ProviderData: the cast throws for provider or other base data. Check
        /// IsConsumerRelated first.
        /// </summary>
        public IConsumerData ConsumerData { get { return (IConsumerData)m_BaseData; } }

        IMappingDataMemberCache ICheckInput.DataMemberCache { get { return m_DataMemberCache; } }

        IStructureCheckService ICheckInput.StructureCheckService { get { return m_StructureCheckService; } }

        IClientService ICheckInput.ClientService { get { return m_ClientService; } }

        IClientModel ICheckInput.ClientModel { get { return m_ClientModel; } }
        
        bool ICheckInput.IsFailsafe { get { return m_IsFailsafe; } }

        OpcUaStructuredDataType ICheckInput.OpcUaStructure { get { return m_OpcUaStructure; } }
        
        /// <summary>
        /// The is test gives false for a null BaseData, so an input with no base data is neither
        /// consumer nor provider related.
        /// </summary>
        public bool IsConsumerRelated { get { return BaseData is IConsumerData; } }

        public bool IsProviderRelated { get { return BaseData is IProviderData; } }

        /// <summary>
        /// Provider is tested before consumer, so an object that implements both interfaces reads
        /// as "safety provider". Null or other base data falls through to "safety instance".
        /// </summary>
        public string EndpointType
        {
            get
            {
                if (IsProviderRelated)
                    return "safety provider";

                if (IsConsumerRelated)
                    return "safety consumer";

                return "safety instance";
            }
        }

        /// <summary>
        /// This setter and the ones below store the value without validation, null included, and
        /// return this so calls can be chained.
        /// </summary>
        ICheckInput ICheckInput.SetDataMember(IFDataMember value)
        {
            m_DataMember = value;
            return this;
        }

        ICheckInput ICheckInput.SetMapping(string value)
        {
            m_Mapping = value;
            return this;
        }

        ICheckInput ICheckInput.SetName(string value)
        {
            m_Name = value;
            return this;
        }

        ICheckInput ICheckInput.SetFCpu(IFCpu value)
        {
            m_FCpu = value;
            return this;
        }

        ICheckInput ICheckInput.SetCommandProcessor(ICommandProcessor value)
        {
            m_CommandProcessor = value;
            return this;
        }

        ICheckInput ICheckInput.SetCoreContext(ICoreContext value)
        {
            m_CoreContext = value;
            return this;
        }

        ICheckInput ICheckInput.SetBaseData(IBaseData value)
        {
            m_BaseData = value;
            return this;
        }

        ICheckInput ICheckInput.SetDataMemberCache(IMappingDataMemberCache value)
        {
            m_DataMemberCache = value;
            return this;
        }

        ICheckInput ICheckInput.SetStructureCheckService(IStructureCheckService value)
        {
            m_StructureCheckService = value;
            return this;
        }

        ICheckInput ICheckInput.SetClientService(IClientService value)
        {
            m_ClientService = value;
            return this;
        }

        ICheckInput ICheckInput.SetClientModel(IClientModel value)
        {
            m_ClientModel = value;
            return this;
        }

        ICheckInput ICheckInput.SetIsFailsafe(bool value)
        {
            m_IsFailsafe = value;
            return this;
        }

        ICheckInput ICheckInput.SetOpcUaStructure(OpcUaStructuredDataType value)
        {
            m_OpcUaStructure = value;
            return this;
        }

        /// <summary>
        /// The object initializer can assign the private fields directly because it runs inside the
        /// same class. The copy is shallow: services, cache and base data are shared with the
        /// source.
        /// </summary>
        ICheckInput ICheckInput.Clone()
        {
            return new CheckInput
            {
                m_DataMember = m_DataMember,
                m_Mapping = m_Mapping,
                m_Name = m_Name,
                m_FCpu = m_FCpu,
                m_CommandProcessor = m_CommandProcessor,
                m_CoreContext = m_CoreContext,
                m_BaseData = m_BaseData,
                m_DataMemberCache = m_DataMemberCache,
                m_StructureCheckService = m_StructureCheckService,
                m_ClientService = m_ClientService,
                m_ClientModel = m_ClientModel,
                m_IsFailsafe = m_IsFailsafe,
                m_OpcUaStructure = m_OpcUaStructure,
            };
        }
    }
}
