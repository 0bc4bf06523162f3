/*
 * Builds the Failsafe OPC UA client's generators, compile extensions, list extension and
 * consistency checks from services resolved through the DLC base class. OnPostAttach maps each
 * service interface to a DLC name and fills a CreationTable with singleton and transient concepts,
 * which Get<T> later serves. The factory methods pass resolved services, shared singletons and a
 * per-CPU block-number finder into new generator objects. CreateCompileExtension looks up the
 * controller by its id string and hands out one cached extension per controller, chosen by whether
 * that controller is a failsafe CPU, a standard CPU or not found.
 */
using OpcUa.Itf.Interfaces.Services;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.OpcUa.BusinessLogic.Base;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Common.BlockGeneration;
using Siemens.Welrator.Safety.Compiler.Interfaces.CodeGeneration;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.CodeGeneration;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.KnowHowProtection;
using Siemens.Welrator.Safety.OpcUa.Base;
using Siemens.Welrator.Safety.OpcUa.Base.ConsistencyCheck;
using Siemens.Welrator.Safety.OpcUa.Client.Compile;
using Siemens.Welrator.Safety.OpcUa.Client.ConsistencyCheck;
using Siemens.Welrator.Safety.Runtime.FDriver.F_Cover.BL.CoverGeneration;
using System.Collections.Generic;
/// <summary>
/// The namespace containing supporting code for generating blocks for Failsafe OPC UA.
/// </summary>
namespace Siemens.Welrator.Safety.OpcUa.Client
{
    internal class ClientFactory : AbstractDlc, IClientFactory
    {

        #region Private Services

        /// <summary>
        /// Each of these properties calls Resolve on every access instead of caching, so it must
        /// not be read before OnPostAttach has registered the interface and the other DLCs have
        /// loaded.
        /// </summary>
        private ICommandProcessor CommandProcessor
        {
            get { return Resolve<ICommandProcessor>(); }
        }

        private ICoreContext CoreContext
        {
            get { return Resolve<ICoreContext>(); }
        }

        private IStructureCheckService StructureCheckService
        {
            get { return Resolve<IStructureCheckService>(); }
        }

        private IBlockGenerationService BlockGenerationService
        {
            get { return Resolve<IBlockGenerationService>(); }
        }

        private IBlockService BlockService
        {
            get { return Resolve<IBlockService>(); }
        }

        private IFailsafeKnowHowFactory FailsafeKnowHowFactory
        {
            get { return Resolve<IFailsafeKnowHowFactory>(); }
        }

        private IFailsafeLibraryService FailsafeLibraryService
        {
            get { return Resolve<IFailsafeLibraryService>(); }
        }

        private IFailsafeKnowHowProtection FailsafeKnowHowProtection
        {
            get { return Resolve<IFailsafeKnowHowProtection>(); }
        }

        private ICodeBlockCleaner CodeBlockCleaner
        {
            get { return Resolve<ICodeBlockCleaner>(); }
        }

        private ICoverVariableInitialize CoverVariableInitialize
        {
            get { return Resolve<ICoverVariableInitialize>(); }
        }

        private ICompileFeedbackProvider CompileFeedbackProvider
        {
            get { return Resolve<ICompileFeedbackProvider>(); }
        }

        private IInterfaceCommonFactory InterfaceCommonFactory
        {
            get { return Resolve<IInterfaceCommonFactory>(); }
        }

        private ISupplementCachingFailsafeObjectFactory SupplementCachingFailsafeObjectFactory
        {
            get { return Resolve<ISupplementCachingFailsafeObjectFactory>(); }
        }

        private IClientService ClientService
        {
            get { return Resolve<IClientService>(); }
        }

        private IBaseService BaseService
        {
            get { return Resolve<IBaseService>(); }
        }

        private IClientCheckFactory CheckFactory
        {
            get { return Resolve<IClientCheckFactory>(); }
        }

        private IOpcUaFeedbackService FeedbackService
        {
            get { return Resolve<IOpcUaFeedbackService>(); }
        }

        private IOpcUaService OpcUaService
        {
            get { return Resolve<IOpcUaService>(); }
        }

        #endregion

        #region Private Fields

