/*
 * Configures the coded factory for compile signature calculation: frame block parsing, a compile
 * signature tree creator and calculator factory, a coded-only data type mapper, and
 * compile-signature variants of the ident data access builder and the ident wrapper factory. The
 * source analyzer is chosen per run by preProtectRun, between a compile signature analyzer and a
 * global program context analyzer, and both are handed the signature factory's compiler storage.
 * The base class builds instruction info factories from GetIdentDataAccessBuilder and
 * GetDataTypeMapper, and caches the ident wrapper factory from CreateIdentWrapperFactory. Because
 * of that, the overrides here reach every analyzer this factory creates.
 */
using System.Collections.Generic;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Safety.Core.SignatureService.CompileSignature;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.Calculators.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.DependencyResolution;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Visualization;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.BlockInterface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.SignatureService;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.TreeBuilder;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories
{
    /// <summary>
    /// The base class's requirements still hold: SetCodedTree and CreateCodedIdentificationStore
    /// must precede the members that read the tree or the store.
    /// </summary>
    internal class CompileSignatureBlFactory : CodedFunctionalSignatureBlFactory
    {
        /// <summary>
        /// All arguments are forwarded unchanged to the base constructor, so the same null check on
        /// the compile signature information broker applies.
        /// </summary>
        public CompileSignatureBlFactory(IFCpu cpu, IFSignatureFactory signatureFactory,
            IFailsafeKnowHowFactory failsafeKnowHowFactory, IFailsafeDevSetting failsafeDevSetting,
            ICommandProcessor commandProcessor, ITreeBuilder treeBuilder,
            IFProgramFETreeSerializer fProgramFeTreeSerializer, IBlockInterfaceFactory blockInterfaceFactory,
            IInterfaceCommonFactory interfaceCommonFactory, ICompileSignatureInformationBroker compileSignatureInformationBroker,
            IScsSystemSignatureActualFactory signatureActualFactory, IFailsafeSignatureServiceFactory failsafeSignatureServiceFactory,
            IFunctionalSignatureElementViewProvider functionalSignatureElementViewProvider,
            IFPluginMockFactory fPluginMockFactory, ISupplementCachingFailsafeObjectFactory supplementCachingFailsafeObjectFactory,
            IEnumerable<Extension.IFunctionalSignatureExtensionPlugin> extensionPlugins) : 
            base(cpu, signatureFactory, failsafeKnowHowFactory, failsafeDevSetting, commandProcessor, 
                treeBuilder, fProgramFeTreeSerializer, blockInterfaceFactory, interfaceCommonFactory, compileSignatureInformationBroker,
                signatureActualFactory, failsafeSignatureServiceFactory, functionalSignatureElementViewProvider,
                fPluginMockFactory, supplementCachingFailsafeObjectFactory, extensionPlugins)
        {
        }

        public override ISourceAnalyzer GetSourceAnalyzer(IFETreeCreator treeCreator, ICodedTree codedTree, bool preProtectRun)
        {
            // Both branches build the same helpers: a fresh instruction list builder and
            // propagation calculator, plus a system concept and an I/O wirings tree creator tied
            // to the passed codedTree. Only the analyzer type differs.
            if (preProtectRun)
            {
                // we're in the 1st part (CompileSignature) -> just create the usual CodedSourceAnalyzer with a CompileSignatureTreeCreator, but with the proper instruction list builder factory
                // note that this one prerequisite implies that the FETreeCreator of this factory is always a CompileSignatureTreeCreator - and thus, the FETree created via it is always a CompileSignatureFETree
                return new CodedSourceAnalyzerCompileSignature(this, GetFSignatureFactory().FunctionalSignatureCompilerStorage, treeCreator,
                    GetInstructionListBuilder(), codedTree, CreateCodedPropagationCalculator(), new CodedFunctionalSignatureSystemConcept(codedTree.FCpu, ExtensionPlugins), 
                    GetIoWiringsTreeCreator(codedTree), ExtensionPlugins);
            }

            // else: we're in the 2nd part (global program context) -> create the special source analyzer, which has extensions that make usage of the knowledge from the first part
            return new GlobalFProgramContextAnalyzerCompileSignature(this, GetFSignatureFactory().FunctionalSignatureCompilerStorage,
                treeCreator, GetInstructionListBuilder(), codedTree, CreateCodedPropagationCalculator(),
                new CodedFunctionalSignatureSystemConcept(codedTree.FCpu, ExtensionPlugins), GetIoWiringsTreeCreator(codedTree),
                ExtensionPlugins);
        }

        public override IFETreeCreator GetTreeCreator(IDependencyResolution dependencyResolution, IBlockParser blockParser)
        {
            // Each call returns a new creator for the given dependency resolution and block
            // parser, backed by the base functional element factory.
            return new CompileSignatureTreeCreator(this, GetFunctionalElementFactory(), dependencyResolution, blockParser);
        }

        /// <summary>
        /// see <see cref="CodedFunctionalSignatureBlFactory.GetBlockParser"/>
        /// </summary>
        public override IBlockParser GetBlockParser()
        {
            // Uses the same builder as the base class but asks it for the frame block parser
            // instead of the coded block parser.
            return GetBlockParserBuilder().GetFrameBlockParser();
        }

        /// <summary>
        /// see <see cref="CodedFunctionalSignatureBlFactory.GetFSignatureCalculatorFactory"/>
        /// </summary>
        public override IFSignatureCalculatorFactory GetFSignatureCalculatorFactory()
        {
            // The calculator factory receives this factory instance, so it is tied to the
            // compile-signature configuration set up here.
            return new FCompileSignatureCalculatorFactory(this);
        }

        /// <summary>
        /// see <see cref="CodedFunctionalSignatureBlFactory.GetDataTypeMapper"/>
        /// </summary>
        public override IDataTypeMapper GetDataTypeMapper()
        {
            // Cached in the inherited field on the first call; GetFInstructionInfoFactory reads
            // this mapper, so every instruction info factory shares the coded-only mapper.
            return m_DataTypeMapper ?? (m_DataTypeMapper = new CodedOnlyDataTypeMapper());
        }

        /// <summary>
        /// see <see cref="CodedFunctionalSignatureBlFactory.GetIdentDataAccessBuilder"/>
        /// </summary>
        protected override ICodedIdentDataAccessBuilder GetIdentDataAccessBuilder()
        {
            // Takes effect through the base GetFInstructionInfoFactory, so every instruction list
            // builder made for either analyzer uses this compile-signature data access builder.
            return new CompileSignatureIdentDataAccessBuilder(
                GetIdentDataAccessFactory(), GetIdentWrapperFactory());
        }

        /// <summary>
        /// see <see cref="CodedFunctionalSignatureBlFactory.CreateIdentWrapperFactory"/>.
        /// </summary>
        protected override IIdentWrapperFactory CreateIdentWrapperFactory()
        {
            // Reached through the base GetIdentWrapperFactory, whose cache then returns this one
            // instance on all later calls. The InjectTemplateFailures setting still chooses the
            // extractor it is given.
            return new CompileSignatureIdentWrapperFactory(FCpu, GetLibElementGuidExtractor());
        }
    }
}
