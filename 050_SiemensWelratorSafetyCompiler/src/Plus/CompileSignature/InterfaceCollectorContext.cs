/*
 * Holds the per-block state that interface collection reads while walking one instruction block's
 * compile interface. The constructor captures the block, its interface guideline, the safety
 * system version from the block's CPU settings and the system components info from the value
 * builder; the three version properties read that info on each access. Setting InterfaceMember
 * recomputes the current and original sections from the guideline.
 * BlockDataMembersOfCollectionContext filters the interface's direct children by a section set
 * that is built lazily on first use and depends on ExpectationKind; derived classes may override
 * Initialize, NeedsBI and GetInstanceSignature.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CompileSignature;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CompileSignature
{
    internal class InterfaceCollectorContext : IInterfaceCollectorContext
    {
        private readonly IFailsafeSystemComponentsInfo m_SystemComponentsInfo;
        private ICompileInterfaceMember m_InterfaceMember;

        public InterfaceCollectorContext(IInstructionBlock instructionBlock,
            CodeBlockExpectationKind expectationKind,
            ICompileSignatureValueBuilder compileSignatureValueBuilder)
        {
            if (instructionBlock == null)
                throw new ArgumentNullException(nameof(instructionBlock));
            ExpectationKind = expectationKind;
            InstructionBlock = instructionBlock;
            InterfaceGuideline = instructionBlock.InterfaceGuideline;
            // The cast throws InvalidCastException when the block's CPU is not an IFCpu, so a
            // context can only be built for blocks on such a CPU.
            var cpu = (IFCpu)instructionBlock.Block.Cpu;
            SafetySystemVersion = cpu.FProgramSettings.SafetySystemVersion;
            m_SystemComponentsInfo = compileSignatureValueBuilder.GetSystemComponentsInfo(instructionBlock);

            m_InterfaceMember = null;
            CurrentSection = Section.Undefined;
            OriginalSection = Section.Undefined;
        }

        public CodeBlockExpectationKind ExpectationKind { get; }

        public IInstructionBlock InstructionBlock { get; }

        public ICompileInterfaceMember InterfaceMember
        {
            get => m_InterfaceMember;
            // Both sections are refreshed on every assignment, so they describe the member last
            // set; before the first assignment they stay Section.Undefined.
            set
            {
                m_InterfaceMember = value;
                CurrentSection = InterfaceGuideline.GetSectionOf(m_InterfaceMember);
                OriginalSection = InterfaceGuideline.GetOriginalSectionOf(InterfaceMember);
            }
        }

        public Section CurrentSection { get; private set; }

        public Section OriginalSection { get; private set; }

        public ICodedInterfaceGuideline InterfaceGuideline { get; }

        public string CodedBlockParameterHandlingVersion => m_SystemComponentsInfo.CodedBlockParameterHandling.Version;

        public string JumpLabelCorrectionVersion => m_SystemComponentsInfo.JumpLabelCorrection.Version;

        public string PropagationHandlingVersion => m_SystemComponentsInfo.PropagationHandling.Version;

        public string SafetySystemVersion { get; }

        public virtual bool NeedsBI  => false;

        public virtual string GetInstanceSignature => null;

        /// <summary>
        /// Only the immediate Children are tested, each by its current section; for example with
        /// ExpectationKind Input a Temp member is left out, while with Output it is included.
        /// </summary>
        public virtual IEnumerable<ICompileInterfaceMember> BlockDataMembersOfCollectionContext =>
            InstructionBlock.CompileInterface.Children.Where(t =>
                SectionsForExpectationKind.Contains(InterfaceGuideline.GetSectionOf(t)));

        /// <summary>
        /// Builds the set on first read and reuses it afterwards, so an override of Initialize runs
        /// at most once per context, on the first query.
        /// </summary>
        protected HashSet<Section> SectionsForExpectationKind
        {
            get
            {
                if (m_SectionsForExpectationKind == null)
                    Initialize();
                return m_SectionsForExpectationKind;
            }
        }

        /// <summary>
        /// Input, Output and InOut are always collected; Input expectations add Static and every
        /// other kind adds Temp, so a Static member is only collected for Input.
        /// </summary>
        protected virtual void Initialize()
        {
            m_SectionsForExpectationKind = new HashSet<Section>
                                               {
                                                   Section.Input,
                                                   Section.Output,
                                                   Section.InOut
                                               };
            if (ExpectationKind == CodeBlockExpectationKind.Input)
                m_SectionsForExpectationKind.Add(Section.Static);
            else
                m_SectionsForExpectationKind.Add(Section.Temp);
        }

        protected HashSet<Section> m_SectionsForExpectationKind;
    }
}
