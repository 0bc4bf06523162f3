/*
 * Provides command handlers and helpers for failsafe library work, mostly interactive, reached
 * through public methods that take an ICommand and return a CommandResult. The handlers switch
 * library writer settings, check b-signatures and coded identification of blocks, and run an
 * external converter over chosen library XML files. They also rewrite b-signature XML into a flat
 * form and move a CPU's user constants into a block's local constants before regenerating its
 * code. Private helpers build column indices for a tabular export, write block interfaces and
 * failsafe block data as XML, and serve the conversion steps. Apart from the lazily loaded code
 * generator, the code keeps no state between calls; files are marked for edit through a file
 * access object before they are overwritten.
 */
extern alias Tags041;
using System.ComponentModel.Composition;

namespace Siemens.Welrator.Safety.FPlugin.Integration.Invocation
{
    #region Using-Directives

    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Threading;
    using System.Windows.Forms;
    using System.Xml;
    using System.Xml.Linq;
    using Library.Data;
    using Library.Event;
    using Library.Hooks;
    using Library.OMS;
    using Library.Result;
    using Library.Settings;
    using Library.Supplement;
    using Library.Violations.BSignature;
    using Library.Violations.CodedIdentification;
    using Siemens.Automation.Basics.Collections;
    using Siemens.Automation.CommonServices;
    using Siemens.Automation.CommonServices.SettingsService;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.Tfs.Utility;
    using Siemens.Automation.UI.Controls;
    using Siemens.Automation.UI.Win32.FolderSelection;
    using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
    using Tags041::Siemens.Welrator.Lang.Tags.DOLExternal;
    using Tags041::Siemens.Welrator.Lang.Tags.DOLExternal.GlobalConst;
    using Tags041::Siemens.Welrator.Lang.Tags.LegacySupport;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.Lang.Types.LegacySupport;
    using Safety.Compiler.Interfaces.CodeGeneration;
    using Safety.Compiler.Plus.CodedProtection.BSignature;
    using Safety.Interface;
    using Safety.Interface.FOM;
    using Safety.Interface.FOM.Internal;
    using Safety.Interface.FOM.Supplements;
    using Safety.Interface.FPluginOMS;
    using Safety.Interface.InternalQuality.Annotations;
    using Safety.Interface.IsaExtensions;
    using Safety.Interface.Discovery;
    using Safety.Interface.SignatureService;
    using Safety.Utilities.Common;
    using Safety.Utilities.Runtime;
    using MessageBox = Siemens.Automation.UI.Controls.MessageBox;
    using MessageBoxButtons = Siemens.Automation.UI.Controls.MessageBoxButtons;
    using MessageBoxIcon = Siemens.Automation.UI.Controls.MessageBoxIcon;

    #endregion

    internal partial class MethodInvocation : AbstractDlc, IFailsafeFaultInsertionTest
    {
        #region Private

        /// <summary>
        /// The failsafe code generator, loaded from the working context as the other services of this DLC.
        /// </summary>
        private ICodeGenerator CodeGenerator => (ICodeGenerator)WorkingContext.DlcManager.Load(Dlcs.CodeGeneratorService);

        /// <summary>
        /// Fixes the column order of the export table: each AddIndex call takes the next free
        /// column, so Filename lands in column 0 and Description in column 12. Reordering these
        /// calls moves both the readable header and every value written through InsertLineData.
        /// </summary>
        private void BuildHeader(List<string> header, Dictionary<string, int> headerIndices)
        {
            AddIndex(header, headerIndices, "Filename");
            AddIndex(header, headerIndices, "DisplayName", "Display Name");
            AddIndex(header, headerIndices, "LookupIds", "Lookup");
            AddIndex(header, headerIndices, "Selector");
            AddIndex(header, headerIndices, "IsGateType", "Gate");
            AddIndex(header, headerIndices, "EnoIsEnabled", "ENO");
            AddIndex(header, headerIndices, "Propagations", "Propagations");
            AddIndex(header, headerIndices, "Targets");
            AddIndex(header, headerIndices, "LanguageLevel", "LL");
            AddIndex(header, headerIndices, "TypeSelectors", "Types");
            AddIndex(header, headerIndices, "FunctionalSignature", "Signature");
            AddIndex(header, headerIndices, "FunctionalSignatureGuid", "Signature Guid");
            AddIndex(header, headerIndices, "Description");
        }

