/*
 * Base for handlers that move an F-CPU's program settings between the model and one flat
 * SaeSettings XML element. Export writes a fixed list of named values from FProgramSettings,
 * followed by extras from the derived class: the block numbering mode, lower and upper bounds of
 * the function block, function and data block number ranges, the safety system version, and two
 * flags. Import reads the same names back, parses each one, and runs one settings command per
 * value through the command processor. It then hands the element to OnImportSaeSetting for the
 * extras. The element names used on both sides must match for a round trip.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Utilities.Commands;

namespace Siemens.Welrator.Safety.FPlugin.ExportImport.Handler
{
    internal abstract class SaeSettingsHandlerBase : ExportImportHandlerBase
    {
        public const string SaeSettingsFileName = "SaeSettings.xml";
        public const string SaeSettingsElement = "SaeSettings";

        /// <summary>
        /// Pairs returned here are appended after the base pairs. Names are not checked against the
        /// base names, so a reused name gives a duplicate child element.
        /// </summary>
        protected abstract IEnumerable<Tuple<string, object>> GetAdditionalExportArguments(IFCpu fCpu);
        /// <summary>
        /// Called after all base settings commands have run, with the same root element.
        /// </summary>
        protected abstract void OnImportSaeSetting(IFCpu fCpu, ICoreObject cpu, ICommandProcessor commandProcessor, XElement root);

        #region IExportImportHandler

        #region Overrides of ExportImportHandlerBase

        public override string FileName
        {
            get { return SaeSettingsFileName; }
        }

        /// <summary>
        /// Each value is parsed just before its command runs. If a value fails to parse, for
        /// example "yes" for a Boolean, the exception comes after the earlier commands have already
        /// executed, so the import is left partly applied.
        /// </summary>
        public override void Import(IFCpu fCpu, ICoreObject cpu, ICommandProcessor commandProcessor, XElement root)
        {
            // The value is true when export found Automatic block number assignment. Boolean.Parse
            // accepts the "true"/"false" text written by export, ignoring case.
            SettingsCommandExecution.ExecuteChangeNumberBehaviorCommand(commandProcessor, cpu,
                                                                        Boolean.Parse(GetElementValue(root, "ChangeNumberBehavior", true)));
            // Int32.Parse throws FormatException for non-numeric text and OverflowException for
            // values outside the Int32 range.
            SettingsCommandExecution.ExecuteChangeFromFunctionblockValueCommand(commandProcessor, cpu,
                                                                                Int32.Parse(GetElementValue(root, "FbLowerBound", true)));
            SettingsCommandExecution.ExecuteChangeToFunctionblockValueCommand(commandProcessor, cpu,
                                                                              Int32.Parse(GetElementValue(root, "FbUpperBound", true)));
            SettingsCommandExecution.ExecuteChangeFromFunctionsValueCommand(commandProcessor, cpu,
                                                                            Int32.Parse(GetElementValue(root, "FcLowerBound", true)));
            SettingsCommandExecution.ExecuteChangeToFunctionsValueCommand(commandProcessor, cpu,
                                                                          Int32.Parse(GetElementValue(root, "FcUpperBound", true)));
            SettingsCommandExecution.ExecuteChangeFromDatablockValueCommand(commandProcessor, cpu,
                                                                            Int32.Parse(GetElementValue(root, "DbLowerBound", true)));
            SettingsCommandExecution.ExecuteChangeToDatablockValueCommand(commandProcessor, cpu,
                                                                          Int32.Parse(GetElementValue(root, "DbUpperBound", true)));

            // The version is passed on as text without parsing.
            SettingsCommandExecution.ExecuteChangeSafetySystemVersionCommand(commandProcessor, cpu,
                                                                             GetElementValue(root, "SafetySystemVersion", true));
            SettingsCommandExecution.ExecuteChangeSafetyModeCanBeDisabledCommand(commandProcessor, cpu,
                                                                                 Boolean.Parse(GetElementValue(root, "SafetyModeCanBeDisabled", true)));
            SettingsCommandExecution.ExecuteActivateFChangelogCommand(commandProcessor, cpu,
                                                                      Boolean.Parse(GetElementValue(root, "ActivateFChangelog", true)));

            // The derived hook runs last, so it sees the settings applied by the base commands.
            OnImportSaeSetting(fCpu, cpu, commandProcessor, root);
        }

        #endregion

        /// <summary>
        /// The result is a single SaeSettings element with one child per name/value pair, in
        /// GetExportArguments order.
        /// </summary>
        public override XElement Export(IFCpu fCpu)
        {
            var saeSettingsElement = new XElement(SaeSettingsElement);
            foreach (var arg in GetExportArguments(fCpu))
            {
                saeSettingsElement.Add(new XElement(arg.Item1, arg.Item2));
            }
            return saeSettingsElement;
        }
        #endregion
        #region Private Methods

        private IEnumerable<Tuple<string, object>> GetExportArguments(IFCpu fCpu)
        {
            // Stored as a bool, so any assignment mode other than Automatic exports false and
            // cannot be told apart on import.
            yield return new Tuple<string, object>("ChangeNumberBehavior",
                                                   fCpu.FProgramSettings.BlockNumberAssignmentMode == BlockNumberAssignment.Automatic);
            yield return
                new Tuple<string, object>("FbLowerBound", fCpu.FProgramSettings.BlockRanges.FunctionBlocks.LowerBound);
            yield return
                new Tuple<string, object>("FbUpperBound", fCpu.FProgramSettings.BlockRanges.FunctionBlocks.UpperBound);
            yield return
                new Tuple<string, object>("FcLowerBound", fCpu.FProgramSettings.BlockRanges.Functions.LowerBound);
            yield return
                new Tuple<string, object>("FcUpperBound", fCpu.FProgramSettings.BlockRanges.Functions.UpperBound);
            yield return
                new Tuple<string, object>("DbLowerBound", fCpu.FProgramSettings.BlockRanges.DataBlocks.LowerBound);
            yield return
                new Tuple<string, object>("DbUpperBound", fCpu.FProgramSettings.BlockRanges.DataBlocks.UpperBound);
            yield return
                    new Tuple<string, object>("SafetySystemVersion", fCpu.FProgramSettings.SafetySystemVersion);
            yield return
                    new Tuple<string, object>("SafetyModeCanBeDisabled", fCpu.FProgramSettings.SafetyModeCanBeDisabled);
            yield return new Tuple<string, object>("ActivateFChangelog", fCpu.FProgramSettings.IsFChangeLogActive);
            foreach (var argument in GetAdditionalExportArguments(fCpu))
            {
                yield return argument;
            }
        }

        #endregion
    }
}
