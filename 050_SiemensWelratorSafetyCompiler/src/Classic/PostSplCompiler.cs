/*
 * Compiles each offline block that the make service lists for a CPU by calling Compile on the
 * block it encapsulates. Feedback goes to a subcontext that is not added to the message list.
 * Blocks are skipped unless they are unprotected, or are know-how protected FCs. Each block's
 * UsedInFProgram value is saved before its compile and written back afterwards.
 */
using System.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Common;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.TIAIntegration.Interfaces;
using ProtectionMode = global::Siemens.Automation.ObjectFrame.ProtectionMode;

namespace Siemens.Welrator.Safety.Compiler.Classic
{
    internal class PostSplCompiler : IPostSplCompiler
    {
        public IFeedbackContext Feedback { get; }
        private IMakeServiceWrapper MakeService { get; }

        public PostSplCompiler(IMakeServiceWrapper makeService, IFeedbackContext feedback)
        {
            // A subcontext with message-list output turned off, so block compile feedback stays
            // out of the parent's message list.
            Feedback = feedback.CreateSubcontext();
            Feedback.SetShallAddToMessageList(false);
            MakeService = makeService;
        }

        public void Compile(IFCpu cpu, IDomainServiceProcessState progressbar)
        {
            // Items whose FObject is not an IOfflineBlockBase are dropped; the rest are compiled
            // in the order the make service gives.
            foreach (var fomBlock in MakeService.GetItemsToCompile(cpu).ItemsToCompile.Where(t=>t.FObject is IOfflineBlockBase).Select(t=>t.FObject as IOfflineBlockBase))
                CompileBlock(fomBlock, progressbar);
        }

        private void CompileBlock(IOfflineBlockBase block, IDomainServiceProcessState progressbar)
        {
            if (!IsSplCompileAllowed(block))
                return;
            // Written back after SplCompile, so the flag ends with its earlier value whatever the
            // compile does to it; an exception from SplCompile skips the restore.
            var oldUsedValue = block.UsedInFProgram; 
            if (progressbar != null)
                progressbar.ActionInfo = block.BlockName;            
            SplCompile(block);
            block.UsedInFProgram = oldUsedValue;
        }

        private static bool IsSplCompileAllowed(IOfflineBlockBase block)
        {
            // For example, a know-how protected FB returns false, while a know-how protected FC
            // returns true.
            return block.ProtectionMode == ProtectionMode.None || (block.ProtectionMode == ProtectionMode.KnowHowProtected && block.BlockType == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.FC);
        }

        private void SplCompile(IOfflineBlockBase fomBlock)
        {
            var block = fomBlock.ExtractEncapsulatedBlock<IBlock>();
            // The registration is disposed when the using block ends, even if Compile throws.
            using (block.IdentManager.Register(Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.IdentManagerRegisterMode.None))
            {
                block.FeedbackContext = Feedback;
                block.Compile();
            }
        }
    }
}
