using System;
using System.Text.RegularExpressions;

using Siemens.Welrator.Safety.Compiler.Interfaces.CodeGeneration;
using Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Trees.Coded;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.FPlugin.CodedGeneration
{
    /// <summary>
    ///     Logic support for writing blocks generated from safety coded brivobex. In development
    ///     mode the coded brivobex is returned as it is or without empty lines.
    /// </summary>
    internal class BlockWriterProcessorDevLogicSupport : AbstractDlc, IBlockWriterProcessorLogicSupport
    {
        /// <summary>
        ///     Gets dev setting.
        /// </summary>
        private IFailsafeDevSetting DevSetting => Resolve<IFailsafeDevSetting>();

        private BlockWriterProcessorDevLogicSupport()
        {
        }

        /// <summary>
        ///     Gets the macro machine data treatment function.
        /// </summary>
        public Func<IMacroMachineData, string> MacroMachineDataTreatmentFunction
        {
            get
            {
                Func<IMacroMachineData, string
                > currentMacroDataTreatmentFunction =
                    new BlockWriterProcessorLogicSupport().MacroMachineDataTreatmentFunction;

                // Both checks run in order, so compact mode overrides plain development mode when
                // both are set. With neither set, the non-development treatment is kept.
                if (DevSetting.IsDeveloperSettingActive(DevelopmentSettings.DevelopmentMode))
                {
                    // The raw BRIVOBEX text is returned unchanged, with no further treatment.
                    currentMacroDataTreatmentFunction = macroData => macroData.Brivobex.ToString();
                }

                if (DevSetting.IsDeveloperSettingActive(DevelopmentSettings.DevelopmentModeWithCompactCode))
                {
                    currentMacroDataTreatmentFunction = macroData => RemoveEmptyNewLines(macroData.Brivobex.ToString());
                }

                return currentMacroDataTreatmentFunction;
            }
        }

        /// <summary>
        ///     Called after plug-in attach.
        /// </summary>
        protected override void OnPostAttach()
        {
            base.OnPostAttach();
            Register<IFailsafeDevSetting>(Dlcs.DevSettingDispatch);
        }

        /// <summary>
        ///     Removes the empty new lines from coded brivobex.
        /// </summary>
        /// <param name="sourceCode">The source code.</param>
        /// <returns>Coded brivobex with no empty new lines.</returns>
        private string RemoveEmptyNewLines(string sourceCode)
        {
            // In multiline mode this removes lines holding only whitespace, together with the line
            // breaks after them. Since \s also matches line breaks, a run of such lines goes in
            // one match.
            return Regex.Replace(sourceCode, @"^\s+$[\r\n]*", "", RegexOptions.Multiline);
        }
    }
}
