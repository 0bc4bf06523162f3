/*
 * Declares a factory that hands out the parts of functional-signature determination. These are
 * signature determination and source analysis for an F-CPU, tree creators and expectation
 * generators for I/O wirings, drivers, modules and F-links, block info accessors, template data,
 * resolvers, transformers and operand and extension contexts. The ISourceAnalyzer returned by
 * GetSourceAnalyzer is the type GetFSignatureDetermination takes, so the analyzer built for an
 * IFCpu can be passed on for that same CPU. Many methods take the same IDriverTemplateAccess,
 * ICodeTemplateExtendable and cover-transform determiner types, so one set of these objects can be
 * passed to each of them.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.SafetyDiversity;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;
using Siemens.Welrator.Safety.Interface.SignatureService;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Extension;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories
{
    /// <summary>
    /// Inherits IDisposable, so whoever holds a factory instance is responsible for disposing it
    /// when done with it.
    /// </summary>
    internal interface IPlainFunctionalSignatureBlFactory : IFunctionalSignatureBlFactory, IDisposable
    {
        /// <summary>
        /// Callers that omit fSignatureVersion get FunctionalSignatureVersion.Version2.
        /// </summary>
        IFSignatureDetermination GetFSignatureDetermination(IFCpu cpu, ISourceAnalyzer sourceAnalyzer, bool persistSignatures, FunctionalSignatureVersion fSignatureVersion = FunctionalSignatureVersion.Version2);
        ISourceAnalyzer GetSourceAnalyzer(IFETreeCreator treeCreator, IFCpu fCpu);
        IFNodeInfoFactory GetFNodeInfoFactory();
        IntegratedOverallSignatureCalculator GetIntegratedOverallSignatureCalculator();
        ISystemCodeStructureTreeCreator GetIoWiringsTreeCreator(IDiverseModuleBitAddresses determineDiverseModuleBitAddresses);
        ISystemCodeStructureExpectationGenerator GetDriverStructureExpectationGenerator(IIoCoverTransformNeededDeterminer coverTransformNeededDeterminer, IFLinkCoverTransformNeededDeterminer comCoverTransformNeededDeterminer, IPlainTree plainTree);
        /// <summary>
        /// Has the same parameters and return type as
        /// GetSingleDirectionModuleStructureExpectationGenerator, so only the choice of method
        /// decides which generator kind a caller gets.
        /// </summary>
        IModuleStructureExpectationGenerator GetBiDirectionModuleStructureExpectationGenerator(IDriverTemplateAccess driverTemplateAccess, ICodeTemplateExtendable fobCodeTemplateExtentable, IIoCoverTransformNeededDeterminer coverTransformNeededDeterminer, string safetySystemversion);
        IModuleStructureExpectationGenerator GetSingleDirectionModuleStructureExpectationGenerator(IDriverTemplateAccess driverTemplateAccess, ICodeTemplateExtendable fobCodeTemplateExtentable, IIoCoverTransformNeededDeterminer coverTransformNeededDeterminer, string safetySystemversion);
        IBlockInfoAccessor GetFobBlockInfoAccessor(IDriverTemplateAccess driverTemplateAccess, IFOrganisationBlock fob, IPlainTree plainTree);
        /// <summary>
        /// Module-based counterpart of GetFLinkCoverBlockInfoAccessor, which takes an
        /// IFCommunication where this one takes an IDiverseFModule.
        /// </summary>
        IIoCoverBlockInfoAccessor GetCoverBlockInfoAccessor(IDriverTemplateAccess driverTemplateAccess, BlockType blockType, TargetBlocks targetBlock, IDiverseFModule module);
        IChannelBlockResolver GetChannelBlockResolver();
        IExpectationsToFunctionalElementsTransformer GetExpectationsToFunctionalElementsTransformer();
        ElementCreation.BlockTemplateDatas.IBlockTemplateData GetBlockTemplateData(IDriverTemplateAccess driverTemplateAccess, BlockType blockType, TargetBlocks targetBlock, string safetySystemVersion);
        /// <summary>
        /// Builds a context from a sequence of operand nodes together with the info of their parent
        /// node.
        /// </summary>
        IPlainOperandContext GetOperandContext(IEnumerable<IFNode> operands, IFNodeInfo parentNodeInfo);
        IFLinkStructureExpectationGenerator GetFLinkStructureExpectationGenerator(IDriverTemplateAccess driverTemplateAccess, ICodeTemplateExtendable fobCodeTemplateExtentable, IFLinkCoverTransformNeededDeterminer communicationCoverTransformNeededDeterminer);
        IFLinkCoverBlockInfoAccessor GetFLinkCoverBlockInfoAccessor(IDriverTemplateAccess driverTemplateAccess, BlockType blockType, TargetBlocks cover, IFCommunication communication);
        IPlainFunctionalSignatureExtensionContext GetFunctionalSignatureExtensionContext(IPlainTree plainTree);
    }
}
