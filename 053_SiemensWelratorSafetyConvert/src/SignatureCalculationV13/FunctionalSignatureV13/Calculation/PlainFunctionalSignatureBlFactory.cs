/*
 * Supplies the plain-variant building blocks for functional signature calculation on top of the
 * shared base factory: the source analyzer, signature determination, block parser, interface
 * signature calculator, coded identification calculator and the expectation generators for driver,
 * module, organisation block and cover block code. Several generators receive this factory itself,
 * so they obtain further parts through its getters. Four parts (the node info factory, the
 * interface signature calculator, the ident wrapper factory and the library identifier accessor)
 * are built on first request and then reused; the rest are new on every call. The source analyzer
 * and the coded identification calculator both take diverse module bit addresses from the plain
 * tree of the program's first runtime group.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.LibAccess;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ProtectionSignature;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Storage;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.SourceElementCreation;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Visualization;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.BlockInterface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using Siemens.Welrator.Safety.Interface.FOM.SafetyDiversity;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;
using IFSignatureFactory = global::Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories.IFSignatureFactory;
using FunctionalSignatureBlFactory = global::Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories.FunctionalSignatureBlFactory;
using IPlainFunctionalSignatureBlFactory = global::Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories.IPlainFunctionalSignatureBlFactory;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation
{
    /// <summary>
    /// Getters not defined here, such as GetFSignatureFactory, GetDataMemberConverter and
    /// GetFunctionalElementFactory, are inherited from the base factory and combined here into
    /// plain-tree parts.
    /// </summary>
    internal class PlainFunctionalSignatureBlFactory : FunctionalSignatureBlFactory, IPlainFunctionalSignatureBlFactory
    {
        /// <summary>
        /// Safety system version handed to the driver block signature repository in
        /// GetCodedIdentificationCalculator; it is set once in the constructor.
        /// </summary>
        private readonly string m_CompatibleSystemVersion;
        /// <summary>
        /// Lazily built parts: each stays null until its getter first runs and from then on holds
        /// the one instance that getter returns.
        /// </summary>
        private IIdentWrapperFactory m_IdentWrapperFactory;
        private IFNodeInfoFactory m_FNodeInfoFactory;
        private IBlockInterfaceSignatureCalculator m_BlockInterfaceSignatureCalculator;

        /// <summary>
        /// All arguments except the version go straight to the base constructor; only the version
        /// is stored in this class.
        /// </summary>
        public PlainFunctionalSignatureBlFactory(IFCpu cpu, IFSignatureFactory signatureFactory, IFailsafeKnowHowFactory failsafeKnowHowFactory,
                                                 IFailsafeDevSetting failsafeDevSetting, Automation.CommonServices.ICommandProcessor commandProcessor,
                                                 ITreeBuilder treeBuilder,
                                                 IFProgramFETreeSerializer fProgramFeTreeSerializer, IBlockInterfaceFactory blockInterfaceFactory,
                                                 IInterfaceCommonFactory interfaceCommonFactory,
                                                 ISupplementCachingFailsafeObjectFactory supplementCachingFailsafeObjectFactory, IFunctionalSignatureElementViewProvider functionalSignatureElementViewProvider, string mCompatibleSystemVersion) : base(cpu,
                signatureFactory,
                failsafeKnowHowFactory,
                failsafeDevSetting,
                commandProcessor,
                treeBuilder,
                fProgramFeTreeSerializer, blockInterfaceFactory, interfaceCommonFactory, supplementCachingFailsafeObjectFactory, functionalSignatureElementViewProvider)
        {
            m_CompatibleSystemVersion = mCompatibleSystemVersion;
        }

        /// <summary>
        /// The ProcessIgnoreFCallBlocks developer setting is read each time a determination is
        /// created, so a change to the setting affects only determinations made afterwards.
        /// </summary>
        public IFSignatureDetermination GetFSignatureDetermination(IFCpu cpu, ISourceAnalyzer sourceAnalyzer, bool persistSignatures) { return new PlainFSignatureDetermination(this, cpu, sourceAnalyzer, persistSignatures, FailsafeDevSetting.IsDeveloperSettingActive(DevelopmentSettings.ProcessIgnoreFCallBlocks)); }

        public ISourceAnalyzer GetSourceAnalyzer(ITreeBuilder treeBuilder, IFETreeCreator treeCreator, IFCpu fCpu)
        {
            // The analyzer gets a fresh instruction list builder, a propagation calculator backed
            // by a new cache over the library know-how, the plain system concept and an I/O wiring
            // tree creator. Enumerable.First throws InvalidOperationException when the program has
            // no runtime group, so at least one is required.
            return new PlainSourceAnalyzer(treeBuilder, treeCreator, GetInstructionsListBuilder(), fCpu, new PlainPropagationCalculator(
                    new PropagationInformationCache(FailsafeKnowHowFactory.LibraryKnowHowPlus, fCpu)),
                new PlainFunctionalSignatureSystemConcept(), GetIoWiringsTreeCreator(treeBuilder.GetPlainTree(fCpu.FailsafeProgram.Runtimegroups.First()).CoverCache.DiverseModuleBitAddresses),
                FailsafeKnowHowFactory.LibraryKnowHowPlus);
        }

        private IFNodeInfoFactory GetFNodeInfoFactory()
        {
            // One instance serves both the instruction list builder and the block parser builder;
            // its ident data access builder in turn uses the cached ident wrapper factory.
            return m_FNodeInfoFactory ?? (m_FNodeInfoFactory = new FNodeInfoFactory(GetIdentDataAccessBuilder(), GetDataTypeMapper()));
        }

        public override IBlockInterfaceSignatureCalculator GetBlockInterfaceSignatureCalculator()
        {
            // Created on the first call and returned unchanged afterwards, so all callers share
            // one calculator.
            return m_BlockInterfaceSignatureCalculator ??
                   (m_BlockInterfaceSignatureCalculator = new PlainBlockInterfaceSignatureCalculator(GetBlockInterfaceSignatureCalculatorFactory(), GetDataMemberConverter(), GetFSignatureFactory(), GetDataMemberResolver(),
                       InterfaceMemberDescriptionBuild));
        }

        /// <summary>
        /// A new parser builder, and with it a new parser, is made on each call; only the node info
        /// factory inside is shared.
        /// </summary>
        public override IBlockParser GetBlockParser() { return GetBlockParserBuilder().GetPlainBlockParser(); }

        public override ILibIdentifierAccessor GetLibIdentifierAccessor()
        {
            // m_LibIdentifierAccessor is declared in the base factory; this override fills it with
            // the plain accessor on the first call and reuses it after that.
            return m_LibIdentifierAccessor ??
                   (m_LibIdentifierAccessor = new PlainLibIdentifierAccessor(FCpu, FailsafeKnowHowFactory, GetFSignatureFactory()));
        }

        /// <summary>
        /// Not cached: each call returns a new writer given the developer settings.
        /// </summary>
        public override IFSignatureWriter GetFSignatureWriter() { return new PlainFSignatureWriter(FailsafeDevSetting); }

        public override IIdentWrapperFactory GetIdentWrapperFactory() { return m_IdentWrapperFactory ?? (m_IdentWrapperFactory = new PlainIdentWrapperFactory(GetLibElementGuidExtractor())); }

        protected override ICodedIdentificationCalculator GetCodedIdentificationCalculator()
        {
            // Each call builds a new repository, whose reader is chosen by a developer setting and
            // which is tied to m_CompatibleSystemVersion, plus new start values. The bit addresses
            // come from the same first runtime group's plain tree as in GetSourceAnalyzer.
            return new CodedIdentificationViaPlainCalculator(new DriverBlocksBSignatureRepository(CreateRepositoryReader(), FailsafeKnowHowFactory.LibraryKnowHowPlus, FCpu, m_CompatibleSystemVersion),
                GetFSignatureFactory(), new CodedIdentificationStartValues(), GetTreeBuilder().GetPlainTree(FCpu.FailsafeProgram.Runtimegroups.First()).CoverCache.DiverseModuleBitAddresses
            );
        }

        /// <summary>
        /// The creator receives this factory and a new cover transform determiner, along with the
        /// bit addresses supplied by the caller.
        /// </summary>
        private ISystemCodeStructureTreeCreator GetIoWiringsTreeCreator(IDiverseModuleBitAddresses determineDiverseModuleBitAddresses) { return new PlainSystemCodeStructureTreeCreator(this, new ElementCreation.CoverTransformNeededDeterminer(), determineDiverseModuleBitAddresses); }

        /// <summary>
        /// Like the module, organisation block and cover block generators below, this generator
        /// receives this factory, so it can request further parts from it.
        /// </summary>
        public ISystemCodeStructureExpectationGenerator GetDriverStructureExpectationGenerator(ICoverTransformNeededDeterminer coverTransformNeededDeterminer) { return new SystemCodeStructureExpectationGenerator(this, coverTransformNeededDeterminer); }

        public IModuleStructureExpectationGenerator GetBiDirectionModuleStructureExpectationGenerator(IDriverTemplateAccess driverTemplateAccess, IFobCodeExpectationGenerator fobCodeExpectationGenerator, ICoverTransformNeededDeterminer coverTransformNeededDeterminer)
        {
            return new BiDirectionModuleStructureExpectationGenerator(this, driverTemplateAccess, fobCodeExpectationGenerator, coverTransformNeededDeterminer);
        }

        public IModuleStructureExpectationGenerator GetSingleDirectionModuleStructureExpectationGenerator(IDriverTemplateAccess driverTemplateAccess, IFobCodeExpectationGenerator fobCodeExpectationGenerator, ICoverTransformNeededDeterminer coverTransformNeededDeterminer)
        {
            return new SingleDirectionModuleStructureExpectationGenerator(this, driverTemplateAccess, fobCodeExpectationGenerator, coverTransformNeededDeterminer);
        }

        public IFobCodeExpectationGenerator GetFobCodeExpectationGenerator(IDriverTemplateAccess driverTemplateAccess, IFOrganisationBlock fob) { return new FobCodeExpectationGenerator(this, driverTemplateAccess, fob); }

        public ICodeExpectationGenerator GetCoverBlockCodeExpectationGenerator(IDriverTemplateAccess driverTemplateAccess, BlockType blockType, TargetBlocks targetBlocks, IDiverseFModule module) { return new CoverBlockCodeExpectationGenerator(this, driverTemplateAccess, blockType, targetBlocks, module); }

        public IChannelBlockResolver GetChannelBlockResolver() { return new ChannelBlockResolver(); }

        public IExpectationsToFunctionalElementsTransformer GetExpectationsToFunctionalElementsTransformer()
        {
            // Each call assembles a transformer from new helper objects and a fresh
            // IdentifierContext, so no identifier context carries over from one transformer to
            // another.
            return new ExpectationsToFunctionalElementsTransformer(GetFunctionalElementFactory(), GetIdentifierAccessor(), GetParameterExpressionParser(), GetParameterResolver(), FailsafeDevSetting, new IdentifierContext(), GetContainerFunctionalElementCreator());
        }

        private IdentifierAccessor GetIdentifierAccessor() { return new IdentifierAccessor(); }

        private IParameterExpressionParser GetParameterExpressionParser() { return new ParameterExpressionParser(); }

        private IParameterResolver GetParameterResolver() { return new ParameterResolver(); }

        private IContainerFunctionalElementCreator GetContainerFunctionalElementCreator() { return new ContainerFunctionalElementCreator(); }

        public IBlockTemplateData GetBlockTemplateData(IDriverTemplateAccess driverTemplateAccess, BlockType blockType, TargetBlocks targetBlock, string safetySystemVersion) { return new BlockTemplateData(this, driverTemplateAccess, blockType, targetBlock, safetySystemVersion); }

        public IPlainOperandContext GetOperandContext(IEnumerable<IFNode> operands, IFNodeInfo parentNodeInfo) { return new PlainOperandContext(operands, parentNodeInfo); }

        private IPlainInstructionsListBuilder GetInstructionsListBuilder() { return new PlainInstructionsListBuilder(GetFNodeInfoFactory()); }

        private DriverBlocksBSignatureRepositoryReader CreateRepositoryReader()
        {
            // With the ProcessTfsAccess developer setting on, the reader built on the command
            // processor is used; otherwise the default reader is used.
            return FailsafeDevSetting.IsDeveloperSettingActive(DevelopmentSettings.ProcessTfsAccess)
                       ? new TfsDriverBlocksBSignatureRepositoryReader(CommandProcessor)
                       : new DriverBlocksBSignatureRepositoryReader();
        }

        private IPlainIdentDataAccessBuilder GetIdentDataAccessBuilder()
        {
            // Uses the cached ident wrapper factory rather than making a new one.
            return new PlainIdentDataAccessBuilder(GetIdentDataAccessFactory(), GetIdentWrapperFactory());
        }

        private IPlainBlockParserBuilder GetBlockParserBuilder() { return new PlainBlockParserBuilder(GetFunctionalElementFactory(), GetSatelliteElementsHandler(), this, GetFNodeInfoFactory()); }

        /// <summary>
        /// Only the tree builder is disposed, and only when its runtime type implements
        /// IDisposable; the null-conditional call skips it otherwise, including when TreeBuilder is
        /// null.
        /// </summary>
        protected override void OnDispose() { (TreeBuilder as IDisposable)?.Dispose(); }
    }
}