        /// <summary>
        /// Holds compile extensions by controller object id string, plus one entry under the fixed
        /// key "IdleCompileExtension"; only one extension per key can exist, so a later extension
        /// of a different type for the same controller replaces the earlier one.
        /// </summary>
        private Dictionary<string, object> m_CompileExtensions = new Dictionary<string, object>();

        #endregion

        #region Public Fields

        /// <summary>
        /// Backs Get&lt;T&gt;; its concepts are added in OnPostAttach, so Get&lt;T&gt; can only
        /// serve a type after that has run.
        /// </summary>
        public CreationTable CreationTable = CreationTable.Create();

        #endregion


        #region Initialization

        // Can only be used internally
        ClientFactory()
        { } // ctor  

        protected override void OnPostAttach()
        {
            // Called by the DLS between Setup() and StartUp() to notify the DLC about its final placement in the
            // component hierarchy.
            // This method is almost equivalent to overriding DoStartup(). Please carefully read the documentation
            // of the abstract base class AbstractDlc for further information.
            // In OnPostAttach() you are able to
            //  * Register your interface for Dependency Injection via dlc class base functions Register[Shared] and
            //    RegisterInstance. This registers your interface in the component registry of the dlc itself.
            //  * Call RegisterSharedDependency() of the DLS class base, to register dependencies from other dlcs.
            //  * Use the ILogger from base class to write traces that represent points in the execution flow or
            //    additional information to the logger (e.g. settings).
            //  * Load your configuration with ReadConfiguration() which is located in our class base. This function
            //    should be called for all configuration sections.
            // WARNING: Due to the fact that not all additional dlcs are loaded at this moment, you are not allowed to
            // resolve any interface via Resolve<>() from dlc class base.
            Register<IBlockGenerationService>( Dlcs.BlockGenerationService );
            // Both ICodeBlockCleaner and ICodeGenerator are mapped to the same code generator DLC
            // name, whereas IInterfaceCommonFactory is bound straight to an implementation type
            // instead of a DLC name.
            Register<IBlockService>( Dlcs.BlockService );
            Register<IFailsafeKnowHowFactory>( Dlcs.FailsafeKnowHowFactory );
            Register<IFailsafeLibraryService>( Dlcs.FailsafeLibraryService );
            Register<IFailsafeKnowHowProtection>( Dlcs.FailsafeKnowHowProtectionService );
            Register<ICodeBlockCleaner>( Dlcs.CodeGeneratorService );
            Register<ICoverVariableInitialize>( Dlcs.CodedProtection );
            Register<ICompileFeedbackProvider>( Dlcs.CompileFeedbackProvider );
            Register<IInterfaceCommonFactory, Interface.Common.Implementation.InterfaceCommonFactory>();
            Register<ICoreContext>( Dlcs.CoreContext );
            Register<IStructureCheckService>( "Siemens.Welrator.Safety.OpcUa.Base.ConsistencyCheck.StructureCheckService" );
            Register<IClientService>( "Siemens.Welrator.Safety.OpcUa.Client.ClientService" );
            Register<IBaseService>( "Siemens.Welrator.Safety.OpcUa.Base.BaseService" );
            Register<ICommandProcessor>( Dlcs.CommandProcessor );
            Register<IClientCheckFactory>( "Siemens.Welrator.Safety.OpcUa.Client.ConsistencyCheck.ClientCheckFactory" );
            Register<IOpcUaFeedbackService>( "Siemens.Welrator.OpcUa.ExtensionPointService" );
            Register<ICodeGenerator>( Dlcs.CodeGeneratorService );
            Register<IClientModel>( "Siemens.Welrator.Safety.OpcUa.Client.ClientModel" );
            Register<IOpcUaService>( "Siemens.Welrator.OpcUa.BusinessLogic.Base.OpcUaServiceDlc" );

            // CreateClientModel is passed as a delegate and not called here, so its Resolve runs
            // later, which keeps to the rule above that nothing may be resolved during
            // OnPostAttach.
            CreationTable.AddConcept<IClientModel>( SingletonConcept.Create( CreateClientModel ) );
            CreationTable.AddSingletonConcept<IConsumerNameGenerator, ConsumerNameGenerator>();

            CreationTable.AddSingletonConcept<IMemberSectionToBlockSectionMap, MemberSectionToBlockSectionMap>();
            CreationTable.AddSingletonConcept<SchemaSelectorService, SchemaSelectorService>();

            // Transient concepts give a new BaseTable or BaseItem for each Get, unlike the
            // singleton concepts above, whose one instance is shared by every generator built
            // below.
            CreationTable.AddTransientConcept<IBaseTable, BaseTable>();
            CreationTable.AddTransientConcept<BaseItem>();
        }