        /// <summary>
        /// Writes one cell of a row by looking up the key's column in headerIndices. A key that
        /// BuildHeader never registered throws KeyNotFoundException, and the row array must be at
        /// least as long as the header list.
        /// </summary>
        private void InsertLineData(string[] line, string key, string data, Dictionary<string, int> headerIndices)
        {
            line[headerIndices[key]] = data;
        }

        /// <summary>
        /// Maps the key to the column number the header will have next, then appends the readable
        /// name, or the key when none is given. For example, on an empty header, "DisplayName" gets
        /// index 0 and the header shows "Display Name". Dictionary.Add throws on a repeated key, so
        /// each key can be registered only once per header.
        /// </summary>
        private void AddIndex(List<string> header, Dictionary<string, int> headerIndices, string key, string readableHeaderName = null)
        {
            headerIndices.Add(key, header.Count);
            header.Add(readableHeaderName ?? key);
        }

        /// <summary>
        /// Runs the platform's block XML export command on the single core object, through the
        /// given command processor.
        /// </summary>
        private void ExecuteSplExportSource(ICommandProcessor commandProcessor,  ICoreObject coreObject)
        {
            ICommand command = commandProcessor.CreateCommand("IECPL.BlockLogic.XmlExportBlock");
            command.CommandObjects = new List<object> { coreObject };
            commandProcessor.Execute(command);
        }

        /// <summary>
        /// Walks the member tree depth first. Each member becomes a Member element under its
        /// parent's element, so the XML nesting mirrors the structure. The qualified name built for
        /// a member is passed down as the prefix for its children.
        /// </summary>
        private void ExportBlockInterface(XElement parent, IEnumerable<IFDataMember> children, string fullQualifierParent)
        {
            foreach (IFDataMember child in children)
            {
                var fullQualifiedName = GetFullQualifiedName(child, fullQualifierParent);
                var elem = new XElement("Member");
                elem.Add(new XAttribute("Name", child.Name));
                elem.Add(new XAttribute("Section", child.Section));
                elem.Add(new XAttribute("DataType", child.TypeData.DisplayName));
                elem.Add(new XAttribute("Value", child.Value));
                elem.Add(new XAttribute("DataMemberContext", child.DataMemberContext));
                // Set to true when the member has child members, which are exported nested just
                // below.
                elem.Add(new XAttribute("IsStructured", child.Children.Any()));
                elem.Add(new XAttribute("FullQualifiedName", fullQualifiedName));
                parent.Add(elem);
                ExportBlockInterface(elem, child.Children, fullQualifiedName);
            }
        }

        /// <summary>
        /// Builds dotted member paths from the parent prefix. A member in the Block context adds
        /// nothing and returns the prefix unchanged. Otherwise a parent "Input" with child "Speed"
        /// gives "Input.Speed", and an empty or null parent gives just "Speed".
        /// </summary>
        private string GetFullQualifiedName(IFDataMember child, string fullQualifierParent)
        {
            if (child.AreYouA(DataMemberContext.Block))
            {
                return fullQualifierParent;
            }

            return fullQualifierParent + (string.IsNullOrEmpty(fullQualifierParent) ? string.Empty : ".") + child.Name;
        }

