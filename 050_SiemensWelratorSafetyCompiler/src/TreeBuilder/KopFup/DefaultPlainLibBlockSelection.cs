/*
 * Accepts every instruction and looks up its plain library block, turning a missing library
 * element into a user-facing compiler error.
 */
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary.Exceptions;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Compiler.TreeBuilder.KopFup
{
    internal class DefaultPlainLibBlockSelection : BlockSelectionStrategyBase
    {
        public DefaultPlainLibBlockSelection(IFailsafeLibraryService failsafeLibraryService) : base(failsafeLibraryService)
        {
        }

        /// <summary>
        /// Returns true for any instruction. Where several strategies are tried in turn, a more
        /// specific one has to be asked before this one to get a chance.
        /// </summary>
        public override bool CanSelect(IInstruction instructionReference)
        {
            return true;
        }

        public override IFBlock Select(TypeClass sourceType, TypeClass destinationType, IInstruction instructionReference, IFCpu fCpu)
        {
            try
            {
                // The lookup key combines the instruction, both type classes and the CPU. The same
                // instruction with other source or destination types is therefore a separate
                // lookup.
                return m_FailsafeLibrary.CompilerBlocks
                               .GetPlainBlock(new PlainBlockInformation(instructionReference, sourceType, destinationType, fCpu)).FBlock;
            }
            catch (FailsafeLibraryElementNotFoundException)
            {
                // Replaces the library's not-found exception with a FailsafeUserException carrying
                // FeedbackMessage.Error71 under "Compiler". Other exceptions pass through
                // unchanged.
                throw new FailsafeUserException("Compiler", FeedbackMessage.Error71);
            }
        }
    }
}
