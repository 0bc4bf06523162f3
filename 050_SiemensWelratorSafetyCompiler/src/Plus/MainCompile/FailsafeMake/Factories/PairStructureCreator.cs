using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Factories
{
    using System.Collections.Generic;
    using System.Linq;
    using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities;
    using Siemens.Welrator.Safety.Interface.Trees.Coded;

    /// <summary>
    /// Build a safe memory layout to organize the plain a coded safety programs block.
    /// </summary>
    internal class PairStructureCreator : CallInstructionStructureCreatorBase
    {
        /// <summary>
        /// Holds the plain and coded blocks whose interfaces are paired into one call layout.
        /// </summary>
        private readonly IFPlainBlock m_PlainBlock;
        private readonly IFCodedBlock m_CodedBlock;
        private readonly IPlainCodedVariableConventions m_PlainCodedVariableConventions;

        public PairStructureCreator(IInstructionBlock instructionBlock, IFPlainBlock plainBlock, IFCodedBlock codedBlock, IPlainCodedVariableConventions plainCodedVariableConventions, ILibraryKnowHowPlus libraryKnowHowPlus)
        : base(instructionBlock, libraryKnowHowPlus)
        {
            this.m_PlainBlock = plainBlock;
            this.m_CodedBlock = codedBlock;
            this.m_PlainCodedVariableConventions = plainCodedVariableConventions;
        }

        protected override void AddToCall(CallInstructionStructure callInstructionStructure)
        {
            // The order InVar, InOut, return values, OutVar fixes the numbering. Return values
            // take the lowest OutVar indices, ahead of real outputs.
            this.CreateSection(
                this.m_PlainBlock.FBlock.CompileInterface.GetSection(Section.InVar).Children,
                this.m_CodedBlock.FBlock.CompileInterface.GetSection(Section.InVar).Children,
                callInstructionStructure,
                InterfaceSection.InVar);
            this.CreateSection(
                this.m_PlainBlock.FBlock.CompileInterface.GetSection(Section.InOut).Children,
                this.m_CodedBlock.FBlock.CompileInterface.GetSection(Section.InOut).Children,
                callInstructionStructure,
                InterfaceSection.InOut);

            // do not consider blocks that do not have return values
            if (this.m_PlainBlock.FBlock.BlockInterface.HasReturns)
            {
                // Plain return values have no section of their own in the coded block. They are
                // paired with coded OutVar members instead.
                this.CreatePlainSectionInCoded(
                    this.m_PlainBlock.FBlock.CompileInterface.GetSection(Section.Return).Children,
                    this.m_CodedBlock.FBlock.CompileInterface.GetSection(Section.Output).Children,
                    callInstructionStructure,
                    InterfaceSection.OutVar);
            }

            this.CreateSection(
                this.m_PlainBlock.FBlock.CompileInterface.GetSection(Section.Output).Children,
                this.m_CodedBlock.FBlock.CompileInterface.GetSection(Section.Output).Children,
                callInstructionStructure,
                InterfaceSection.OutVar);
        }

        /// <summary>
        /// Create virtual parameters based on the specified section. In addition, all not processed members will be created non-safe.
        /// </summary>
        /// <param name="plainSourceSection">The plain source section.</param>
        /// <param name="codedSourceSection">The coded source section.</param>
        /// <param name="callInstructionStructure">The call instruction structure.</param>
        /// <param name="sectionType">Type of the section.</param>
        private void CreateSection(IEnumerable<ICompileInterfaceMember> plainSourceSection, IEnumerable<ICompileInterfaceMember> codedSourceSection, CallInstructionStructure callInstructionStructure, InterfaceSection sectionType)
        {
            // The coded members are materialised once, because the pairing step and the leftover
            // loop both enumerate them.
            codedSourceSection = codedSourceSection as ICompileInterfaceMember[] ?? codedSourceSection.ToArray();
            this.CreatePlainSectionInCoded(plainSourceSection, codedSourceSection, callInstructionStructure, sectionType);

            // The section coded can contain more items than the plain one, e.g. when the specific section does not exist for the plain block.
            foreach (var dataMember in codedSourceSection.Where(t => !this.HandleDataMembers.Contains(t)))
            {
                this.CreateVirtualParameter(callInstructionStructure, sectionType, null, dataMember);
            }
        }

        /// <summary>
        /// Create virtual input parameters and outputs the corresponding coded ones.
        /// </summary>
        /// <param name="plainSourceSection">The plain source section.</param>
        /// <param name="codedDataMembers">The coded data members.</param>
        /// <param name="callInstructionStructure">The call instruction structure.</param>
        /// <param name="sectionType">Type of the section.</param>
        private void CreatePlainSectionInCoded(IEnumerable<ICompileInterfaceMember> plainSourceSection, IEnumerable<ICompileInterfaceMember> codedDataMembers, CallInstructionStructure callInstructionStructure, InterfaceSection sectionType)
        {
            codedDataMembers = codedDataMembers as ICompileInterfaceMember[] ?? codedDataMembers.ToArray();
            foreach (var dataMember in plainSourceSection)
            {
                ICompileInterfaceMember codedDataMember;
                // Only the coded member becomes a virtual parameter, with the plain member
                // attached to it. A plain member without a coded partner is skipped and consumes
                // no index.
                if (this.m_PlainCodedVariableConventions.TryGetCodedDataMember(codedDataMembers, dataMember, out codedDataMember))
                {
                    this.CreateVirtualParameter(callInstructionStructure, sectionType, dataMember, codedDataMember);
                }
            }
        }
    }
}