        /// <summary>
        /// Adds one Block element per failsafe block of the CPU, sorted by name so the output order
        /// is stable from one run to the next. Each element carries the functional signature, the
        /// CRC and the compile, interface and code timestamps.
        /// </summary>
        private void ExportFailsafeBlockData(IFCpu fCpu, XElement plcRoot)
        {
            foreach (IFBlock block in fCpu.FailsafeProgram.GetAllFBlocks().OrderBy(t => t.Name))
            {
                var xmlBlock = new XElement("Block");
                xmlBlock.Add(new XAttribute("Name", block.Name));
                xmlBlock.Add(new XAttribute("FunctionalSignature",
                    block.GetSupplement<IBlockSignatureSupplement>().FunctionalSignature.Value));
                xmlBlock.Add(new XAttribute("BlockCrc", block.BlockCrc.Crc));
                xmlBlock.Add(new XAttribute("CompilationTimestamp", block.TimeStamps.CompileTime));
                xmlBlock.Add(new XAttribute("InterfaceTimestamp", block.TimeStamps.InterfaceModificationTime));
                xmlBlock.Add(new XAttribute("CodeTimestamp", block.TimeStamps.CodeModificationTime));
                // Only code blocks that report a compile signature get this attribute; all other
                // blocks leave it out.
                if (block is IFCodeBlock codeBlock && codeBlock.HasCompileSignature)
                {
                    xmlBlock.Add(new XAttribute("CompileSignature", codeBlock.CompileSignature));
                }
                plcRoot.Add(xmlBlock);
            }
        }


        #endregion

        #region For Testing

        /// <summary>
        /// Switches the library settings into writer mode through the settings service. A null
        /// command throws before any setting changes.
        /// </summary>
        [UsedImplicitly]
        public CommandResult EnableFailsafeLibraryWriterMode(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            LibrarySettingsSwitch.SwitchLibrarySettingsTo(true, Resolve<ISettingsService>());
            return new CommandResult { ReturnCode = CommandReturnCodes.Success };
        }

        /// <summary>
        /// Mirror of the enable handler: switches the library settings back out of writer mode.
        /// </summary>
        [UsedImplicitly]
        public CommandResult DisableFailsafeLibraryWriterMode(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            LibrarySettingsSwitch.SwitchLibrarySettingsTo(false, Resolve<ISettingsService>());
            return new CommandResult { ReturnCode = CommandReturnCodes.Success };
        }


        /// <summary>
        /// Handles each selected engineering block in turn. A block without a version GUID first
        /// needs one, which is read from a library XML file the user picks. Its b-signatures are
        /// then verified under the working context's library creation mode, and the result is shown
        /// to the user.
        /// </summary>
        [UsedImplicitly]
        public CommandResult VerifiyBSignaturePersistence(ICommand command)
        {
            foreach (IEngineeringBlock engineeringBlock in GetCommandObjects<IEngineeringBlock>(command))
            {
                if (!engineeringBlock.HasVersionGuid)
                {
                    var openFileDialog = new PlatformOpenFileDialog
                    {
                        Title = "Select library file to extract version Guid",
                        Filter = "xml files (*.xml)|*.xml",
                        Multiselect = false,
                    };

                    // Cancelling the file dialog ends the whole command with Ok, so any blocks not
                    // yet processed are skipped.
                    if (openFileDialog.ShowDialog() != DialogResult.OK)
                    {
                        return new CommandResult(CommandReturnCodes.Ok);
                    }

                    // The GUID is stored on the block before verification, because verification
                    // depends on the block's version GUID.
                    engineeringBlock.VersionGuid = ResolveVersionGuidFromLibraryFile(openFileDialog.FileName);
                }

                IBSignatureViolationResolver info = this.LibraryPrepareTasks.VerifyBSignatures(engineeringBlock, this.ServiceContainer.WorkingContext.GetLibraryCreationMode());
                if (info.HasViolations)
                {
                    // Conflicts are resolved only when the user answers Yes; otherwise the
                    // violations stay as they are.
                    if (MessageBox.Show("There are b-signatures which are inconsistent. Do you want to resolve the conflicts?", info.ViolationMessage, "B-signature inconsistency",
                                          MessageBoxButtons.YesNo, MessageBoxIcon.Warning).MessageBoxDialogResult == MessageBoxDialogResult.Yes)
                    {
                        info.ResolveViolations();
                    }
                }
                else
                {
                    MessageBox.Show("No violation detected", "For the block " + engineeringBlock.Name + " no b-signature violation was detected.",
                                    "B-Signature verification", MessageBoxButtons.Ok, MessageBoxIcon.Information);
                }
            }
            return new CommandResult(CommandReturnCodes.Success);
        }

