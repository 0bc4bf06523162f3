/*
 * Creates coded blocks for safety-role library FBs and FCs by fetching the prepared coded block
 * from the installed failsafe library instead of generating one. The overrides are hooks of
 * CodedBlockCreatorBase: HandlesPlain selects the plain blocks, CreateCoded supplies the coded
 * block, and NeedsCodeCleanUp decides on cleanup. CreateInterfaceDependentCodeds reports the coded
 * blocks behind the multi-instance members of the coded interface.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.Types.DOLExternal;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary.Exceptions;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using FBlockExtensions = global::Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.Blocks.BlockCreators
{
    internal class CodedPlainLibraryCodeBlockCreator : CodedBlockCreatorBase
    {
        public CodedPlainLibraryCodeBlockCreator(IInterfaceCreator interfaceCreator, IOptimizationConfigurator optimizationConfigurator, IFailsafeLibraryService failsafeLibrary,
            IFailsafeObjectFactory failsafeObjectFactory, IBlockNumbersUpdater blockNumbersUpdater)
            : base(interfaceCreator, optimizationConfigurator, failsafeObjectFactory, blockNumbersUpdater)
        {
            m_FailsafeLibrary = failsafeLibrary;
        }

        /// <summary>
        /// True only when all of these hold: the block is an FB or FC, its role is CPU_Safety, its
        /// origin is Library and its group is not Blockincluded. For example, a library FC in the
        /// Blockincluded group returns false.
        /// </summary>
        protected override bool HandlesPlain()
        {
            if (PlainBlock.FBlock.BlockType == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.FB ||
                PlainBlock.FBlock.BlockType == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.FC)
            {
                if (PlainBlock.Role == BlockMainRole.CPU_Safety &&
                    PlainBlock.Origin == BlockOrigin.Library)
                {
                    return (PlainBlock.Group != BlockGroup.Blockincluded);
                }
            }
            return false;
        }

        protected override IFCodedBlock CreateCoded()
        {
            try
            {
                // The cast gives null when the plain block is not an IFPlainLibraryBlock.
                return m_FailsafeLibrary.CompilerBlocks.GetCodedLibraryBlock(PlainBlock as FBlockExtensions.IFPlainLibraryBlock);
            }
            catch (FailsafeLibraryElementNotFoundException)
            {
                // A block missing from the installed failsafe library becomes a user-facing error
                // with a feedback message, and the lookup exception does not propagate.
                throw new FailsafeUserException("Compiler", FeedbackMessage.ErrorLibraryBlockMissingInFailsafeLibraryInstallation);
            }
        }
        
        protected override bool NeedsCodeCleanUp
        {
            get
            {
                var coded = PlainBlock.CodedBlock;
                // If the compile state is unknown, cleanup is needed only when some member
                // matching the MultiInstance|Static context has no multi-instance block. Every
                // other compile state always needs cleanup.
                if (coded.FBlock.CompileState == Lang.BlockHandling.DOLExternal.ChangeState.unknown)
                    return coded.FBlock.BlockInterface.Children.Where(t => t.AreYouA(DataMemberContext.MultiInstance|DataMemberContext.Static)).Any(t => !t.HasMultiInstanceBlock);
                return true;
            }
        }

        private readonly IFailsafeLibraryService m_FailsafeLibrary;

        protected override IEnumerable<IFCodedBlock> CreateInterfaceDependentCodeds()
        {
            // Each matching member's multi-instance block is cast to IFBlock, which throws if it
            // is not one, and its coded extension is returned. The query is lazy and runs only
            // when it is enumerated.
            return PlainBlock.CodedBlock.FBlock.BlockInterface.Children
                .Where(t => t.AreYouA(DataMemberContext.MultiInstance | DataMemberContext.Static))
                .Select(t => ((IFBlock)t.MultiInstanceBlock).GetFBlockExtension<IFCodedBlock>()); // a multi-instance's block is an F-block (as CodedInterface takes it)
        }
    }
}
