/*
 * Unlocks the user know-how protected fail-safe blocks of an F-CPU for the lifetime of the object
 * and locks them again on disposal. The constructor gathers each plain fail-safe extension block
 * whose F-block name marks it as special user know-how protected, paired with a password taken
 * from the plain block's name, then toggles the locked ones open. Dispose toggles them closed, but
 * only if the consistency check reports the F-CPU consistent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.ConsistencyCheckService;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Utilities.BusinessLogic;
using Siemens.Welrator.Safety.Utilities.Commands;

namespace Siemens.Welrator.Safety.Utilities.Common
{
    public sealed class UserKhpSwitcher : IDisposable
    {
        private readonly ICommandProcessor m_CommandProcessor;
        private readonly IConsistencyCheckService m_ConsistencyCheckService;
        private readonly IFCpu m_FCpu;
        private readonly List<Tuple<IFBlock, string>> m_Blocks;

        public UserKhpSwitcher(ICommandProcessor commandProcessor, IConsistencyCheckService consistencyCheckService, IFCpu fCpu)
        {
            if (commandProcessor == null)
            {
                throw new ArgumentNullException("commandProcessor");
            }

            if (consistencyCheckService == null)
            {
                throw new ArgumentNullException("consistencyCheckService");
            }

            if (fCpu == null)
            {
                throw new ArgumentNullException("fCpu");
            }

            m_CommandProcessor = commandProcessor;
            m_ConsistencyCheckService = consistencyCheckService;
            m_FCpu = fCpu;
            // ToList fixes the block set once, before toggling changes lock states; blocks added
            // later are never handled.
            m_Blocks = GetUserKhpBlocks(fCpu).ToList();

            ToggleUserKhp(unlocked: true);
        }

        public void Dispose()
        {
            // An inconsistent F-CPU leaves the blocks unlocked.
            if (m_ConsistencyCheckService.GetIsConsistent(m_FCpu))
            {
                ToggleUserKhp(unlocked: false);
            }

            GC.SuppressFinalize(this);
        }

        private IEnumerable<Tuple<IFBlock, string>> GetUserKhpBlocks(IFCpu fCpu)
        {
            foreach (var fPlainBlock in fCpu.FailsafeProgram.GetAllFExtensionBlocks().OfType<IFPlainBlock>().Where(t => UserKhpUtilities.IsSpecialKhpProtectedUserBlock(t.FBlock.Name)))
            {
                // The filter reads the F-block's name, while the password comes from the plain
                // block's own name.
                yield return new Tuple<IFBlock, string>(fPlainBlock.FBlock, UserKhpUtilities.ExtractUserPassword(fPlainBlock.Name));
            }
        }

        private void ToggleUserKhp(bool unlocked)
        {
            // One toggle command serves both directions: unlocking picks blocks currently locked,
            // locking picks those currently unlocked, so blocks already in the wanted state are
            // skipped.
            foreach (var tuple in m_Blocks.Where(t => t.Item1.GetFBlockExtension<IFPlainBlock>().IsPlainCodeBlockUserKnowHowProtectedAndLocked == unlocked))
            {
                ProtectionCommandExecution.ExecuteToggleUserKhpProtectCommand(m_CommandProcessor, tuple.Item2, tuple.Item1.ExtractEncapsulatedBlock<IBlock>());
            }
        }
    }
}