        [UsedImplicitly]
        public CommandResult ValidateCodedIdentificationRestrictions(ICommand command)
        {
            // The result is Success on every path through this handler; an empty or null list of
            // command objects skips validation and returns at once.
            var commandResult = new CommandResult(CommandReturnCodes.Success);
            if (command.CommandObjects != null && command.CommandObjects.Count != 0)
            {
                IEnumerable<ICodedIdentificationViolation> violations;
                var report = new StringBuilder();
                // Validation writes its findings into report and returns the violations through
                // the out parameter. The boolean result only chooses which message box the user
                // sees.
                if (!LibraryPrepareTasks.ValidateCodedIdentificationContext(this.WorkingContext.GetLibraryCreationMode(), report, out violations))
                {
                    MessageBox.Show("Validation detects violations.",
                                    "The validation of the coded identification detects violations!",
                                    "Coded Identification Validation", MessageBoxButtons.Ok, MessageBoxIcon.Stop);
                }
                else
                {
                    MessageBox.Show("Validation detects no violations.",
                                    "The validation of the coded identification detects no violations!",
                                    "Coded Identification Validation", MessageBoxButtons.Ok, MessageBoxIcon.Information);
                }

                // Pairs each version GUID with its violation count. Each pair is formatted as one
                // line of the text built below, for example a GUID with 3 violations becomes
                // "-{guid}->(3 Violations)".
                IEnumerable<KeyValuePair<Guid, int>> resolveOrder = GetViolationResolvingOrder(violations);

                var blockOrderText = new StringBuilder("VersionGuids needs to be updated:" + Environment.NewLine);
                resolveOrder.ToList().ForEach(t => blockOrderText.AppendFormat("-{0}->({1} Violations){2}", t.Key, t.Value, Environment.NewLine));


                if (MessageBox.Show("Violation table", "Would you like to save the violation table?", "Save violation table", MessageBoxButtons.YesNo, MessageBoxIcon.Question).MessageBoxDialogResult == MessageBoxDialogResult.Yes)
                {
                    var saveFileDialog = new PlatformSaveFileDialog {Filter = "txt files (*.txt)|*.txt"};

                    if (saveFileDialog.ShowDialog() == DialogResult.OK)
                    {   
                        // The resolve order is appended to the report only when the user saves it,
                        // so the saved file holds the validation findings followed by the GUID
                        // list.
                        report.AppendLine(blockOrderText.ToString());
                        using (var writer = new StreamWriter(saveFileDialog.FileName))
                        {
                            writer.Write(report.ToString());
                        }
                    }
                }
                // The list of GUIDs to update is shown only when at least one violation was found.
                if (violations.Any())
                {
                    MessageBox.Show("VersionGuids needs to be updated", blockOrderText.ToString(), "Involved VersionGuids", MessageBoxButtons.Ok, MessageBoxIcon.Error);
                }
            }
            return commandResult;
        }


