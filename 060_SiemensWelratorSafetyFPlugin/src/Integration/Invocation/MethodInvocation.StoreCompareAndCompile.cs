/*
 * Command handlers run through the command processor: they export failsafe block interfaces and
 * code text to timestamped folders, compare a fresh CPU export with an earlier one through tf
 * folderdiff, run an external MDD modification tool, rewrite an HWCN XML configuration file, and
 * start compilations. StoreCpu and StoreBlocksToTemp do the block exports, and both write beneath
 * CompileDataExportFolder. CompareCpuBrivobex lists the folders that StoreCpuBrivobexForCompare
 * wrote under CPUs, so a stored export must exist before a compare has anything to offer. The XML
 * conversion first moves start addresses onto module attributes and then derives read-back checks
 * from the result. Other handlers set a watchdog time, log library signatures to a text file, and
 * alter a stored overall signature for fault-insertion tests.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;

using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Explorer;
using Siemens.Automation.CommonServices;
using Siemens.Automation.Mcm;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.OnlineAccess.OnlineInterface;
using Siemens.Automation.ProjectManager;
using Siemens.Automation.ReleaseManagement;
using Siemens.Automation.Tfs.Utility;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Win32;
using Siemens.Automation.UserProjectManagement.BL.Platform.WelratorManager;
using Siemens.Automation.UserProjectManagement.BL.PrimaryProject;
using Siemens.Welrator.Hwcn;
using Siemens.Welrator.Hwcn.BasicTypes;
using Siemens.Welrator.Hwcn.Basics;
using Siemens.Welrator.Hwcn.Itf;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Safety.Common;
using Siemens.Welrator.Safety.Compilation.Interfaces;
using Siemens.Welrator.Safety.Compiler.Plus.CompilerInterface;
using Siemens.Welrator.Safety.Core;
using Siemens.Welrator.Safety.Core.ModuleStates;
using Siemens.Welrator.Safety.Core.Models;
using Siemens.Welrator.Safety.FPlugin.Integration.Actions;
using Siemens.Welrator.Safety.FPlugin.MddModifier;
using Siemens.Welrator.Safety.FPlugin.Tasks;
using Siemens.Welrator.Safety.FPlugin.Types.SafeSignalScheme;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.CompilerUtil;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Behavior;
using Siemens.Welrator.Safety.Interface.FOM.Commands;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.FOM.Models;
using Siemens.Welrator.Safety.Interface.KhpBase;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.KnowHow.Objects;
using Siemens.Welrator.Safety.Interface.PropertyChanges;
using Siemens.Welrator.Safety.Utilities.BusinessLogic;
using Siemens.Welrator.Safety.Utilities.UI;
using Siemens.Welrator.Safety.Utilities.UI.Controls;

using CoreObject = Siemens.Automation.ObjectFrame.ICoreObject;
using FailsafeInfoAttributeSet = Siemens.Welrator.Safety.Model.IFailsafeCompilationInfo;
using MessageBox = Siemens.Automation.UI.Controls.MessageBox;
using MessageBoxIcon = Siemens.Automation.UI.Controls.MessageBoxIcon;
using NVBinary = Siemens.Welrator.Lang.NamedValueTypes.Interfaces.IBinary;
using NVInteger = Siemens.Welrator.Lang.NamedValueTypes.Interfaces.IInteger;
using UsedImplicitlyAttribute = global::Siemens.Welrator.Safety.Interface.InternalQuality.Annotations.UsedImplicitlyAttribute;
using Dlcs = global::Siemens.Welrator.Safety.Interface.Dlcs;

namespace Siemens.Welrator.Safety.FPlugin.Integration.Invocation
{
    internal partial class MethodInvocation : AbstractDlc, IFailsafeFaultInsertionTest
    {
        /// <summary>
        /// Loads the command processor DLC from the view's working context; the as cast yields null
        /// when the loaded object is not an ICommandProcessor.
        /// </summary>
        internal static ICommandProcessor GetCommandProcessor(IWorkingContext viewWorkingContext )
        {
            return viewWorkingContext.DlcManager.Load(Dlcs.CommandProcessor) as ICommandProcessor;
        }

        /// <summary>
        /// custom Command executed by CommandProcessor
        /// </summary>
        /// <param name="command">command</param>
        [UsedImplicitly]
        public CommandResult StartMddModifier(ICommand command)
        {
            // Rejects a null command before any work; the command's objects are not used
            // afterwards.
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            CreateMddModfierWithoutcommand();

            // Shown once CreateMddModfierWithoutcommand returns, which happens after the tool
            // reports failure, finishes, or requests exit.
            MessageBox.Show("Fertig");

            return new CommandResult(CommandReturnCodes.Success);
        }

        private void CreateMddModfierWithoutcommand()
        {
            string mddExe = "Siemens.Welrator.Hwcn.Interpreter.IG.NG.Cmd.exe";

            // GetEntryAssembly gives the host process's executable, so every path below follows
            // that executable's folder rather than this plugin's assembly.
            var applicationPaht = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);

            var outputRoot = Directory.GetParent(applicationPaht).FullName;

            // For an entry assembly in R\a\b\out\bin, outputRoot is R\a\b\out, BranchName climbs
            // three more parents to R, the interpreter is expected in R\a\b\out\bin, and packages
            // go to R\a\b\out\Data\xddint.
            var mddToolModel = new MDDToolModel
            {
                BranchName = Directory.GetParent(Directory.GetParent(Directory.GetParent(outputRoot).FullName).FullName).FullName,
                InterpreterExePath = Path.Combine(applicationPaht, mddExe),
                OutputRoot = outputRoot,
                PackageOutputRoot = Path.Combine(outputRoot, "Data\\xddint")
            };

            // Fills MddList and TestList, which the selection loops below index into, so it must
            // run before them.
            mddToolModel.LoadFromXml();
            // Selects each MDD whose SecondMdd flag is false by its position in MddList; for
            // example, flags false, true, false give indexes 0 and 2.
            for (int i = 0; i < mddToolModel.MddList.Count; i++)
            {
                if (!mddToolModel.MddList[i].SecondMdd)
                {
                    mddToolModel.MddIndexes.Add(i);
                }
            }

            // Every test in TestList is selected.
            for (int i = 0; i < mddToolModel.TestList.Count; i++)
            {
                mddToolModel.TestIndexes.Add(i);
            }

            // The handler is attached before ModifySelectedMdd starts, so a completion raised
            // early still sets the event, and a ManualResetEvent stays signalled once set.
            ManualResetEvent doneToken = new ManualResetEvent(false);
            
            mddToolModel.ModificationDone += (sender, args) =>
                {
                    doneToken.Set();
                };

            string errorMessage;
            // On a false return the error text is shown, and both the wait and the queued-error
            // report are skipped.
            if (!mddToolModel.ModifySelectedMdd(out errorMessage))
            {
                MessageBox.Show(errorMessage);

                return;
            }

            // Blocks the calling thread and wakes every five seconds to check ExitRequest; the
            // loop ends when the event is set or an exit is requested, whichever is seen first.
            while (!doneToken.WaitOne(TimeSpan.FromSeconds(5)) && !mddToolModel.ExitRequest)
            {
            }

            // Queued errors are reported after a normal completion and after an exit request
            // alike.
            ShowErrors(mddToolModel);
        }

        /// <summary>
        /// Drains the Errors queue into one text with one message per line and shows it in a
        /// warning box with a fixed caption; an empty queue shows no box. Dequeuing empties the
        /// queue, so a later call shows only errors added since.
        /// </summary>
        private void ShowErrors(MDDToolModel mddToolModel)
        {
            var sb = new StringBuilder();
            string errorMessage;
            while (mddToolModel.Errors.TryDequeue(out errorMessage))
            {
                sb.AppendLine(errorMessage);
            }

            var mbArgs = new MessageBoxArguments
            {
                MessageBoxIcon = MessageBoxIcon.Warning              
            };
            string showMessage = sb.ToString();
            if (string.IsNullOrEmpty(showMessage))
            {
                return;
            }

            mbArgs.MessageText = showMessage;
            mbArgs.MessageBoxCaption = "Fatal error during mdd modification";
            MessageBox.Show(mbArgs);
        }

        /// <summary>
        /// custom Command executed by CommandProcessor
        /// </summary>
        /// <param name="command">command</param>
        [UsedImplicitly]
        public CommandResult StoreBlocksToTemp(ICommand command)
        {
            // The result is Success on every path, including a command that selects no blocks.
            var result = new CommandResult()
            {
                ReturnCode = CommandReturnCodes.Success
            };

            // Records whether any block was seen, so the folder is created at the first block and
            // an empty selection leaves no empty folder and opens no explorer window.
            bool hasNotEmptyOutput  = false;

            // The layout is export root\Blocks\project\UTC time to the second, so two runs within
            // the same second share one folder.
            var exportFolder = Path.Combine(CompileDataExportFolder, "Blocks", this.ProjectManager.PrimaryProject.Name);
            exportFolder = Path.Combine(exportFolder, DateTime.UtcNow.ToString("yyyy-MM-dd_HH_mm_ss"));

            var exportFolderDirInfo = new DirectoryInfo(exportFolder);


            foreach (IFBlock currentBlock in EnumerateBlocksInCommand<IFBlock>(command))
            {
                if (!hasNotEmptyOutput)
                {
                    exportFolderDirInfo.Create();
                }
                hasNotEmptyOutput = true;
                // Every selected block gets an interface dump, and a new data member resolver is
                // created for each block.
                Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Trees.Coded.BlockExportProcessor.StoreInteraceToTemp(
                    base.Resolve<IInterfaceCommonFactory>().CreateDataMemberResolver(),
                    currentBlock,
                    exportFolder,
                    currentBlock.BlockInterface.Children);

                // Code text is added for code blocks whose origin is not OSBlock; unlike StoreCpu,
                // any language qualifies here and RemoveKHPFromBlock is not called first.
                IFCodeBlock currentCodeBlock = currentBlock as IFCodeBlock;
                if (currentCodeBlock != null && currentCodeBlock.FBlockExtension.Origin != Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions.BlockOrigin.OSBlock)
                {
                    StoreCodeBlockToTemp(currentCodeBlock, exportFolder);
                }
            }

            if (hasNotEmptyOutput)
            {
                Process.Start("explorer.exe", exportFolder);
            }
            return result;
        }

        /// <summary>
        /// custom Command executed by CommandProcessor
        /// </summary>
        /// <param name="command">command</param>
        [UsedImplicitly]
        public CommandResult StoreCpuBrivobexForCompare(ICommand command)
        {
            var result = new CommandResult
            {
                ReturnCode = CommandReturnCodes.Error
            };

            IFCpu fCpu;
            // Continues only when the command objects yield an IFCpu; otherwise the user is asked
            // to select a PLC.
            if (IsCommandObjectValid(command.CommandObjects, out fCpu))
            {
                string exportFolder = CompileDataExportFolder;


                // CompareCpuBrivobex lists this CPUs\project\CPU\timestamp layout as the stored
                // versions, so the two methods must change together.
                exportFolder = Path.Combine(exportFolder,"CPUs" ,this.ProjectManager.PrimaryProject.Name, fCpu.Name, DateTime.UtcNow.ToString("yyyy-MM-dd_HH_mm_ss"));

                StoreCpu(exportFolder, fCpu);

                Process.Start("explorer.exe", exportFolder);
            }
            else
            {
                MessageBox.Show("Error", "Please select a valid plc.");
            }

            return result;
        }

        /// <summary>
        /// custom Command executed by CommandProcessor
        /// </summary>
        /// <param name="command">command</param>
        [UsedImplicitly]
        public CommandResult CompareCpuBrivobex(ICommand command)
        {
            var result = new CommandResult
            {
                ReturnCode = CommandReturnCodes.Error
            };

            IFCpu fCpu;
            if (IsCommandObjectValid(command.CommandObjects, out fCpu))
            {
                string exportFolder = CompileDataExportFolder;
                // The fresh export goes to a Compares tree beside the Exports root, so it never
                // shows up among the stored versions listed below.
                var compareFolder = Path.Combine(exportFolder, "..", "Compares", this.ProjectManager.PrimaryProject.Name, fCpu.Name,
                 DateTime.UtcNow.ToString("yyyy-MM-dd_HH_mm_ss"));

                StoreCpu(compareFolder, fCpu);

                // Matches environment variable names of the form VS, digits, COMNTOOLS and
                // captures the digits as the version.
                var vsToolsetEnvRegex = new Regex(@"^VS(?<VSVersion>[0-9]+)COMNTOOLS$", RegexOptions.IgnoreCase);
                // Candidates are ranked by digit count, then by the digits as text, so
                // VS140COMNTOOLS comes before VS120COMNTOOLS, which comes before VS90COMNTOOLS;
                // the first variable whose folder has an existing ..\IDE\tf.exe wins.
                var env = Environment.GetEnvironmentVariables();
                // Get the newest exe
                var tfFile =
                    env.Keys.OfType<string>()
                        .Select(x => vsToolsetEnvRegex.Match(x))
                        .Where(x => x.Success)
                        .OrderByDescending(x => x.Groups["VSVersion"].Value.Length)
                        .ThenByDescending(x => x.Groups["VSVersion"].Value)
                        .Select(x => x.Value)
                        .Distinct()
                        .ToList()
                        .Select(x => env[x])
                        .Select(x => new FileInfo( Path.Combine(x as string, @"..\IDE\tf.exe")))
                        .FirstOrDefault(z => z.Exists);

                // Without tf.exe the fresh export is still kept and opened in explorer.
                if (tfFile != null)
                {
                    // The stored versions are the timestamp subfolders that
                    // StoreCpuBrivobexForCompare wrote for this project and CPU; a missing CPU
                    // folder counts as no versions.
                    var loadedExportFolder = Path.Combine(exportFolder, "CPUs", this.ProjectManager.PrimaryProject.Name, fCpu.Name);
                    var loadedExportDirInfo = new DirectoryInfo(loadedExportFolder);
                    var loadedDates = (loadedExportDirInfo.Exists ? loadedExportDirInfo.GetDirectories() : Enumerable.Empty<DirectoryInfo>()).ToList();
                    if (!loadedDates.Any())
                    {
                        MessageBox.Show("Error", "Nothing to compare!");
                        Process.Start("explorer.exe", compareFolder);
                        return result;
                    }
                    

                    // The dialog lists the folder names; a null or empty choice means cancel, and
                    // no diff is started.
                    var tfsBranchForm = new TfsBranchForm();
                    var selectedVersion = tfsBranchForm.ShowDialog(loadedDates.Select(x => x.Name), false);
                    if (!string.IsNullOrEmpty( selectedVersion))
                    {
                        // The chosen stored version is the first folderdiff argument and the fresh
                        // export is the second.
                        var branchFolder = Path.Combine(loadedExportFolder,selectedVersion );

                        // Paths are quoted, so a project or CPU name containing spaces stays a
                        // single argument for tf.
                        Process.Start(tfFile.FullName, "folderdiff \"" + branchFolder + "\" \"" + compareFolder + "\"");
                    }

                    
                }
                else
                {
                    MessageBox.Show("Error", "No VisualStudio Diff available.");
                    Process.Start("explorer.exe", compareFolder);
                }                
            }
            else
            {
                MessageBox.Show("Error", "Please select a valid plc!");
            }

            return result;
        }

        [UsedImplicitly]
        public CommandResult ConvertHwcnXmlConfigFile(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            var result = new CommandResult() { ReturnCode = CommandReturnCodes.Success };

            var fileDialog = new PlatformOpenFileDialog
            {
                Title = "Select hwcn configuration file",
                Filter = "xml files (*.xml)|*.xml",
                Multiselect = false,
            };

            // Any result other than OK returns Cancelled and leaves the file untouched.
            if (fileDialog.ShowDialog() != DialogResult.OK)
            {
                return new CommandResult(CommandReturnCodes.Cancelled);
            }

            // The chosen file is rewritten in place.
            ConvertHwcnXmlConfigFile(fileDialog.FileName);

            return result;
        }

        private void ConvertHwcnXmlConfigFile(string fileName)
        {
            var document = XDocument.Load(fileName);

            // Must run before CreateGetVerifications, because it removes the StartAddress
            // SetAttribute elements, which would otherwise receive GetAttribute checks, and adds
            // the start-address module attributes that CreateGetVerifications reads.
            MoveAddressToModuleCreation(document);

            CreateGetVerifications(document);

            // Saving overwrites the file that was loaded, and no copy of the previous content is
            // kept.
            document.Save(fileName);
        }

        /// <summary>
        /// For each SetAttribute and SetAttributeAdapter element, adds a matching GetAttribute or
        /// GetAttributeAdapter to a step-80 Pass under that element's grandparent, with the value
        /// attribute renamed to RequiredValue. It then adds a GetAttributeAdapter for each
        /// start-address attribute on Module and Submodule elements.
        /// </summary>
        private void CreateGetVerifications(XDocument document)
        {
            var map = new Dictionary<string, string>
            {
                { "SetAttribute", "GetAttribute" },
                { "SetAttributeAdapter", "GetAttributeAdapter" }
            };

            foreach (var pair in map)
            {
                // ToList takes a snapshot of the matches before the tree grows with the new check
                // elements.
                foreach (var setAttribute in document.Descendants(pair.Key).ToList())
                {
                    // The check goes two levels up, beside the set element's parent rather than
                    // inside it.
                    var parentParentElement = setAttribute.Parent.Parent;
                    var parent = GetOrCreatePassElement(parentParentElement);

                    parent.Add(new XElement(pair.Value, GetAttributes(setAttribute).ToArray()));
                }
            }

            foreach (var module in ( document.Descendants("Module").Concat(document.Descendants("Submodule"))).ToList())
            {
                // For example, a Module with InputStartAddressUI of 8 gets a GetAttributeAdapter
                // in its step-80 Pass whose name attribute is InputStartAddressUI and whose
                // RequiredValue is 8.
                foreach (var attribute in module.Attributes().Where(t => t.Name == "InputStartAddressUI" || t.Name == "OutputStartAddressUI"))
                {
                    var parent = GetOrCreatePassElement(module);
                    parent.Add(new XElement("GetAttributeAdapter", new XAttribute(NameAttribute, attribute.Name), new XAttribute("RequiredValue", attribute.Value)));
                }
            }
        }

        /// <summary>
        /// Returns the child Pass whose StepNumber is 80, or appends a new one. Every Pass child
        /// must carry StepNumber and at most one may be 80, because SingleOrDefault throws on two
        /// matches.
        /// </summary>
        private XElement GetOrCreatePassElement(XElement parent)
        {
            var result = parent.Elements("Pass").SingleOrDefault(t => t.Attribute("StepNumber").Value == "80");

            if (result == null)
            {
                result = new XElement("Pass", new XAttribute("StepNumber", "80"));
                parent.Add(result);
            }

            return result;
        }

        /// <summary>
        /// Yields the attributes in their order and replaces the value attribute with RequiredValue
        /// holding the same text; for example, a name of X and a value of 5 become a name of X and
        /// a RequiredValue of 5.
        /// </summary>
        private IEnumerable<object> GetAttributes(XElement setAttribute)
        {
            foreach (var attribute in setAttribute.Attributes())
            {
                if (attribute.Name == ValueAttribute)
                {
                    yield return new XAttribute("RequiredValue", attribute.Value);
                }
                else
                {
                    yield return attribute;
                }
            }
        }

        /// <summary>
        /// For each Module, removes the StartAddress SetAttribute elements found under its Input
        /// and Output Address elements and turns each of their values into an InputStartAddressUI
        /// or OutputStartAddressUI attribute.
        /// </summary>
        private void MoveAddressToModuleCreation(XDocument document)
        {
            foreach (var module in document.Descendants("Module"))
            {
                // The null-conditional reads skip Address elements that have no IoType instead of
                // throwing.
                var addressElements = module
                    .Descendants("Address")
                    .Where(t => t.Attribute("IoType")?.Value == "Input" || t.Attribute("IoType")?.Value == "Output")
                    .ToList();

                // Starts as the module and is replaced by the great-grandparent of each
                // StartAddress element found, so the attributes are added to the great-grandparent
                // of the last one.
                var parent = module;
                var addresses = new List<Tuple<string, bool>>();

                foreach (var address in addressElements)
                {
                    var input = address.Attribute("IoType")?.Value == "Input";

                    foreach (var setAttribute in address.Descendants("SetAttribute").Where(t => t.Attribute(NameAttribute)?.Value == "StartAddress").ToList())
                    {
                        // In a Module, Address, Pass, SetAttribute chain, the great-grandparent is
                        // the Module itself.
                        parent = setAttribute.Parent.Parent.Parent;
                        // A SetAttribute without a value attribute stores null here, and
                        // constructing the XAttribute from it later throws ArgumentNullException.
                        addresses.Add(new Tuple<string, bool>(setAttribute.Attribute(ValueAttribute)?.Value, input));
                        setAttribute.Remove();
                    }

                    // All also returns true for an Address with no child elements left, so such an
                    // Address is removed too.
                    if (address.Elements().All(t => !t.HasElements))
                    {
                        // No elements at all - remove empty attribute assignments
                        address.Remove();
                    }
                }

                // Each recorded pair becomes one attribute, so two input addresses moved to the
                // same target repeat an attribute name, and XElement.Add throws
                // InvalidOperationException on a duplicate attribute.
                if (addresses.Any())
                {
                    // Move to for proper attributes
                    foreach (var a in addresses)
                    {
                        parent.Add(new XAttribute(a.Item2 ? "InputStartAddressUI" : "OutputStartAddressUI", a.Item1));
                    }
                }
            }
        }

        /// <summary>
        /// Creates the folder even for a CPU without blocks and dumps every block's interface. Code
        /// text is written only for code blocks that are not OSBlock, are written in Brivobex, and
        /// pass the know-how check.
        /// </summary>
        private void StoreCpu(string exportFolder, IFCpu fCpu)
        {
            var exportFolderDirInfo = new DirectoryInfo(exportFolder);
            exportFolderDirInfo.Create();
            foreach (IFBlock currentBlock in fCpu.GetAllBlocks().OfType<IFBlock>())
            {
                Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Trees.Coded.BlockExportProcessor.StoreInteraceToTemp(
                    base.Resolve<IInterfaceCommonFactory>().CreateDataMemberResolver(),
                    currentBlock,
                    exportFolder,
                    currentBlock.BlockInterface.Children);

                IFCodeBlock currentCodeBlock = currentBlock as IFCodeBlock;
                if (currentCodeBlock != null &&
                    currentCodeBlock.FBlockExtension.Origin != Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions.BlockOrigin.OSBlock)
                {
                    if (currentCodeBlock.Language == ProgrammingLanguage.Brivobex)
                    {
                        var codedBlock = currentBlock.FBlockExtension as Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions.IFCodedBlock;
                        // Only BRIVOBEX blocks without user know-how protection are exported; blocks
                        // with no coded extension or no plain block also qualify.
                        if (codedBlock == null || !codedBlock.HasPlainBlock || !codedBlock.PlainBlock.IsPlainCodeBlockUserKnowHowProtected)
                        {
                            RemoveKHPFromBlock(currentCodeBlock);
                            StoreCodeBlockToTemp(currentCodeBlock, exportFolder);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The root for all exports is a fixed subpath ending in Exports under the user's Personal
        /// folder, and it is evaluated again on each access.
        /// </summary>
        private string CompileDataExportFolder => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal),
                        "Siemens", "FPlugin", "Exports");

        /// <summary>
        /// Writes the block's text (its syntactical text) into the export folder beside its interface dump.
        /// </summary>
        private static void StoreCodeBlockToTemp(IFCodeBlock codeBlock, string exportFolder)
        {
            Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Trees.Coded.BlockExportProcessor.StoreCodeBlockToTemp(
                codeBlock, exportFolder, codeBlock.SyntacticalText);
        }



        private void DeleteFCoverBlocks(IFCpu fCpu)
        {
            ProjectUtilities.RemoveCoverBlocks(fCpu);
        }

        /// <summary>
        /// Returns true only when the executed command's result code is Success; deltaCompile
        /// chooses DeltaCompileConstant, otherwise RebuildAllConstant. Execute returns the command
        /// whose CommandResult is read.
        /// </summary>
        internal static bool CompileSoftware(IFCpu fCpu, IWorkingContext viewWorkingContext, bool deltaCompile)
        {
            var commandProcessor = GetCommandProcessor(viewWorkingContext);
            var compileCommand = CreateCompileCommand(fCpu, commandProcessor, MethodInvocation.SoftwareCompileConstant, deltaCompile
                                                                            ? MethodInvocation.DeltaCompileConstant
                                                                            : MethodInvocation.RebuildAllConstant);
            compileCommand = commandProcessor.Execute(compileCommand);

            return compileCommand.CommandResult.ReturnCode == CommandReturnCodes.Success;
        }

        /// <summary>
        /// Builds an Application.Compile command for a single CPU with IsTransactionBoundary set to
        /// false, and passes the CPU's encapsulated core object rather than the IFCpu wrapper.
        /// </summary>
        internal static ICommand CreateCompileCommand(IFCpu fCpu, ICommandProcessor commandProcessor, string compileGroups, string additionalCompileInfo)
        {
            var model = commandProcessor.CreateCommand("Application.Compile");
            model.Arguments = new NameObjectCollection
                                {
                                    {"CompileGroups", compileGroups},
                                    {"AdditionalCompileInfo", additionalCompileInfo},
                                    {"IsTransactionBoundary", false}
                                };
            model.CommandObjects = new List<object>
                                    {
                                        fCpu.ExtractEncapsulatedCoreObject()
                                    };
            return model;
        }

        /// <summary>
        /// custom Command executed by CommandProcessor
        /// </summary>
        /// <param name="command">command</param>
        [UsedImplicitly]
        public CommandResult SetWdTimeOnFPeripheryIdbTo99(ICommand command)
        {
            var result = new CommandResult(CommandReturnCodes.Success);

            // Acts only when exactly one object is selected and it is an ICoreObject; otherwise
            // nothing changes, and Success is returned either way.
            if (command.CommandObjects != null && command.CommandObjects.Count == 1)
            {
                var selectedPeriphMember = command.CommandObjects[0] as ICoreObject;
                if (selectedPeriphMember != null)
                {
                    // Wraps the selection as an instance data block and sets the dnF_WD_TIME
                    // member inside M_REC to 99.
                    var idb = this.FailsafeObjectFactory.Create<IFInstanceDataBlock>(selectedPeriphMember);
                    var recMember = idb.BlockInterface.GetChildByName("M_REC");
                    var wdTimeMember = recMember.GetChildByName("dnF_WD_TIME");
                    wdTimeMember.SetValue(99);
                }
            }

            return result;
        }

        [UsedImplicitly]
        public CommandResult LogFunctionalSignaturesForLibElements(ICommand command)
        {
            var result = new CommandResult(CommandReturnCodes.Success);
            var outputBuilder = new StringBuilder();

            var knoHowFactory = Resolve<IFailsafeKnowHowFactory>();

            // Only the first selected object is used, and nothing is written unless it is a core
            // object and the dialog is confirmed.
            if (command.CommandObjects != null && command.CommandObjects.Count > 0)
            {
                var coreObject = command.CommandObjects[0] as CoreObject;
                if (coreObject != null)
                {
                    // CheckFileExists set to false lets this open dialog name a new file, so it
                    // serves as a save dialog.
                    var saveFileDialog = new PlatformOpenFileDialog()
                    {
                        Filter = "txt files (*.txt)|*.txt",
                        Multiselect = false,
                        CheckFileExists = false
                    };

                    if (saveFileDialog.ShowDialog() == DialogResult.OK)
                    {
                        var outputFile = saveFileDialog.FileName;

                        foreach (var cpu in this.GetCpusFromSelectedObject(coreObject))
                        {
                            // The repeated {2} ends the CPU line with a blank line.
                            outputBuilder.AppendFormat("Cpu: '{0}' -Family:'{1}'{2}{2}",
                                cpu.Name,
                                cpu.TargetFamily,
                                Environment.NewLine);
                            // Negative widths pad each heading on the right to a fixed column: Id
                            // to 55 characters, the GUID columns to 36 and the signature columns
                            // to 12.
                            outputBuilder.AppendFormat("\t{0,-55}\t{1,-36}\t{2,-36}\t{3,-12}\t{4,-12}\t{5}{6}",
                                                "Id",
                                                "TypeGUID",
                                                VersionGuidAttribute,
                                                "KLB-Sig",
                                                "Library-Sig",
                                                "Equal",
                                                Environment.NewLine);
                            outputBuilder.AppendLine("\t_____________________________________________________________________________________________________________________________________________________________________________");

                            var libElementInfos = knoHowFactory.LibraryKnowHowPlus.GetAllLibElementInfos(cpu);

                            GenerateLibElementSignatureOutput(libElementInfos, cpu, outputBuilder);
                        }
                        // The file is written once after all CPUs and replaces any existing
                        // content; a selection that yields no CPU leaves the file empty.
                        using (TextWriter writer = new StreamWriter(outputFile, false))
                        {
                            writer.Write(outputBuilder.ToString());
                        }

                        MessageBox.Show("The output file was written to '" + outputFile + "'");
                    }
                }
            }

            return result;
        }

        // Use for test purposes only
        [UsedImplicitly]
        public CommandResult TamperWithFailsafeInfoOverallSignature(ICommand command)
        {
            var result = new CommandResult(CommandReturnCodes.Success);
            // Needs exactly one selected core object that resolves to exactly one CPU, because
            // Single throws otherwise; a non-core object shows a prompt, and a selection count
            // other than one returns with no change.
            if (command.CommandObjects != null && command.CommandObjects.Count == 1)
            {
                var coreObject = command.CommandObjects[0] as CoreObject;
                if (coreObject != null)
                {
                    var cpu = this.GetCpusFromSelectedObject(coreObject).Single();
                    var failsafeInfo = cpu.GetAdditionalCoreObject(AdditionalCoreObjects.FailsafeInfo);
                    var failsafeCompilationInfo =
                        failsafeInfo.GetLinkedObjects(Siemens.Welrator.Safety.Model.FailsafeInfo.FailsafeInfoToCompilationInfos)
                            .ToListAndDispose()
                            .SingleOrDefault();
                    // A compilation info is created when none is linked, so there is always one
                    // whose signature can be altered.
                    if (failsafeCompilationInfo == null)
                    {
                        failsafeCompilationInfo = Siemens.Welrator.Safety.Model.FailsafeCompilationInfo.CreateInstance(failsafeInfo.Context, failsafeInfo);
                    }

                    var fci = failsafeCompilationInfo.GetAttributeSet<FailsafeInfoAttributeSet>();
                    // The XOR with a fixed constant flips a fixed set of bits, so the stored
                    // overall signature differs from its previous value, and applying the same XOR
                    // again restores it.
                    fci.OverallSignature ^= 0x1EEFBEEF;

                    return result;
                }

                MessageBox.Show("Please select PLC to tamper with.");
            }


            return result;
        }
    }
}
