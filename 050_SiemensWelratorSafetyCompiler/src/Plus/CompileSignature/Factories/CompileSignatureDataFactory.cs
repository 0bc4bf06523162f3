/*
 * Builds the compile-signature collectors and the expectation data objects they fill.
 * GetAllDataExtractors creates seven collectors on its first call, all sharing one value builder,
 * and caches them. When the run is not a pre-protect run, it adds a fresh global correction
 * collector with its own builder to the returned sequence. The value builder draws know-how,
 * identifier, qualifier and coded-protection services from the container, and each created
 * element's tree or flat mode follows the current developer setting.
 */
namespace Siemens.Welrator.Safety.Compiler.Plus.CompileSignature.Factories
{
    using System.Collections.Generic;
    using System.Linq;
    using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Factory;
    using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.IdentifierMapping;
    using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface;
    using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities;
    using Siemens.Welrator.Safety.Interface;
    using Siemens.Welrator.Safety.Interface.Common;
    using Siemens.Welrator.Safety.Interface.Compiler.Plus.CompileSignature;
    using Siemens.Welrator.Safety.Interface.FOM.Supplements;
    using Siemens.Welrator.Safety.Interface.KnowHow;
    using Siemens.Welrator.Safety.Interface.ServiceContainer;
    using Siemens.Welrator.Safety.Interface.Trees.Coded;
    using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;
    using Siemens.Welrator.Safety.Compiler.Interfaces.CodeGeneration;

    internal class CompileSignatureDataFactory : AbstractFactory, ICompileSignatureDataFactory
    {
        /// <summary>
        /// Null until the first GetAllDataExtractors call; GetAllCallDataExtractors reads it, so
        /// that call has to come first.
        /// </summary>
        private IEnumerable<ICompileSignatureDataCollector> m_DataExtractors;

        public CompileSignatureDataFactory(IServiceContainer serviceContainer) : base(serviceContainer)
        {
        }

        protected override void RegisterServices()
        {
            Register<IFailsafeKnowHowFactory>(Dlcs.FailsafeKnowHowFactory);
            Register<IFailsafeCodedProtection>(Dlcs.CodedProtection);
            Register<IFailsafeDevSetting>(Dlcs.DevSettingDispatch);
            Register<ICodeGenerator>(Dlcs.CodeGeneratorService);
        }

        public IEnumerable<ICompileSignatureDataCollector> GetAllDataExtractors(ISupplementCachingFailsafeObjectFactory failsafeObjectFactory, bool preProtectRun)
        {
            // Only the first call builds the list, so a failsafe object factory passed on a later
            // call is not used by the cached collectors.
            if (m_DataExtractors == null)
            {
                var compileSignatureValueBuilder = CreateCompileSignatureValueBuilder();

                // The global data collector wraps an interface collector and a call collector,
                // both using the shared value builder.
                var globalDataCollector = new GlobalDataCollector(new GlobalDataInterfaceCollectorV14(this, compileSignatureValueBuilder),
                    new GlobalDataCallCollectorV14(this, compileSignatureValueBuilder));

                m_DataExtractors = new List<ICompileSignatureDataCollector>
                {
                    new InterfaceCollector(this, compileSignatureValueBuilder),
                    new MultiCallsCollector(this, compileSignatureValueBuilder, failsafeObjectFactory),
                    globalDataCollector,
                    new DSignatureCollector(this, compileSignatureValueBuilder, failsafeObjectFactory),
                    new PropagationExpectationCollector(this, compileSignatureValueBuilder, failsafeObjectFactory),
                    new LocalIdbDataCollector(this, compileSignatureValueBuilder),
                    new CallCollector(this, compileSignatureValueBuilder)
                };
            }


            // The correction collector is not cached: each non pre-protect call creates a new one,
            // and it is absent from m_DataExtractors and therefore from GetAllCallDataExtractors.
            if (!preProtectRun)
            {
                return m_DataExtractors.Concat(new List<ICompileSignatureDataCollector>
                {
                    new GlobalCorrectionInstructionCollector(this, CreateCompileSignatureValueBuilder())
                });
            }

            return m_DataExtractors;
        }

        /// <summary>
        /// Filters the cached collectors down to those that also collect at call level, such as
        /// PropagationExpectationCollector.
        /// </summary>
        public IEnumerable<ICompileSignatureCallDataCollector> GetAllCallDataExtractors()
        {
            return m_DataExtractors.OfType<ICompileSignatureCallDataCollector>();
        }

        /// <summary>
        /// Tree or flat mode is read from the developer setting at each creation, so elements built
        /// before and after a setting change can differ.
        /// </summary>
        public ICodeBlockExpectationDataElement CreateBlockExpectationDataElement(string name, CodeBlockExpectationDataKind dataKind)
        {
            return new CodeBlockExpectationDataElement(name, dataKind, BuildAsTree);
        }

        public ICodeBlockExpectationDataElement CreateBlockExpectationDataElement(string name, CodeBlockExpectationDataKind dataKind, IEnumerable<string> values)
        {
            return new CodeBlockExpectationDataElement(name, dataKind, values, BuildAsTree);
        }

        public ICodeBlockExpectationData CreateCodeBlockExpectationData()
        {
            return new CodeBlockExpectationData();
        }

        /// <summary>
        /// Builds a context for collecting from a whole instruction block; the overload below does
        /// the same for one call to a callee with its instance signature.
        /// </summary>
        public IInterfaceCollectorContext CreateInterfaceCollectorContext(CodeBlockExpectationKind expectationKind, IInstructionBlock instructionBlock,
            ICompileSignatureValueBuilder compileSignatureValueBuilder)
        {
            return new InterfaceCollectorContext(instructionBlock, expectationKind, compileSignatureValueBuilder);
        }

        public IInterfaceCollectorContext CreateInterfaceCollectorContext(CodeBlockExpectationKind expectationKind, IGenericInstruction call, ICallable callee,
            string instanceSignature, ICompileSignatureValueBuilder compileSignatureValueBuilder)
        {
            return new InterfaceCallCollectorContext(call, callee, instanceSignature, expectationKind, compileSignatureValueBuilder);
        }

        /// <summary>
        /// Resolves every service the builder needs on each call, so the cached collectors and each
        /// correction collector get separate builder instances.
        /// </summary>
        private ICompileSignatureValueBuilder CreateCompileSignatureValueBuilder()
        {
            IFailsafeKnowHow knowHow = Resolve<IFailsafeKnowHowFactory>().FailsafeKnowHow;
            IDataMemberResolver dataMemberResolver = Resolve<IInterfaceCommonFactory>().CreateDataMemberResolver();
            IQualifierIdentifierFactory identifierFactory = Resolve<ICodeGenerator>().QualifierIdentifierFactory;

            var qualifierConvert = new QualifiersConvert();

            IIdentifierMappingFactory identifierMappingFactory = Resolve<IFailsafeCodedProtection>().IdentifierMappingFactory;
            IPropagationExpectationFactory propagationExpectationFactory = Resolve<IFailsafeCodedProtection>().PropagationExpectationFactory;

            return new CompileSignatureValueBuilder(knowHow, dataMemberResolver, identifierFactory, qualifierConvert, identifierMappingFactory, propagationExpectationFactory);
        }

        /// <summary>
        /// Resolve result changes accorind to development options.
        /// </summary>
        private bool BuildAsTree
        {
            // Resolved on every access rather than stored, so a changed developer setting takes
            // effect for the next element created.
            get { return Resolve<IFailsafeDevSetting>().IsDeveloperSettingActive(DevelopmentSettings.BuildCompileSignatureAsTree); }
        }
    }
}