        #endregion // Initialization

        /// <summary>
        /// Only types added to CreationTable in OnPostAttach can be served here.
        /// </summary>
        public T Get<T>() where T : class
        {
            return CreationTable.Get<T>();
        }

        #region Factory methods

        public IConsumerResponseCoverGenerator CreateConsumerResponseCoverGenerator( IFOpcUaConsumer consumer, bool keepBlocksEditable )
        {
            // The response and request cover generators are built the same way; they differ only
            // in the class and in the block identifier prefix used to fetch the member infos.
            IEnumerable<IMemberInfo> memberInfos = GetMemberInfos( consumer.FCpu, "F_OPC_RESPONSE_" );

            // Each call builds a new data member resolver and a new block-number finder for the
            // consumer's F-CPU, while the section map and name generator are the shared singletons
            // from CreationTable.
            return new ConsumerResponseCoverGenerator( consumer, memberInfos, BlockGenerationService,
                Get<IMemberSectionToBlockSectionMap>(),
                InterfaceCommonFactory.CreateDataMemberResolver(), SupplementCachingFailsafeObjectFactory, FailsafeKnowHowProtection, CoverVariableInitialize, FailsafeLibraryService, CreateCompileBlockNumbersFinder( consumer.FCpu ), Get<IConsumerNameGenerator>(), keepBlocksEditable );
        }

        public IConsumerRequestCoverGenerator CreateConsumerRequestCoverGenerator( IFOpcUaConsumer consumer, bool keepBlocksEditable )
        {
            IEnumerable<IMemberInfo> memberInfos = GetMemberInfos( consumer.FCpu, "F_OPC_REQUEST_" );

            return new ConsumerRequestCoverGenerator( consumer, memberInfos, BlockGenerationService,
                Get<IMemberSectionToBlockSectionMap>(),
                InterfaceCommonFactory.CreateDataMemberResolver(), SupplementCachingFailsafeObjectFactory, FailsafeKnowHowProtection, CoverVariableInitialize, FailsafeLibraryService, CreateCompileBlockNumbersFinder( consumer.FCpu ), Get<IConsumerNameGenerator>(), keepBlocksEditable );
        }

        public IConsumerBlockGenerator CreateBlockGenerator( IFCpu fCpu, bool keepBlockEditable )
        {
            // The generator gets this factory itself, so it can request further objects from it.
            return new ConsumerBlockGenerator( this, CodeBlockCleaner, BlockGenerationService, Get<IConsumerNameGenerator>(), CreateCompileBlockNumbersFinder( fCpu ), keepBlockEditable );
        }

        public ICompileBlockNumbersFinder CreateCompileBlockNumbersFinder( IFCpu fCpu )
        {
            // A new finder is built on each call, so generators never share a finder, even for the
            // same F-CPU.
            return CompileBlockNumbersFinder.CreateCompileBlockNumbersFinder( fCpu, BlockService, CompileFeedbackProvider );
        }

        public IConsumerComSchemaGenerator CreateConsumerComGenerator( IFOpcUaConsumer consumer )
        {
            // CreateClientModel resolves IClientModel directly here rather than through the
            // singleton concept registered in CreationTable.
            return new ConsumerComSchemaGenerator( OpcUaService, Get<IConsumerNameGenerator>(), consumer, BlockGenerationService, Resolve<ICodeGenerator>(), CreateClientModel() );
        }

        private IEnumerable<IMemberInfo> GetMemberInfos( IFCpu fCpu, string blockIdentifier )
        {
            // The member infos depend on both the block identifier prefix and the safety system
            // version set in the F-CPU's program settings, so the same prefix can give different
            // members for different versions.
            return FailsafeKnowHowFactory.LibraryKnowHowPlus.BlockInterfaceMemberInformations.GetMemberInfosFor( blockIdentifier, fCpu.FProgramSettings.SafetySystemVersion );
        }

        private IClientModel CreateClientModel()
        {
            return Resolve<IClientModel>();
        }

        #endregion //Factory Methods

