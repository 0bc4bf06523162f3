/*
 * Handles instructions that the failsafe library's system blocks identify, by the instruction's
 * version id, as communication blocks. For those it returns the matching CPU communication block.
 */
using System;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Compiler.TreeBuilder.KopFup
{
    internal class CpuCommunicationBlockSelection : BlockSelectionStrategyBase
    {
        public CpuCommunicationBlockSelection(IFailsafeLibraryService failsafeLibraryService) : base(failsafeLibraryService)
        {
        }

        public override bool CanSelect(IInstruction instructionReference)
        {
            // VersionId is cast to Guid before the lookup, so the communication test is keyed by
            // that Guid alone.
            return m_FailsafeLibrary.SystemBlocks.IsCommunicationBlock((Guid)instructionReference.VersionId);
        }

        public override IFBlock Select(TypeClass sourceType, TypeClass destinationType, IInstruction instructionReference, IFCpu fCpu)
        {
            // Source and destination types are ignored here. The block depends only on the CPU and
            // the instruction, wrapped in a CpuCommunicationBlockInformation.
            return m_FailsafeLibrary.SystemBlocks
                           .GetCpuCommunicationBlock(
                               new CpuCommunicationBlockInformation(fCpu, instructionReference));
        }
    }
}
