/*
 * Declares the business logic factories used to build the F-program functional signature. The
 * signatures show how the products chain together. A source analyzer built from a tree builder,
 * tree creator and F-CPU is accepted by GetFSignatureDetermination. A FOB code expectation
 * generator built from driver template access and an F organisation block feeds both module
 * structure expectation generators. The cover-transform determiner type is shared with the driver
 * structure expectation generator. Because the interface extends IDisposable, whoever holds an
 * instance must dispose it.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.SafetyDiversity;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories
{
    /// <summary>
    /// Exposes business logic factories in order to calculate the F-ProgramFunctionalSignature
    /// </summary>
    internal interface IPlainFunctionalSignatureBlFactory : IFunctionalSignatureBlFactory, IDisposable
    {
        /// <summary>
        /// The sourceAnalyzer parameter takes the same type that GetSourceAnalyzer returns. When
        /// both come from this factory, GetSourceAnalyzer is called first.
        /// </summary>
        IFSignatureDetermination GetFSignatureDetermination(IFCpu cpu, ISourceAnalyzer sourceAnalyzer, bool persistSignatures);
        ISourceAnalyzer        GetSourceAnalyzer(ITreeBuilder treeBuilder, IFETreeCreator treeCreator, IFCpu fCpu);
        
        ISystemCodeStructureExpectationGenerator GetDriverStructureExpectationGenerator(
            ICoverTransformNeededDeterminer      coverTransformNeededDeterminer);
        
        /// <summary>
        /// The bi-directional and single-direction variants take identical parameters and return
        /// the same interface, so the caller chooses between them.
        /// </summary>
        IModuleStructureExpectationGenerator GetBiDirectionModuleStructureExpectationGenerator(
            IDriverTemplateAccess               driverTemplateAccess,
            IFobCodeExpectationGenerator         fobCodeExpectationGenerator,
            ICoverTransformNeededDeterminer      coverTransformNeededDeterminer);
        
        IModuleStructureExpectationGenerator GetSingleDirectionModuleStructureExpectationGenerator(
            IDriverTemplateAccess               driverTemplateAccess,
            IFobCodeExpectationGenerator         fobCodeExpectationGenerator,
            ICoverTransformNeededDeterminer      coverTransformNeededDeterminer);
        IFobCodeExpectationGenerator GetFobCodeExpectationGenerator(IDriverTemplateAccess driverTemplateAccess, IFOrganisationBlock fob);

        /// <summary>
        /// Unlike the module generators, this one is parameterised by block type, target block and
        /// a diverse F-module rather than by other generators.
        /// </summary>
        ICodeExpectationGenerator GetCoverBlockCodeExpectationGenerator(
            IDriverTemplateAccess           driverTemplateAccess,
            BlockType                       blockType, 
            TargetBlocks                    targetBlock,
            IDiverseFModule                 module);
        
        IChannelBlockResolver GetChannelBlockResolver();
        
        IExpectationsToFunctionalElementsTransformer GetExpectationsToFunctionalElementsTransformer();

        /// <summary>
        /// safetySystemVersion is a plain string, and this interface places no constraint on its
        /// format.
        /// </summary>
        IBlockTemplateData GetBlockTemplateData(IDriverTemplateAccess driverTemplateAccess, BlockType localBlockType,
            TargetBlocks localTargetBlock, string safetySystemVersion);
        
        /// <summary>
        /// Builds an operand context from a sequence of operand nodes together with the node info
        /// of their parent.
        /// </summary>
        IPlainOperandContext GetOperandContext(IEnumerable<IFNode> operands, IFNodeInfo parentNodeInfo);
    }
}
