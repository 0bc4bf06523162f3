/*
 * Test entry points that a PLC inspector calls by name, each taking a command and turning it into
 * a command result. Most entry points read the command's objects, wrap them as fail-safe CPUs or
 * blocks, and change properties, numbers, languages or folders. The private helpers at the end
 * renumber blocks, check for the package container, pick out compiler-generated blocks, switch a
 * block's language and map a server path to a local folder. Several entry points report errors in
 * a message box and return a fatal-error or failure code. Others let exceptions pass to the
 * caller.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices.CommonTypeSystem;
using Siemens.Automation.ObjectFrame;
using static Siemens.Automation.ObjectFrame.Extensions.CoreObjectExtensions;
using Siemens.Automation.UI.Controls;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FDriver;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.InternalQuality.Annotations;
using Siemens.Welrator.Safety.Interface.SignatureService;
using Siemens.Welrator.Safety.Interface.Utilities;
using Siemens.Welrator.Safety.Utilities.Commands;

namespace Siemens.Welrator.Safety.FPlugin.Integration.Invocation
{
    internal partial class MethodInvocation : AbstractDlc, IFailsafeFaultInsertionTest
    {
        #region Methods used by PLC inspector for host testing
        //This methods are just used for testing purposes. They are interfaces between the inspector and the plugin methods
        //So it is possible to only have to test the plugin but not, how it is called
        [UsedImplicitly]
        public CommandResult AddHmiAccessible(ICommand command)
        {
            // Starts at the enum's default value, so a command with no objects returns that
            // default rather than an explicit success code.
            var retCode = default(CommandReturnCodes);

            try
            {
                if (command.CommandObjects == null || command.CommandObjects.Count == 0) return new CommandResult(retCode);


                var failsafeBlocks = EnumerateBlocksInCommand<IFBlock>(command);

                foreach (var failsafeBlock in failsafeBlocks.ToList())
                {
                    // Only blocks whose core object carries a structure-item attribute set are
                    // made HMI-visible; the others are skipped without error.
                    var blockInterfaceStructItem = failsafeBlock.ExtractEncapsulatedCoreObject().GetAttributeSet<IStructureItem>();
                    if (blockInterfaceStructItem != null)
                    {
                        blockInterfaceStructItem.HmiVisible = true;
                    }
                }

                retCode = CommandReturnCodes.Execute_Success;
            }
            catch (OperationCanceledException)
            {
                retCode = CommandReturnCodes.Execute_Cancel;
            }
            catch (Exception exception)
            {
                retCode = CommandReturnCodes.Execute_FatalError;
                MessageBox.Show("Rolling back changes. Exception message", exception.Message, "Exception", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            return new CommandResult(retCode);
        }

        [UsedImplicitly]
        public CommandResult ArrangeBlockNumbersUnique(ICommand command)
        {
            var result = new CommandResult { ReturnCode = CommandReturnCodes.Execute_Success };
            var cpus = GetCommandObjects<IFCpu>(command);
            // Always reports success; renumbering exceptions are not caught here and pass to the
            // caller.
            foreach (var fCpu in cpus)
            {
                var blockClassesToProcess = new List<BlockClass> { BlockClass.FB, BlockClass.FC, BlockClass.DB };
                // Each block class is renumbered on its own, so an FB and an FC may keep the same
                // number.
                blockClassesToProcess.ForEach(t => RearrangeBlockNumbers(fCpu, t));
            }

            return result;
        }

        [UsedImplicitly]
        public CommandResult CalculatePlainFunctionalSignature(ICommand command)
        {
            var result = new CommandResult { ReturnCode = CommandReturnCodes.Execute_Success };
            // The cast, unlike an "as" conversion, throws if the loaded object is not the
            // signature service; a null result falls through to the error message below.
            var functionalSignatureCalculator = (IFailsafeSignatureService)WorkingContext.DlcManager.Load(Dlcs.FailsafeSignatureService);
            if (functionalSignatureCalculator != null && command.CommandObjects != null &&
                command.CommandObjects.Count > 0)
            {
                // Only the first command object is looked at; any others are ignored.
                if (command.CommandObjects[0] is ICoreObject coreObject)
                {
                    IFCpu fCpu = null;
                    // Takes the first CPU found for the selected object; if there is none, the
                    // object is tried as a code block and its CPU is used.
                    foreach (var fcpu in GetCpusFromSelectedObject(coreObject))
                    {
                        fCpu = fcpu;
                        break;
                    }

                    if (fCpu == null && FailsafeObjectFactory.TryCreate(coreObject, out IFCodeBlock codeBlock))
                    {
                        fCpu = codeBlock.FCpu;
                    }

                    // Only CPUs whose type information reports IsPlus are calculated; any other
                    // CPU reaches the "not a valid object" message and a failure code.
                    if (fCpu != null && fCpu.TypeInformation.IsPlus)
                    {
                        try
                        {
                            var signature = functionalSignatureCalculator.CalculateOverallSignature(fCpu, true);
                            var sb = new StringBuilder();
                            // The "x" format writes the signature as lowercase hexadecimal.
                            sb.AppendLine($@"Overall signature: {signature:x}");
                            sb.AppendLine();
                            sb.AppendLine(
                                @"Take a look into the folder '%TEMP%/FunctionalSignature' for more detailed information.");
                            MessageBox.Show("Functional signature was calculated via plain blocks", sb.ToString());

                        }
                        catch (Exception ex)
                        {
                            // The inner exception's message is preferred, because it usually says
                            // more than the wrapper's.
                            string exceptionMessage = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                            MessageBox.Show("Exception while calculating functional signature",
                                exceptionMessage, "Exception", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                        // Success is returned even when the calculation threw, since the error has
                        // already been shown to the user.
                        result.ReturnCode = CommandReturnCodes.Execute_Success;
                        return result;
                    }
                }
            }

            MessageBox.Show("Could not calculate functional signature",
                "The currently selected object is not a valid object for calculating a functional signature.",
                "Exception", MessageBoxButtons.OK, MessageBoxIcon.Error);
            result.ReturnCode = CommandReturnCodes.Execute_Failure;
            return result;
        }

        /// <summary>
        /// Checks, if PackageContainer can be found in a Cpu.
        /// </summary>
        /// <param name="command"></param>
        /// <returns></returns>
        [UsedImplicitly]
        public CommandResult CheckForPackageContainer1500(ICommand command)
        {
            var retCode = CommandReturnCodes.Execute_Success;
            try
            {
                if (command.CommandObjects == null || command.CommandObjects.Count == 0)
                {
                    return new CommandResult(retCode);
                }

                // Each command object is handled on its own, so a selection of several objects can
                // show several message boxes.
                foreach (var commandObject in command.CommandObjects)
                {
                    if (commandObject is ICoreObject item)
                    {
                        // Only a project node is accepted; any other object gets a warning, and
                        // the return code stays success.
                        if (!item.GetObjectType().IsTypeOf(typeof(Siemens.Automation.DomainModel.ProjectData)))
                        {
                            MessageBox.Show(@"Bitte Projektknoten auswählen!", string.Empty,
                                @"Fehlerhafte Auswahl für PackageContainer-Check", MessageBoxButtons.OK,
                                MessageBoxIcon.Warning);
                        }
                        else
                        {
                            var stringBuilder = new StringBuilder();
                            // Names of all CPUs under the project whose safety program holds the
                            // container are collected, one per line.
                            foreach (var failsafeCpu in GetCpusFromSelectedObject(item))
                            {
                                if (CpuContainsPackageContainer(failsafeCpu))
                                {
                                    stringBuilder.AppendLine(failsafeCpu.Name);
                                }
                            }

                            if (stringBuilder.Length > 0)
                            {
                                MessageBox.Show("PackageContainer 1500 is assigned to the following CPUs:",
                                    stringBuilder.ToString(),
                                    "Check of PackageContainer", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                            else
                            {
                                MessageBox.Show("PackageContainer 1500 is not assigned to any CPU of the current project!",
                                    string.Empty,
                                    "Check of PackageContainer", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            }
                            retCode = CommandReturnCodes.Execute_Success;
                        }                        
                    }
                }
            }
            catch (OperationCanceledException)
            {
                retCode = CommandReturnCodes.Execute_Cancel;
            }
            catch (Exception exception)
            {
                retCode = CommandReturnCodes.Execute_FatalError;
                MessageBox.Show("Rolling back changes. Exception message", exception.Message, "Exception", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            return new CommandResult(retCode);
        }

        [UsedImplicitly]
        public CommandResult CopySafetyBlocksToStandardPLCAndConvertToStandardBlocks(ICommand command)
        {
            var result = new CommandResult { ReturnCode = CommandReturnCodes.Execute_Success };

            // Maps each F-language to its standard counterpart; LAD maps to itself. A block in a
            // language missing from this map makes the indexer below throw KeyNotFoundException.
            var mapLanguagesFromFToNFs = new Dictionary<ProgrammingLanguage, ProgrammingLanguage>
            {
                { ProgrammingLanguage.F_FBD, ProgrammingLanguage.FBD},
                { ProgrammingLanguage.F_STL, ProgrammingLanguage.STL},
                { ProgrammingLanguage.BrivobexFailsafe, ProgrammingLanguage.Brivobex},
                { ProgrammingLanguage.LAD, ProgrammingLanguage.LAD}
            };     

            if (IsCommandObjectValid(command.CommandObjects, out IFCpu fCpu))
            {
                IUnspecificCpu unspecificCpu;
                // The target is the first controller in the project that cannot be wrapped as a
                // fail-safe CPU, that is, a standard PLC.
                using (var coreObjectCollection = CommonUtilities.GetAllCoreObjectsOfType(S7ControllerTargetData.TypeId, CoreContext))
                {
                    var firstNonSaftyCpuOfProject = coreObjectCollection.ToArray().FirstOrDefault(t => !FailsafeObjectFactory.TryCreate(t, out IFCpu _));

                    if (firstNonSaftyCpuOfProject == null)
                    {
                        // This exception is not caught here, so it reaches the caller.
                        throw new InvalidOperationException("There is not standard plc inside the current project.");
                    }

                    // The wrapper is created while the collection is still open, before the using
                    // block disposes it.
                    unspecificCpu = FailsafeObjectFactory.Create<IUnspecificCpu>(firstNonSaftyCpuOfProject);
                }
                
                // Copies the F-CPU's program block folder into the standard CPU's program block
                // folder.
                CopyCutPasteCommandExecution.CopyAndPasteBlocksWithCommand(unspecificCpu.ProgamBlockFolder, command.WorkingContext, fCpu.ProgamBlockFolder);

                // The compiler-generated blocks found under the standard CPU's folder are cut and
                // pasted with that same program block folder as target.
                CopyCutPasteCommandExecution.CutAndPasteBlocksWithCommand(unspecificCpu.ProgamBlockFolder, command.WorkingContext, DetermineCompilerBlocks(unspecificCpu.ProgamBlockFolder));

                // Every block under the standard CPU that still wraps as an F-block has its
                // language changed. Know-how protection is removed before the language change.
                foreach (var target in unspecificCpu.ProgamBlockFolder.BlocksDeep.OfType<IFBlock>())
                {
                    if (target.IsKnowHowProtected)
                    {
                        RemoveKHPFromBlock(target);
                    }
                    ChangeBlockLanguageAndToogleSafetySubType(target, mapLanguagesFromFToNFs[target.Language]);
                }
            }

            return result;
        }

        [UsedImplicitly]
        public CommandResult CopyBlocksToProgramBlocksFolder(ICommand command) => ExecuteForFBlocks(t => CopyBlocksToProgramBlocksFolder(t, command), command);

        /// <summary>
        /// Blocks are grouped by their CPU so each goes into its own CPU's program block folder,
        /// with one paste command per CPU.
        /// </summary>
        private void CopyBlocksToProgramBlocksFolder(IFBlock[] fBlocks, ICommand command)
        {
            var context = command.WorkingContext;
            foreach (var item in fBlocks.GroupBy(t => t.FCpu).ToDictionary(x => x.Key, x => x.ToList()))
            {
                CopyCutPasteCommandExecution.CopyAndPasteBlocksWithCommand(item.Key.ProgamBlockFolder, context, item.Value.ToArray());
            }
        }

        [UsedImplicitly]
        public CommandResult MoveBlocksToProgramBlocksFolderUiLess(ICommand command) => ExecuteForFBlocks(MoveBlocksToProgramBlocksFolderUiLess, command);
        /// <summary>
        /// Same grouping as the copy, but the blocks are moved without a command.
        /// </summary>
        private void MoveBlocksToProgramBlocksFolderUiLess(IFBlock[] fBlocks)
        {
            foreach (var item in fBlocks.GroupBy(t => t.FCpu).ToDictionary(x => x.Key, x => x.ToList()))
            {
                CopyCutPasteCommandExecution.MoveBlockWithoutCommand(item.Key.ProgamBlockFolder, item.Value.ToArray());
            }
        }

        [UsedImplicitly]
        public CommandResult CreateTestProjectEnumList(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            var commandResult = new CommandResult { ReturnCode = CommandReturnCodes.Execute_Success };

            // The version-control workspace resolves the local folder; the search then covers all
            // of its subfolders.
            string path = GetLocalPath("$/TIA/dev/TM5_SPL_Safety/src/S7F");
            var fileNames = new List<string>();
            // The "*.ap*" pattern matches any file whose extension starts with "ap"; equal names
            // from different folders are all kept.
            foreach (var file in new System.IO.DirectoryInfo(path).GetFiles("*.ap*", System.IO.SearchOption.AllDirectories))
            {
                fileNames.Add(file.Name);
            }

            // The output file is overwritten on each run.
            using (var sw = new System.IO.StreamWriter(@"C:\temp\enums.txt"))
            {
                // Sorting uses the full file names, but each line gets the name without its
                // extension, followed by a comma.
                fileNames.Sort();
                fileNames.ForEach(t => sw.WriteLine("{0},", System.IO.Path.GetFileNameWithoutExtension(t)));
            }

            MessageBox.Show("The enumeration creation was successful", @"The result was stored at C:\temp\enums.txt", "Creation successful", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            return commandResult;
        }

        [UsedImplicitly]
        public CommandResult EnableUserVisibleDataMembers(ICommand command)
        {
            var retCode = CommandReturnCodes.Execute_Success;

            try
            {
                // An empty command returns success without touching any block.
                if (command.CommandObjects == null || command.CommandObjects.Count == 0) return new CommandResult(retCode);


                var failsafeBlocks = EnumerateBlocksInCommand<IFBlock>(command);

                foreach (var failsafeBlock in failsafeBlocks.ToList())
                {
                    // Only the direct children of the block interface are visited.
                    var dataMembersOfBlockInterface = failsafeBlock.BlockInterface.Children;

                    // Only members that are not yet visible are written to.
                    foreach (var dataMember in dataMembersOfBlockInterface.Where(t => !t.IsUserVisible))
                    {
                        dataMember.IsUserVisible = true;
                    }
                }

                retCode = CommandReturnCodes.Execute_Success;
            }
            catch (Exception exception)
            {
                retCode = CommandReturnCodes.Execute_FatalError;
                MessageBox.Show("Rolling back changes. Exception message", exception.Message, "Exception", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            return new CommandResult(retCode);
        }

        /// <summary>
        /// This method will be invoked by the PLC Inspector in order to open the script
        /// based sequence editor for a given OB.
        /// </summary>
        /// <param name="command">The command holding the FOB object.</param>
        /// <returns>A command result object denoting the command's execution outcome.</returns>
        [UsedImplicitly]
        public CommandResult OpenFOB_SPL_editor(ICommand command)
        {
            // Stays success when no object matches, so a selection without a safety OB still
            // reports success.
            CommandReturnCodes returnCode = CommandReturnCodes.Execute_Success;

            if (command.CommandObjects != null && command.CommandObjects.Count != 0)
            {
                foreach (var commandObject in command.CommandObjects)
                {
                    if (commandObject is ICoreObject item)
                    {
                        // TRef objects are skipped.
                        if (!item.IsTRef)
                        {
                            IFObject fObject = FailsafeObjectFactory.Create<IFObject>(item);

                            // The editor is opened only for the cyclic-interrupt, program-cycle
                            // and synchronous-cycle safety OB subtypes.
                            if (CommonUtilities.GetSubtype(fObject).Equals("OB.CyclicInterrupt.Safety") ||
                                CommonUtilities.GetSubtype(fObject).Equals("OB.ProgramCycle.Safety") ||
                                CommonUtilities.GetSubtype(fObject).Equals("OB.SynchronousCycle.Safety"))
                            {

                                var processor = command.WorkingContext.DlcManager.Load(Dlcs.CommandProcessor) as ICommandProcessor;
                                // If the command processor cannot be loaded, the object is skipped
                                // silently.
                                if (processor != null)
                                {
                                    var argList = new ArrayList { item };

                                    ICommand cmd = processor.CreateCommand("S7FP.EditFOBObject", argList);
                                    cmd.Arguments.Add("GenericBrowser.ID", "ProjectNavigator");
                                    // The editor command is marked as not being a transaction
                                    // boundary; by default it would be one.
                                    cmd.Arguments.Add("IsTransactionBoundary.ID", false); //for the command itself (default true)
                                    cmd.Arguments.Add("AccessProtectionFCommand", 1);
                                    cmd.Arguments.Add("ViewId", "Siemens.Automation.FrameApplication.Navigation.Device.Tree"); //Hiermit wird der editor in den ProjectTree docked.
                                    cmd.ContextObject = item;
                                    cmd.WorkingContext = command.WorkingContext;
                                    cmd = processor.Execute(cmd);
                                    // With several matching objects, the return code of the last
                                    // editor command wins.
                                    returnCode = cmd.CommandResult.ReturnCode;
                                }
                            }
                        }
                    }
                }
            }

            return new CommandResult(returnCode);
        }

        [UsedImplicitly]
        public CommandResult SetOnlySymbolicAccessToTrue(ICommand command)
        {
            var opCode = CommandReturnCodes.Execute_Success;

            try
            {
                // An empty command returns success.
                if (command.CommandObjects == null || command.CommandObjects.Count == 0) return new CommandResult(opCode);


                foreach (var failsafeBlock in EnumerateBlocksInCommand<IOfflineBlockBase>(command))
                {
                    // Blocks that already have only symbolic access are skipped, so only blocks
                    // that need the change are written.
                    if (failsafeBlock.OnlySymbolicAccess) continue;

                    failsafeBlock.OnlySymbolicAccess = true;
                }
            }
            catch (Exception exception)
            {
                // The error is shown and reported as a fatal error so the caller can roll back.
                opCode = CommandReturnCodes.Execute_FatalError;
                MessageBox.Show("Exception message", exception.Message, "Exception", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            return new CommandResult(opCode);

        }

        [UsedImplicitly]
        public CommandResult RepairDriverIDBNames(ICommand command)
        {
            var commandResult = new CommandResult { ReturnCode = CommandReturnCodes.Execute_Success };

            // Always reports success; exceptions from the driver service pass to the caller.
            var cpus = GetCommandObjects<IFCpu>(command);
            foreach (var fCpu in cpus)
            {
                foreach (var module in fCpu.FModules)
                {
                    // The driver service is resolved again for every module, and each fail-safe
                    // module of each selected CPU is repaired in turn.
                    Resolve<IFDriverService>().RepairPeripheryInstanceDataBlockName(fCpu, module);
                }
            }

            return commandResult;
        }
        #endregion

        /// <summary>
        /// Gives each block of the class in the CPU's program block folder that shares its number with a block found
        /// before it the lowest number no block of that class has; the first of each number keeps it.
        /// </summary>
        private static void RearrangeBlockNumbers(IFCpu fCpu, BlockClass blockClass)
        {
            // Gets, through the Add calls in the query below, every number used by a block of this
            // class.
            var usedNumbers = new HashSet<int>();
            // Add returns false for a number already seen, so the first block with a number is
            // left out and only later duplicates remain. ToList runs the whole query before any
            // renumbering, so usedNumbers holds every existing number first.
            var blocksWithTakenNumber = fCpu.ProgamBlockFolder.BlocksDeep.Where(t => t.BlockType == blockClass)
                .Where(t => !usedNumbers.Add(t.BlockNumber)).ToList();
            // Not reset between blocks, so the search never tests a number twice. Example: numbers
            // 1, 1, 2, 5 leave one duplicate; 1 and 2 are taken, so it gets 3. A second duplicate
            // would get 4.
            var freeNumber = 1;
            foreach (var block in blocksWithTakenNumber)
            {
                while (!usedNumbers.Add(freeNumber))
                {
                    freeNumber++;
                }

                // The number given out is already in the set, so no two duplicates can get the
                // same one.
                block.BlockNumber = freeNumber;
            }
        }

        /// <summary>
        /// True when the package container of the fail-safe option for S7-1500 is assigned to the CPU's safety program.
        /// </summary>
        private static bool CpuContainsPackageContainer(IFCpu fCpu)
        {
            // The service is read from the CPU's fail-safe program; if the program has no such
            // service, the CPU counts as not having the container.
            var packageContainerSupport = FomServiceExtraction.GetServiceOf<Siemens.Automation.CommonServices.ReleaseManagement.IPackageContainerSupport>(fCpu.FailsafeProgram);
            return packageContainerSupport != null &&
                   packageContainerSupport.Any(t => t.Name == F_Strings.CommonConstants.FailsafePackageContainerOptionPlus1500);
        }

        /// <summary>
        /// The blocks in the folder (and its subfolders) that the safety compiler generated.
        /// </summary>
        private static IFBlock[] DetermineCompilerBlocks(IFolder folder)
        {
            // Subfolders are searched as well; blocks of any other origin are left out.
            return folder.FailsafeBlocksDeep
                .Where(t => t.FBlockExtension.Origin == Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions.BlockOrigin.CompilerGenerated)
                .ToArray();
        }

        /// <summary>
        /// Changes the block's language and switches its safety subtype over: the F-block becomes a standard block.
        /// </summary>
        private static void ChangeBlockLanguageAndToogleSafetySubType(IFBlock fBlock, ProgrammingLanguage programmingLanguage)
        {
            // The model's languages carry the numbers of the block handling's, so the cast keeps the language.
            new Siemens.Welrator.Safety.Utilities.Common.ChangeBlockLanguage().ChangeLanguage(fBlock.ExtractEncapsulatedCoreObject(),
                (Siemens.Welrator.Lang.Model.Blocks.ProgrammingLanguage)programmingLanguage, subtypeSafety: false);
        }

        /// <summary>
        /// The local folder the version-control workspace maps the server path to.
        /// </summary>
        private static string GetLocalPath(string serverPath)
        {
            // The file access object is disposed once the path has been read.
            using (var fileAccess = Siemens.Automation.Tfs.Utility.TfsFileFactory.CreateTfsFileAccess())
            {
                return fileAccess.GetLocalPath(serverPath);
            }
        }
    }
}