        [UsedImplicitly]
        public CommandResult ConvertPlainLibrarySourceBlock(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            // Starts as Failed, so cancelling the dialog and a converter that exits with a
            // non-zero code both report failure. Only exit code 0 switches the result to Success.
            var commandResult = new CommandResult(CommandReturnCodes.Failed);

            string[] files;
            var dialog = new OpenFileDialog
            {
                Title = "Select a library xml to convert",
                Filter = "Xml (*.xml)|*.xml", RestoreDirectory = false, 
                Multiselect = true
            };

            if (dialog.ShowDialog() == DialogResult.OK)
            {
                files = dialog.FileNames;
            }
            else
            {
                MessageBox.Show("Selecting file failed.");
                return commandResult;
            }

            var converterArgument = new StringBuilder();
            converterArgument.Append("-prepare ");
            // All chosen files go into one quoted, comma-separated argument. For example, a.xml
            // and b.xml give -prepare "a.xml,b.xml", followed by the quoted schema path.
            converterArgument.Append("\"" + String.Join(",", files) + "\"");

            using (ITfsFileAccess fileAccess = TfsFileFactory.CreateTfsFileAccess())
            {
                // Marks each file for edit when its local path is mapped, so the converter can
                // write to it. Files outside a mapping are left as they are.
                foreach (var file in files)
                {
                    if (fileAccess.IsLocalPathMapped(file))
                    {
                        fileAccess.PendEdit(file);
                    }
                }
            }

            // The schema path is resolved four directories above the process's current directory.
            // Running from another working directory gives a different path.
            var xsdPath = Path.GetFullPath(Path.Combine(Environment.CurrentDirectory, @"..\..\..\..\src\SPL\_dat\schemas\LibraryElementContent.xsd"));
            converterArgument.Append(" \"" + xsdPath + "\"");

            // Standard output is redirected, and UseShellExecute must be false for that
            // redirection to work. CreateNoWindow keeps the converter from opening a console
            // window.
            var process = new Process {StartInfo = {FileName = "PlainLibrarySourceBlockConverter.exe", WorkingDirectory = Environment.CurrentDirectory, RedirectStandardOutput = true, UseShellExecute = false, CreateNoWindow = true, Arguments = converterArgument.ToString()}};

            process.Start();

            var output = new StringBuilder();
            string line;
            // Output is read to the end before WaitForExit. Waiting first could block if the
            // converter fills the output pipe and stalls while writing to it.
            while ((line = process.StandardOutput.ReadLine()) != null)
            {
                output.AppendLine(line);
            }

            MessageBox.Show(output.ToString());
            process.WaitForExit();

            if (process.ExitCode == 0)
            {
                commandResult.ReturnCode = CommandReturnCodes.Success;
            }

            return commandResult;
        }

        /// <summary>
        /// Lets the user pick a folder, then rewrites every XML file below it, including
        /// subfolders, into the converted b-signature form. Cancelling the dialog still returns
        /// Success.
        /// </summary>
        [UsedImplicitly]
        public CommandResult ConvertBSignatureXml(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            using (var dialog = new FolderSelectionDialog())
            {
                dialog.SelectedPath = @"D:\WM5_Big_02_S7F\src\S7F\FRuntime\Source\LibFiles\Spec\SafeSys\F_System_Blocks";
                if (dialog.ShowDialog(null) == DialogResult.OK)
                {
                    var xmlFiles = new DirectoryInfo(dialog.SelectedPath).GetFiles("*.xml", SearchOption.AllDirectories);

                    foreach (var file in xmlFiles)
                    {
                        ConvertBSignatureXml(file);
                    }
                }
            }


            return new CommandResult(CommandReturnCodes.Success);
        }

        /// <summary>
        /// Does nothing unless the command objects hold a valid block. For a valid block, it moves
        /// the CPU's user constants into the block, then regenerates and rewrites the block's code
        /// so that it refers to the local constants.
        /// </summary>
        [UsedImplicitly]
        public CommandResult ConvertGlobalToLocalConstants(ICommand command)
        {
            IOfflineBlockBase block;
            if (IsCommandObjectValid(command.CommandObjects, out block))
            {
                // This must run first: the local constants created here are the ones whose names
                // drive the text replacement below.
                MoveGlobalToLocalConstants(block);
                var coreObject = block.ExtractEncapsulatedCoreObject();
                // The switcher is created with true and disposed at the end of the using block.
                // The failsafe block, the code generation and the write-back all happen inside
                // that scope.
                using (CreateSafetySubtypeSwitcher(block, true))
                {
                    IFCodeBlock code = FailsafeObjectFactory.Create<IFCodeBlock>(coreObject);
                    ICodeItem result = CodeGenerator.GetTopLevelCodeElement(code);
                    var replacedCode = result.ToCodeTextString();

                    var localConstants = code.BlockInterface.GetInterfaceSection(Section.Constants).AllMembers;
                    foreach (var item in localConstants)
                    {
                        // Every local constant name is replaced in the whole generated text, one
                        // name after another.
                        replacedCode = ReplaceGlobalConstantWithLocal(item.Name, replacedCode);
                    }

                    CodeGenerator.WriteFailsafeBlock(code, replacedCode);
                    // Sorting runs after the code is written, so it orders the constants that were
                    // just added.
                    SortConstants(code);
                }
            }

            return new CommandResult(CommandReturnCodes.Success);
        }