        #region Compile Extensions

        /// <summary>
        /// The id is tried first as a failsafe CPU; a found CPU that is not an IFCpu gets a
        /// standard extension, and an id that finds nothing gets the shared idle extension. The
        /// returned object is cast to T, so T must be a type the chosen extension class is
        /// assignable to, or the cast throws.
        /// </summary>
        public T CreateCompileExtension<T>( string controllerId, HashSet<string> activeCompileIds )
        {
            if( TryLookupCpu( controllerId, out IUnspecificCpu cpu ) ) {
                if( cpu is IFCpu fCpu ) {
                    return CreateFailsafeCompileExtension<T>( fCpu, activeCompileIds );
                }
                return CreateStandardCompileExtension<T>( cpu );
            }
            return CreateIdleCompileExtension<T>();
        }

        public T CreateFailsafeCompileExtension<T>( IFCpu fCpu, HashSet<string> activeCompileIds )
        {
            string controllerId = fCpu.ObjectId.ToString();
            // An entry stored under this id that is of another extension type is discarded and
            // replaced; an existing FCpuCompileExtension is kept and reset with the new CPU and
            // compile ids instead of being rebuilt.
            if( !m_CompileExtensions.TryGetValue( controllerId, out object instance ) || !( instance is FCpuCompileExtension ) ) {
                // The factory passes itself in, so the extension can call back into this factory.
                instance = new FCpuCompileExtension( fCpu, activeCompileIds, BaseService, CoreContext, FailsafeObjectFactory, StructureCheckService, this );
                m_CompileExtensions[controllerId] = instance;
            }
            else {
                ( ( FCpuCompileExtension )instance ).Reset( fCpu, activeCompileIds );
            }
            return ( T )instance;
        }

        public T CreateStandardCompileExtension<T>( IUnspecificCpu cpu )
        {
            string controllerId = cpu.ObjectId.ToString();
            // Same caching rule as the failsafe case: for controller id "X", a first call creates
            // a StandardCpuCompileExtension, a second call resets it, and if "X" later resolves to
            // an F-CPU, that entry is replaced by an FCpuCompileExtension.
            if( !m_CompileExtensions.TryGetValue( controllerId, out object instance ) || !( instance is StandardCpuCompileExtension ) ) {
                instance = new StandardCpuCompileExtension( cpu, ClientService, CommandProcessor );
                m_CompileExtensions[controllerId] = instance;
            }
            else {
                ( ( StandardCpuCompileExtension )instance ).Reset( cpu );
            }
            return ( T )instance;
        }

        public T CreateIdleCompileExtension<T>()
        {
            string controllerId = "IdleCompileExtension";
            // The idle extension is created once under its fixed key and returned as is on later
            // calls, with no reset, since it takes no CPU or compile ids.
            if( !m_CompileExtensions.TryGetValue( controllerId, out object instance ) || !( instance is IdleCompileExtension ) ) {
                instance = new IdleCompileExtension();
                m_CompileExtensions[controllerId] = instance;
            }
            return ( T )instance;
        }

        public T CreateListTypeExtension<T>()
        {
            // Unlike the compile extensions this is not cached, so each call returns a new list
            // extension; the cast goes through object because T is unconstrained.
            return ( T )( object )new List.OpcUaClientListTypeExtension( FailsafeObjectFactory );
        }

        #endregion

        #region Private Methods

        private bool TryLookupCpu<T>( string objectId, out T cpu ) where T : class, ICpuBase
        {
            // ObjectId.Parse runs on the raw id string before any lookup, so a string it cannot
            // parse fails here rather than falling through to the idle extension.
            ICoreObject instance = CoreContext.LookupInstance( ObjectId.Parse( objectId ) );
            // The result of TryCreate decides the branch taken in CreateCompileExtension: a false
            // result selects the idle extension.
            return FailsafeObjectFactory.TryCreate( instance, out cpu );
        }

        #endregion

        public ISafetyClientConsistencyCheck CreateConsistencyCheck( IFCpu fCpu )
        {
            // A new MappingDataMemberCache is built for the F-CPU on each call, so cached mapping
            // data is never shared between consistency check instances.
            return new SafetyClientConsistencyCheck( fCpu, CheckFactory, FeedbackService, new MappingDataMemberCache( fCpu ) );
        }
    }
}
