/*
 * Yields the plain-block extension of the support block for disabling safety mode, loading that
 * block on demand, as part of the plain library source block frame. It yields nothing when safety
 * mode cannot be disabled or when no block with a plain-block extension is available.
 */
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks
{
    internal class AckOPTask : IPlainLibrarySourceBlockFrameTask
    {
        private readonly IDisableSafetyModeSupportPartTask m_DisableSafetyModeSupportPartTask;

        public AckOPTask(IDisableSafetyModeSupportPartTask disableSafetyModeSupportPartTask)
        {
            m_DisableSafetyModeSupportPartTask = disableSafetyModeSupportPartTask;
        }

        /// <summary>
        /// This is an iterator, so nothing runs until the result is enumerated. It yields at most
        /// one block.
        /// </summary>
        public IEnumerable<IFPlainBlock> Do()
        {
            // The block is loaded only when none is already available and disabling is allowed.
            if (!m_DisableSafetyModeSupportPartTask.TryGetSupportBlock(out var fBlock) && m_DisableSafetyModeSupportPartTask.SafetyModeCanBeDisabled)
            {
                fBlock = m_DisableSafetyModeSupportPartTask.LoadSupportBlock();
            }

            // SafetyModeCanBeDisabled is checked again because a block found by TryGetSupportBlock
            // skips the first condition. The type test ensures that
            // GetFBlockExtension<IFPlainBlock> below matches.
            if (fBlock != null && m_DisableSafetyModeSupportPartTask.SafetyModeCanBeDisabled &&
                fBlock.FBlockExtension is IFPlainBlock)
            {
                yield return fBlock.GetFBlockExtension<IFPlainBlock>();
            }
        }
    }
}