        [UsedImplicitly]
        public CommandResult SortConstantsOfBlocks(ICommand command)
        {
            foreach (IOfflineBlockBase block in GetCommandObjects<IOfflineBlockBase>(command))
            {
                SortConstants(block);
            }

            return new CommandResult(CommandReturnCodes.Success);
        }

        /// <summary>
        /// Passes the resolved failsafe factories, the creation hook, the block and the requested
        /// subtype state to the switcher. The caller must dispose the returned object to end the
        /// switch.
        /// </summary>
        private SafetySubtypeSwitcher CreateSafetySubtypeSwitcher(IOfflineBlockBase block, bool safetySubTypeStartEndState)
        {
            return new SafetySubtypeSwitcher(Resolve<IFailsafeCoreObjectFactory>(), 
                                             Resolve<ISupplementCachingFailsafeObjectFactory>(), 
                                             safetySubTypeStartEndState, 
                                             block, 
                                             Resolve<Siemens.Welrator.PlcLanguages.BlockLogic.IIECPLCreateHook>());
        }

        /// <summary>
        /// For each user constant of the block's CPU, adds a local constant with the same name,
        /// value and comment to the block. It then deletes the matching global constant.
        /// </summary>
        private void MoveGlobalToLocalConstants(IOfflineBlockBase block)
        {
            IList<IGlobalConstant> globalConstants = this.Resolve<ITagServiceFactory>().
                CreateTagService(TargetScope.CreateCoreObjectBasedScope(block.Cpu.ExtractEncapsulatedCoreObject())).
                GetGlobalConstants().ToList();

            // Natural ordering under the current UI culture puts "C2" before "C10", which fixes
            // the order in which the local constants are added.
            var userConstants = block.Cpu.TagtableFolder.AllUserConstants.OrderBy(t => t.Name, new NaturalOrderStringComparer(Thread.CurrentThread.CurrentUICulture));
            foreach (var userConstant in userConstants.ToList())
            {
                // A global constant matches only when its name, comment and displayed value all
                // equal the user constant's. First throws InvalidOperationException when none
                // matches, which stops the loop partway through.
                ICoreObject coreObject = globalConstants.Where(t => t.Name == userConstant.Name && t.Comment == userConstant.Comment && t.Value.DisplayString == userConstant.DefaultValue).ToList().First().ToCoreObject();
                IVariableDefinition variableDefinition = VariableDefinition.Create(userConstant.Name, TypeClass.Constant, Section.Constants, VariableSettings.Constant);
                IFDataMember newConstant = block.BlockInterface.AddVariable(variableDefinition);
                newConstant.SetValue(userConstant.DefaultValue);
                newConstant.Comment = userConstant.Comment;
                // The global constant is deleted only after the local copy has been added and
                // filled.
                coreObject.Delete();
            }
        }

        /// <summary>
        /// Turns a quoted global reference into a local one. For example, "MAX" in quotes becomes
        /// #MAX, while an unquoted MAX stays unchanged.
        /// </summary>
        private string ReplaceGlobalConstantWithLocal(string constantName, string codeText)
        {
            return codeText.Replace("\"" + constantName + "\"", "#" + constantName);
        }

