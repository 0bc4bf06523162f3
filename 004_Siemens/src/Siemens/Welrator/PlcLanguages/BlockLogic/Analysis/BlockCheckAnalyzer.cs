/*
 * Runs compile-time checks on a code block, gated by a settings flag: Run returns true without
 * checking when the flag is off, otherwise it opens a write registration on the block's ident
 * manager, hands the block to a BlockChecker and returns its result.
 */
using System;
using Siemens.Automation.CommonServices.SettingsService;
using Siemens.Welrator.Lang;
using Siemens.Welrator.Lang.BlockLogic.Analysis;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.MC7plus.External;
using Siemens.Welrator.Lang.MC7plus.External.CodeBlocks;
using Siemens.Welrator.PlcLanguages.BlockLogic.Analysis;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Analysis
{
    public sealed class BlockCheckAnalyzer
    {
        private const string c_STLPreCompileAnalysisEnabled = "Simatic/Lang/IecplPlugin/STLPreCompileAnalysis.enabled";

        public bool Run(ICodeBlock block)
        {
            if (block == null)
            {
                throw new ArgumentNullException("block");
            }

            if (!IsSTLCompileTimeErrorCheckEnabled(block))
            {
                // A disabled check counts as a pass, so callers get true.
                return true;
            }

            // The registration lasts only while the checks run and is disposed even if
            // PerformChecks throws.
            using (IDisposable registerChannel = block.IdentManager.Register(IdentManagerRegisterMode.Write))
            {
                BlockChecker visitor = new BlockChecker(block);
                return visitor.PerformChecks();
            }
        }

        private static bool IsSTLCompileTimeErrorCheckEnabled(ICodeBlock block)
        {
            var settingsService = block.PLC.Services.Settings;
            // A missing setting means enabled, so the checks run by default.
            if (!settingsService.SettingExists(c_STLPreCompileAnalysisEnabled))
            {
                return true;
            }

            return settingsService.GetValue<bool>(c_STLPreCompileAnalysisEnabled);
        }
    }
}
