/*
 * Provides command handlers that change block languages, prompt the user for text, show the .NET
 * type hierarchy, and export failsafe block data, block interfaces, BRIVOBEX sources and a macro
 * list. Each public handler takes an ICommand, reads its CommandObjects, and returns a
 * CommandResult whose ReturnCode is Ok or Error. The nine ChangeLanguage2 handlers all pass their
 * target language to ChangeBlockLanguage. ShowTypeHierarchy gets its input through AskUser and
 * builds its text with WalkInheritanceHierarchy, while ExportMacroList builds CSV rows through the
 * Fill helpers. The XML and CSV exports first ask for a target file and write nothing if that
 * dialog is cancelled.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Eventing.Reader;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization.Formatters;
using System.Security;
using System.Security.AccessControl;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using System.Xml.Linq;
using System.Xml.XPath;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.WPF;
using Siemens.Automation.Win32;
using Siemens.Welrator.Lang.BlockHandling;
using Siemens.Welrator.Lang.BlockInterface;
using Siemens.Welrator.Lang.CrossReference.Interfaces;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.TagSystem;
using Siemens.Welrator.Lang.TagSystem.Internal.Runtime;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Common;
using Siemens.Welrator.Safety.Common.ImportExport;
using Siemens.Welrator.Safety.Common.TestFramework;
using Siemens.Welrator.Safety.Compiler;
using Siemens.Welrator.Safety.Compiler.Plus;
using Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration;
using Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Macros;
using Siemens.Welrator.Safety.Compiler.Common;
using Siemens.Welrator.Safety.Compiler.Plus.CrossReference;
using Siemens.Welrator.Safety.Compiler.Plus.FailSafeBlockManipulation;
using Siemens.Welrator.Safety.Compiler.Plus.Formatting;
using Siemens.Welrator.Safety.Compiler.Plus.MemoryManagement;
using Siemens.Welrator.Safety.FPlugin.Diagnostics;
using Siemens.Welrator.Safety.FPlugin.Forms;
using Siemens.Welrator.Safety.FPlugin.Integration.Invocation.ColdRestart;
using Siemens.Welrator.Safety.FPlugin.Integration.Invocation.Command;
using Siemens.Welrator.Safety.FPlugin.Integration.Invocation.Command.Json;
using Siemens.Welrator.Safety.FPlugin.Ranging;
using Siemens.Welrator.Safety.FPlugin.Tia;
using Siemens.Welrator.Safety.FPlugin.Types.DataTypes;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Openness;
using Siemens.Welrator.Safety.Interface.CodeGeneration;
using Siemens.Welrator.Safety.Interface.CrossInformation;
using Siemens.Welrator.Safety.Interface.FailSafeBlockManipulation;
using Siemens.Welrator.Safety.Interface.FOM.Compiler;
using Siemens.Welrator.Safety.Interface.InternalQuality.Annotations;
using Siemens.Welrator.Safety.Interface.OpennessRun;
using Siemens.Welrator.Safety.Interface.IxsaLor;
using Siemens.Welrator.Safety.FPlugin.Tia.Utility;
using Siemens.Welrator.Safety.Model.Blocks;
using Siemens.Welrator.Safety.Runtime;
using Siemens.Welrator.Safety.Runtime.Aspects.AddressChecker;
using Siemens.Welrator.Safety.Utilities.Common;
using Siemens.Welrator.Safety.Utilities.IxsaLor;
using FailsafeObjectFactory = Siemens.Welrator.Safety.Interface.FailsafeObjectFactory;
using IFLADObjectFactory = Siemens.Welrator.PlcLanguages.BlockLogic.IFLADObjectFactory;
using IGateType = Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.IGateType;
using GateType = Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.GateType;
using ProgrammingLanguage = Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage;
using IViewInstance = Siemens.Automation.UserProjectManagement.BL.IViewInstance;
using Type = System.Type;
using DocumentFlags = Siemens.Welrator.PlcLanguages.BlockLogic.DocumentFlags;
using DirectiveInformationMergerEx = Siemens.Welrator.Safety.Compiler.Plus.DirectiveInformationMergerEx;
using static Siemens.Welrator.Safety.FPlugin.Integration.ChangeBridge.ChangeBridgeContainer;
using Siemens.Welrator.Safety.Interface.Logging;
using static Siemens.Welrator.PlcLanguages.Utilities.CommandProcessorExtensions;
using ITransformationCommand = Siemens.Welrator.Safety.Interface.OpennessRun.ITransformationCommand;
using Form = global::Siemens.Automation.UI.Controls.Form;
using Label = global::Siemens.Automation.UI.Controls.Label;
using TextBox = global::Siemens.Automation.UI.Controls.TextBox;
using Button = global::Siemens.Automation.UI.Controls.Button;

#endregion

namespace Siemens.Welrator.Safety.FPlugin.Integration.Invocation
{
    internal partial class MethodInvocation : AbstractDlc, IFailsafeFaultInsertionTest
    {
        /// <summary>
        /// Each ChangeLanguage2 handler converts every selected block to one fixed language. The
        /// handlers for plain languages (DB, FBD, LAD, STL) pass subtypeSafety false, and the F_
        /// variants pass true.
        /// </summary>
        [UsedImplicitly]
        public CommandResult ChangeLanguage2DB(ICommand command)
        {
            return ChangeBlockLanguage(command, ProgrammingLanguage.DB, subtypeSafety: false);
        }

        [UsedImplicitly]
        public CommandResult ChangeLanguage2FBD(ICommand command)
        {
            return ChangeBlockLanguage(command, ProgrammingLanguage.FBD, subtypeSafety: false);
        }

        [UsedImplicitly]
        public CommandResult ChangeLanguage2FCALL(ICommand command)
        {
            // F_Call is the one target here with no plain counterpart among these handlers, but it
            // is still passed with subtypeSafety true like the other F_ languages.
            return ChangeBlockLanguage(command, ProgrammingLanguage.F_Call, subtypeSafety: true);
        }

        [UsedImplicitly]
        public CommandResult ChangeLanguage2FDB(ICommand command)
        {
            return ChangeBlockLanguage(command, ProgrammingLanguage.F_DB, subtypeSafety: true);
        }

        [UsedImplicitly]
        public CommandResult ChangeLanguage2FFBD(ICommand command)
        {
            return ChangeBlockLanguage(
                command,
                ProgrammingLanguage.F_FBD,
                subtypeSafety: true);
        }

        [UsedImplicitly]
        public CommandResult ChangeLanguage2FLAD(ICommand command)
        {
            return ChangeBlockLanguage(command, ProgrammingLanguage.F_LAD, subtypeSafety: true);
        }

        [UsedImplicitly]
        public CommandResult ChangeLanguage2FSTL(ICommand command)
        {
            return ChangeBlockLanguage(command, ProgrammingLanguage.F_STL, subtypeSafety: true);
        }

        [UsedImplicitly]
        public CommandResult ChangeLanguage2LAD(ICommand command)
        {
            return ChangeBlockLanguage(command, ProgrammingLanguage.LAD, subtypeSafety: false);
        }

        [UsedImplicitly]
        public CommandResult ChangeLanguage2STL(ICommand command)
        {
            return ChangeBlockLanguage(command, ProgrammingLanguage.STL, subtypeSafety: false);
        }

        /// <summary>
        /// Applies one language change to every IOfflineBlockBase among the command objects and
        /// reports Error if any single conversion returned false. An empty selection leaves success
        /// true and yields Ok.
        /// </summary>
        private CommandResult ChangeBlockLanguage(
            ICommand command,
            ProgrammingLanguage programmingLanguage,
            bool subtypeSafety)
        {
            // A new converter is created for each command, so no converter state carries over
            // between invocations.
            IChangeBlockLanguage changeBlockLanguage = new ChangeBlockLanguage();
            bool success = true;
            // Because success &= evaluates its right side every time, a failed block does not stop
            // the remaining blocks from being converted.
            foreach (IOfflineBlockBase block in GetCommandObjects<IOfflineBlockBase>(command))
            {
                // The model's languages carry the numbers of the block handling's, so the cast keeps the language.
                success &= changeBlockLanguage.ChangeLanguage(block.ExtractEncapsulatedCoreObject(),
                    (Siemens.Welrator.Lang.Model.Blocks.ProgrammingLanguage)programmingLanguage, subtypeSafety);
            }

            return !success
                ? new CommandResult {ReturnCode = CommandReturnCodes.Error}
                : new CommandResult {ReturnCode = CommandReturnCodes.Ok};
        }

        /// <summary>
        /// Shows a small modal dialog with a label, a text box and an Ok button, and returns true
        /// only when the user confirms. The ref value supplies the initial text and receives the
        /// edited text on confirmation; the validator enables or disables Ok as the text changes.
        /// </summary>
        protected bool AskUser(
            string text,
            string caption,
            ref string value,
            Func<string, bool> validator = null,
            IEnumerable<string> suggestions = null)
        {
            // A null validator is replaced by one that accepts every string, so the Ok button is
            // never disabled in that case.
            validator = validator ?? (s => true);

            var prompt = new Form()
            {
                Width = 400,
                Height = 150,
                FormBorderStyle = FormBorderStyle.FixedDialog,
                Text = caption,
                StartPosition = FormStartPosition.CenterScreen
            };

            Label textLabel = new Label() {Left = 50, Top = 20, Text = text, AutoSize = true};
            // The width works out to 400 - 50 - 25 = 325, so the box spans from 50 to 375 and its
            // right edge lines up with the Ok button at Left 325 plus Width 50.
            TextBox textBox = new TextBox() {Left = 50, Top = 50, Width = prompt.Width - 50 - 25};
            Button confirmation = new Button()
            {
                Text = "&Ok",
                Left = 325,
                Width = 50,
                Top = 75,
                DialogResult = DialogResult.OK
            };

            // The handler is attached before Text is assigned, so a non-empty initial value
            // already goes through the validator and sets the button's starting state.
            textBox.TextChanged +=
                delegate (object sender, EventArgs eventArgs) { confirmation.Enabled = validator(textBox.Text); };
            textBox.Text = value;
            // Auto-completion is only configured when suggestions are given; the box then proposes
            // matching entries while typing.
            if (suggestions != null)
            {
                textBox.AutoCompleteMode = AutoCompleteMode.Suggest;
                textBox.AutoCompleteSource = AutoCompleteSource.CustomSource;
                AutoCompleteStringCollection autocomplete = new AutoCompleteStringCollection();
                foreach (string s in suggestions)
                {
                    autocomplete.Add(s);
                }

                textBox.AutoCompleteCustomSource = autocomplete;
            }

            prompt.Controls.Add(textBox);
            prompt.Controls.Add(confirmation);
            prompt.Controls.Add(textLabel);
            // Making the Ok button the AcceptButton lets the Enter key act on it.
            prompt.AcceptButton = confirmation;
            bool result = prompt.ShowDialog() == DialogResult.OK;
            // On cancel or when the window is closed, the caller's value is left as it was passed
            // in.
            value = result ? textBox.Text : value;
            return result;
        }


        /// <summary>
        /// Lets the user pick a type by full name and shows every loaded type that derives from it,
        /// as an indented tree in a scrollable dialog.
        /// </summary>
        [UsedImplicitly]
        public CommandResult ShowTypeHierarchy(ICommand command)
        {
            if (command == null)
                throw new ArgumentNullException(nameof(command));

            // Collects the types of all assemblies in the current AppDomain; this set is used for
            // validation, suggestions and the tree walk.
            var allTypes = new HashSet<Type>(AppDomain.CurrentDomain.GetAssemblies()
                .SelectMany(x => x.GetTypes()));

            // System.Exception is offered as the starting text.
            string baseTypeName = typeof(Exception).FullName;
            // The validator accepts a name only if exactly one loaded type has that full name,
            // compared ordinally. A full name that occurs in two assemblies is therefore rejected,
            // which guarantees the Single call below finds one match.
            bool result = AskUser("Enter type to show hierarchy", "Type hierarchy", ref baseTypeName,
                s => allTypes.Count(x => x.FullName.Equals(s, StringComparison.Ordinal)) == 1,
                allTypes.Select(x => x.FullName));

            if (result)
            {
                var baseType = allTypes.Single(x => baseTypeName.Equals(x.FullName, StringComparison.Ordinal));
                // The walk starts with an empty indent and isLast true, so the root line is drawn
                // with the closing branch " └•".
                ShowScrollableDialog(WalkInheritanceHierarchy(new StringBuilder(), "", baseType, allTypes), true);
            }

            // Ok is returned whether or not the user confirmed the dialog.
            return new CommandResult(CommandReturnCodes.Ok);
        }

        /// <summary>
        /// Appends baseType and then, depth-first, every type whose BaseType is exactly baseType,
        /// with siblings sorted by full name. Example for root Exception with subclasses A and B: "
        /// └•System.Exception", then "    ├•A", then "    └•B". Any children of A are prefixed with
        /// "    │ " so the line continues down to B.
        /// </summary>
        private StringBuilder WalkInheritanceHierarchy(
            StringBuilder sb,
            string oldindent,
            Type baseType,
            HashSet<Type> allTypes,
            bool isLast = true)
        {
            string indent = oldindent;

            // The full type set is scanned once per visited node. Only direct class inheritance is
            // followed; interfaces are not considered.
            var directDerives = allTypes.Where(type => type.BaseType == baseType).OrderBy(x => x.FullName).ToList();

            sb.Append(indent);
            sb.Append(!isLast ? " ├•" : " └•");
            sb.AppendLine(baseType.FullName);

            // A non-last sibling passes " │ " down to its children so the vertical line keeps
            // running to the next sibling, while the last sibling passes blanks.
            indent += isLast ? "   " : " │ ";

            for (int i = 0; i < directDerives.Count; i++)
            {
                var type = directDerives[i];
                WalkInheritanceHierarchy(sb, indent, type, allTypes, i == directDerives.Count - 1);
            }

            return sb;
        }

        private const string DataTypeAttribute = "DataType";
        private const string ValueAttribute = "Value";
        private const string DataMemberContextAttribute = "DataMemberContext";
        private const string SectionAttribute = "Section";
        private const string IsStructuredAttribute = "IsStructured";
        private const string FullQualifiedNameAttribute = "FullQualifiedName";
        private const string XmlExportBlock = "IECPL.BlockLogic.XmlExportBlock";

        /// <summary>
        /// Writes one XML file containing a PLCS root and one PLC element per selected CPU, each
        /// named after its CPU. The overload that takes the CPU and its element fills in that CPU's
        /// block data. Error is returned if the objects are not valid CPUs or the dialog is
        /// cancelled.
        /// </summary>
        [UsedImplicitly]
        public CommandResult ExportFailsafeBlockData(ICommand command)
        {
            IEnumerable<IFCpu> commandObjects;
            if (AreCommandObjectsValid(command.CommandObjects, base.FailsafeObjectFactory, out commandObjects, false))
            {
                var dialog = new PlatformSaveFileDialog {Filter = "xml files (*.xml)|*.xml"};
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    var doc = new XDocument();
                    var plcs = new XElement(PLCSElement);
                    // Sorting by name keeps the file's order independent of the order in which the
                    // CPUs were selected.
                    foreach (IFCpu cpu in commandObjects.OrderBy(t => t.Name))
                    {
                        var plc = new XElement(PLCElement);
                        plc.Add(new XAttribute(NameAttribute, cpu.Name));
                        plcs.Add(plc);

                        ExportFailsafeBlockData(cpu, plc);
                    }

                    doc.Add(plcs);
                    // Save writes to the file chosen in the dialog and replaces any existing file
                    // of that name.
                    doc.Save(dialog.FileName);
                    return new CommandResult {ReturnCode = CommandReturnCodes.Ok};
                }
            }

            return new CommandResult {ReturnCode = CommandReturnCodes.Error};
        }

        #region ExportBlockInterface

        private const string Member = nameof(Member);

        /// <summary>
        /// Export the block interface of a block to an xml-file.
        /// </summary>
        /// <param name="command">The command containing the block to export.</param>
        [UsedImplicitly]
        public CommandResult ExportBlockInterface(ICommand command)
        {
            IOfflineBlockBase block;
            // Continues only when the command objects resolve to a single offline block.
            if (IsCommandObjectValid(command.CommandObjects, out block))
            {
                var dialog = new PlatformSaveFileDialog {Filter = "xml files (*.xml)|*.xml"};
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    var doc = new XDocument();
                    var b = new XElement(BlockElement);
                    b.Add(new XAttribute(NameAttribute, block.Name));

                    // The overload that takes the element and the interface children writes the
                    // members into the Block element; the empty string is its third argument for
                    // the top level.
                    ExportBlockInterface(b, block.BlockInterface.Children, string.Empty);

                    doc.Add(b);
                    doc.Save(dialog.FileName);
                    return new CommandResult {ReturnCode = CommandReturnCodes.Ok};
                }
            }

            return new CommandResult {ReturnCode = CommandReturnCodes.Error};
        }

        /// <summary>
        /// Root element name of the block interface export, which carries the block name in its
        /// Name attribute.
        /// </summary>
        private const string BlockElement = "Block";
        /// <summary>
        /// Also used as a column name of the macro list CSV.
        /// </summary>
        private const string FunctionalSignatureAttribute = "FunctionalSignature";

        #endregion

        public const string UserConstantNameElement = "UserConstantName";
        public const string FailsafeBSignatureTypeElement = "FailsafeBSigantureType";

        public const string FailsafeFixedBSignatureTypeElement = "FailsafeFixedBSigantureType";

        #region Unveiled

        /// <summary>
        /// Compile the cpu with unveiled settings and export the sources of its program blocks.
        /// </summary>
        [UsedImplicitly]
        public CommandResult ExportUnveiled(ICommand command)
        {
            IFCpu cpu;
            if (IsCommandObjectValid(command.CommandObjects, out cpu))
            {
                // The three switches apply only inside this using block and are disposed in
                // reverse order once compilation and export have finished. The third switch is
                // given the current Unveiled value as the value to set.
                using (CreateDevelopmentSettingSwitcher().EnableSettings(
                    DevelopmentSettings.UsePointerForMove, 
                    DevelopmentSettings.TypeFailSafeF__CPU_STR_4))
                using (Resolve<IProgramSettingsSwitchFactory>().CreateProgramSettingsSwitch()
                    .ChangeSettings(
                        ("Welrator/Lang/IecplPlugin/BrivobexCrcInstructionsForFailsafe.enabled", true)))
                using (Resolve<IDevelopmentSettingSwitchFactory>().CreateFunctionSwitch<bool>()
                    .ChangeFunction(() => VersionInfo.Unveiled, value => VersionInfo.Unveiled = value,
                        valueToSet: VersionInfo.Unveiled))
                {
                    // Compilation runs first and the source export follows, both still inside the
                    // changed settings.
                    CompileSoftware(cpu, command.WorkingContext, false);
                    ExecuteSplExportSource(
                        (ICommandProcessor) command.WorkingContext.DlcManager.Load(Dlcs.CommandProcessor),
                        cpu.ProgamBlockFolder.ExtractEncapsulatedCoreObject());
                }
            }

            return new CommandResult {ReturnCode = CommandReturnCodes.Error};
        }

        /// <summary>
        /// For each command object that is a core object whose block has the BRIVOBEX language,
        /// exports its source and then triggers a full software rebuild of it. Other objects are
        /// skipped.
        /// </summary>
        [UsedImplicitly]
        public CommandResult ExportBRIVOBEXBlock(ICommand command)
        {
            var result = new CommandResult {ReturnCode = CommandReturnCodes.Error};
            // A null or empty selection is the only case that returns Error; otherwise Ok is
            // returned even when no object matched.
            if (command.CommandObjects == null || command.CommandObjects.Count == 0)
                return result;

            foreach (object o in command.CommandObjects)
            {
                var cpointCommandObject = o as ICoreObject;
                if (cpointCommandObject == null)
                {
                    continue;
                }

                var q = IecplUtilities.GetBusinessLogicBlock(cpointCommandObject) as IBlock;
                // Objects that are not core objects, have no block, or are not BRIVOBEX blocks are
                // skipped silently.
                if (q == null || q.Language != ProgrammingLanguage.BRIVOBEX) continue;

                var cp = (ICommandProcessor) command.WorkingContext.DlcManager.Load
                    (
                        Dlcs.CommandProcessor
                    );

                // Without a command processor the object can be neither exported nor compiled, so
                // it is skipped.
                if (cp == null) continue;

                ExecuteSplExportSource(cp, cpointCommandObject);

                // The compile command targets only this object, using the software compile group
                // and rebuild-all, and reports to the log view.
                ICommand cmd = cp.CreateCommand("Application.Compile");
                cmd.CommandObjects = new List<object> {cpointCommandObject};
                cmd.Arguments.Add("CompileGroups", SoftwareCompileConstant);
                cmd.Arguments.Add("AdditionalCompileInfo", RebuildAllConstant);
                cmd.Arguments.Add("DisplayStrategy4Compile", DisplayStrategy.InLogView);
                cp.Execute(cmd);
            }

            result.ReturnCode = CommandReturnCodes.Ok;

            return result;
        }

        #endregion

        #region Macro list

        /// <summary>
        /// Export discovered macros for documentation purposes.
        /// </summary>
        /// <param name="command">The command.</param>
        [UsedImplicitly]
        public CommandResult ExportMacroList(ICommand command)
        {
            // Builds a CSV table of all discovered macro descriptions and saves it, with a UTF-8
            // byte order mark, to a user-chosen file.
            if (command == null)
                throw new ArgumentNullException(nameof(command)); 

            var result = new CommandResult {ReturnCode = CommandReturnCodes.Error};
            var dialog = new PlatformSaveFileDialog {Filter = "csv files (*.csv)|*.csv"};
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                // The macro sources are materialised once, so they are enumerated only a single
                // time.
                var sources = Resolve<IFCodeGenerationBlFactory>().CreateMacroSources(new LocalStringFactory())
                    .ToList();
                var file = new CSVFile();
                var header = new List<string>();
                var headerIndices = new Dictionary<string, int>();

                // BuildHeader fills both the column names and the name-to-index map that every
                // InsertLineData call receives.
                BuildHeader(header, headerIndices);

                file.AddLineData(header);
                // Descriptions are ordered by file name. Each compiler usage of a description gets
                // its own row repeating the general columns, so a macro with three usages produces
                // three rows.
                foreach (MacroDescription description in sources.Select(x => x.Description).OrderBy(x => x.Filename))
                {
                    foreach (MacroCompilerUsageDescription compilerUsage in description.CompilerUsages)
                    {
                        string[] line = CreateLine(header);
                        FillGeneralData(line, headerIndices, description);
                        FillUsageData(line, headerIndices, compilerUsage);
                        file.AddLineData(line);
                    }

                    // A macro with no compiler usages still gets one row, carrying only its
                    // general data.
                    if (!description.CompilerUsages.Any())
                    {
                        string[] line = CreateLine(header);
                        FillGeneralData(line, headerIndices, description);
                        file.AddLineData(line);
                    }
                }

                // OpenWrite does not truncate an existing file, so SetLength afterwards cuts off
                // any bytes left over from a longer previous file.
                var fileInfo = new FileInfo(dialog.FileName);
                using (FileStream file2 = fileInfo.OpenWrite())
                {
                    string csv = file.ToString();
                    // The UTF-8 preamble is written first so readers detect the encoding, which
                    // the ✔, ✗ and ↦ characters in the table need.
                    WriteAllData(file2, Encoding.UTF8.GetPreamble());
                    WriteAllData(file2, Encoding.UTF8.GetBytes(csv));
                    file2.SetLength(file2.Position);
                }

                result.ReturnCode = CommandReturnCodes.Ok;
            }

            return result;
        }

        /// <summary>
        /// Writes the whole array in one call, starting at offset zero.
        /// </summary>
        private static void WriteAllData(FileStream stream, byte[] data)
        {
            stream.Write(data, 0, data.Length);
        }

        private void FillUsageData(string[] line, Dictionary<string, int> headerIndices,
            MacroCompilerUsageDescription compilerUsage)
        {
            // Lookup ids are joined with ", ", so ids X and Y become "X, Y".
            InsertLineData(line, "LookupIds", string.Join(", ", compilerUsage.LookupIds), headerIndices);
            // A selector left as NotSpecified yields an empty cell instead of its enum name.
            InsertLineData(line, "Selector",
                compilerUsage.Selector != MacroSelectorIds.NotSpecified ? compilerUsage.Selector.ToString() : string.Empty,
                headerIndices);

            // The check is ✔ when the text of any lookup id equals the name of any GateType value,
            // and ✗ otherwise.
            InsertLineData(line, "IsGateType",
                GetCheck(Enum.GetValues(typeof(GateType)).Cast<GateType>().Select(z => z.ToString())
                    .Any(z => compilerUsage.LookupIds.Select(g => g.ToString()).Any(g => g == z))), headerIndices);

            InsertLineData(line, "EnoIsEnabled", GetCheck(compilerUsage.EnoIsEnabled), headerIndices);
            // Only whether propagations exist is shown, not how many there are.
            InsertLineData(line, "Propagations", GetCheck(compilerUsage.Propagations.Any()), headerIndices);
            InsertLineData(line, "Targets", string.Join(", ", compilerUsage.Targets.Select(z => z.ToString())),
                headerIndices);
            InsertLineData(line, "LanguageLevel", compilerUsage.LanguageLevel.ToString(), headerIndices);
            InsertLineData(line, FunctionalSignatureAttribute, compilerUsage.FunctionalSignature.ToString(), headerIndices);
            InsertLineData(line, "FunctionalSignatureGuid", compilerUsage.FunctionalSignatureGuid.ToString(), headerIndices);
            InsertLineData(line, "TypeSelectors", string.Join(", ", compilerUsage.TypeSelectors.Select(GetPrintableTypeSelector)), headerIndices);
        }

        /// <summary>
        /// Formats a type selector as its source and destination joined by an arrow; a selector
        /// from X to Y becomes "(X ↦ Y)".
        /// </summary>
        private string GetPrintableTypeSelector(MacroTypeSelector arg)
        {
            return "(" + arg.Source + " ↦ " + arg.Destination + ")";
        }

        /// <summary>
        /// Turns a flag into a check mark or a cross for the CSV cells.
        /// </summary>
        private string GetCheck(bool val)
        {
            return val ? "✔" : "✗";
        }

        private void FillGeneralData(string[] line, Dictionary<string, int> headerIndices,
            MacroDescription description)
        {
            // Only the bare name is kept, so "Macros/Abs.xml" is written as "Abs".
            InsertLineData(line, "Filename", Path.GetFileNameWithoutExtension(description.Filename), headerIndices);
            InsertLineData(line, "DisplayName", description.DisplayName, headerIndices);
            InsertLineData(line, "Description", description.Description, headerIndices);
        }

        /// <summary>
        /// Returns one empty string per header column, so any column a row does not fill stays
        /// empty in the output.
        /// </summary>
        private static string[] CreateLine(List<string> header)
        {
            return Enumerable.Range(0, header.Count).Select(x => "").ToArray();
        }

        #endregion

        /// <summary>
        /// Names of the root and per-CPU elements written by ExportFailsafeBlockData.
        /// </summary>
        private const string PLCSElement = "PLCS";
        private const string PLCElement = "PLC";
        private const string BlockCrc = "BlockCrc";
        private const string CompilationTimestampAttribute = "CompilationTimestamp";
        private const string InterfaceTimestampAttribute = "InterfaceTimestamp";
        private const string CodeTimestampAttribute = "CodeTimestamp";
        private const string CompileSignatureAttribute = "CompileSignature";
        private const string VersionGuidAttribute = "VersionGUID";
        private const string VersionElement = "Version";

        /// <summary>
        /// Attribute that holds the CPU name in PLC elements and the block name in the Block
        /// element.
        /// </summary>
        private const string NameAttribute = "Name";

        private ClientSession m_ClientSession;

        private Siemens.Automation.OMSPlus.Managed.Object m_OmsBlock;

        private string m_BlockName;
        private const string TagServiceDLC = "ITagServiceFactory-6A850F56-L47D-M214-AC3F-A936E1BE2BC2";
        private const string DeltaCompileConstant = "DELTA";
        /// <summary>
        /// REBUILD_ALL and SW are the compile argument values that ExportBRIVOBEXBlock sends with
        /// its compile command.
        /// </summary>
        private const string RebuildAllConstant = "REBUILD_ALL";
        private const string SoftwareCompileConstant = "SW";
    }
}