        /// <summary>
        /// Converts b-signature information in one file in two forms: as standalone elements, and
        /// as XML text held inside Code elements. The file is written back only when at least one
        /// of these was found.
        /// </summary>
        private void ConvertBSignatureXml(FileInfo file)
        {
            bool fileChanged = false;
            XDocument xmlDocument;
            using (var stream = new FileStream(file.FullName, FileMode.Open, FileAccess.Read))
            {
                xmlDocument = XDocument.Load(stream);

                // ToList takes a snapshot first, because ReplaceWith changes the tree while the
                // elements are being enumerated.
                foreach (var protection in BSignatureXmlConstants.GetElements(xmlDocument, "FailsafeCodedProtectionInformation").ToList())
                {
                    fileChanged = true;
                    protection.ReplaceWith(ConvertBSignatureXml(protection));
                }

                foreach (var code in BSignatureXmlConstants.GetElements(xmlDocument, "Code"))
                {
                    // Code text without the protection tag name is skipped, so only embedded
                    // protection blocks are parsed and replaced.
                    if (!code.Value.Contains("FailsafeCodedProtectionInformation"))
                    {
                        continue;
                    }
                    fileChanged = true;
                    var oldProtectionValue = GetCodedProtectionOfCode(code);
                    var newProtectionValue = ConvertBSignatureXml(XElement.Parse(oldProtectionValue)).ToString();
                    // The re-serialised element is flattened to one line before replacing the old
                    // text, so the embedded XML keeps a compact form.
                    newProtectionValue = TrimCodeContent(newProtectionValue);
                    code.Value = code.Value.Replace(oldProtectionValue, newProtectionValue);
                }
            }

            if (fileChanged)
            {
                using (var fileAccess = TfsFileFactory.CreateTfsFileAccess())
                {
                    if (fileAccess.IsLocalPathMapped(file.FullName))
                    {
                        fileAccess.PendEdit(file.FullName);
                    }
                }

                // FileMode.Create truncates the file. The document is complete in memory by this
                // point, after the read stream was closed and the file marked for edit.
                using (var stream = new FileStream(file.FullName, FileMode.Create, FileAccess.Write))
                {
                    xmlDocument.Save(stream);
                }
            }
        }

        /// <summary>
        /// Removes line breaks, then collapses whitespace between tags. For example, "&lt;a&gt;"
        /// followed by a newline and spaces, then "&lt;b/&gt;", becomes "&lt;a&gt;&lt;b/&gt;".
        /// Whitespace inside text or attribute values is kept.
        /// </summary>
        private string TrimCodeContent(string newProtectionValue)
        {
            newProtectionValue = newProtectionValue.Replace(Environment.NewLine, string.Empty);
            var dr = new Regex(@">\s+<");
            newProtectionValue = dr.Replace(newProtectionValue, "><");
            return newProtectionValue;
        }

        /// <summary>
        /// Cuts out the embedded protection XML, from the first opening tag through the end of the
        /// first closing tag. The substring length adds the closing tag's length to the gap between
        /// the two indices.
        /// </summary>
        private string GetCodedProtectionOfCode(XElement code)
        {
            var codeValue = code.Value;
            var startIndex = codeValue.IndexOf("<FailsafeCodedProtectionInformation",
                                               StringComparison.InvariantCulture);
            var endIndex = codeValue.IndexOf("</FailsafeCodedProtectionInformation>",
                                             StringComparison.InvariantCulture);
            return codeValue.Substring(startIndex, endIndex - startIndex + "</FailsafeCodedProtectionInformation>".Length);
        }

        /// <summary>
        /// Builds a flat protection element. It copies the functional signature attribute, then
        /// lifts every b-signature and fixed b-signature out of each container into a direct child,
        /// tagged with that container's ContentName. A missing functional signature or ContentName
        /// attribute throws a NullReferenceException when its Value is read.
        /// </summary>
        XElement ConvertBSignatureXml(XElement codedProtection)
        {
            XElement destinationProtection = new XElement("FailsafeCodedProtectionInformation");
            destinationProtection.Add(new XAttribute(FunctionalSignatureAttribute,
                codedProtection.Attribute(FunctionalSignatureAttribute).Value));

            foreach (XElement container in BSignatureXmlConstants.GetChildElements(codedProtection, "FailsafeBSignatureContainer"))
            {
                var contentName = container.Attribute("ContentName").Value;
                foreach (XElement bSignature in BSignatureXmlConstants.GetChildElements(container, "FailsafeBSignature"))
                {
                    destinationProtection.Add(CreateTempSignature(bSignature, contentName));
                }

                // Fixed b-signatures are added after the ordinary ones of the same container, so
                // children are grouped by container and then by kind.
                foreach (XElement fixedBSignature in BSignatureXmlConstants.GetChildElements(container, "FailsafeFixedBSignature"))
                {
                    destinationProtection.Add(CreateFixedSignature(fixedBSignature, contentName));
                }
            }

            return destinationProtection;
        }

        #endregion
    }
}
