/*
 * Provides diagnostic and editing commands for the fail-safe object model. Each command takes the
 * objects selected in the command, converts them with FailsafeObjectFactory, and then either
 * reports state in a message box or scrollable dialog or changes it. The report commands (call
 * tree, F-modules, objects from last compile) collect text in a StringBuilder and show it once,
 * either per object or per command. The editing commands change block identity, name, number and
 * used state, raise hardware signature counters, remove a package container or mark UDTs as
 * fail-safe compliant. The two signature writes are wrapped in a suspend and resume of the
 * consistency check listener. Several commands catch exceptions and show them in a warning box
 * instead of passing them on.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;

using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.ReleaseManagement;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.UI.Controls;

using Siemens.Welrator.HwConfiguration.Basics.Basics;

using Siemens.Welrator.Lang.BlockInterface.Model;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.Model;

using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Structure;
using Siemens.Welrator.PlcLanguages.Structure.Controller.SetupMode;

using Siemens.Welrator.Safety.Compiler.FCpu.ConsistencyCheckService;
using Siemens.Welrator.Safety.FPlugin.Forms;
using Siemens.Welrator.Safety.FPlugin.ReleaseManagement;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.ConsistencyCheckService;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.BlockInterface;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.FCpuExtensions;
using Siemens.Welrator.Safety.Interface.InternalQuality.Annotations;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.Model;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical;
using Siemens.Welrator.Safety.Utilities.BusinessLogic;
using Siemens.Welrator.Safety.Utilities.UI;

using MessageBox = Siemens.Automation.UI.Controls.MessageBox;
using MessageBoxButtons = Siemens.Automation.UI.Controls.MessageBoxButtons;
using MessageBoxIcon = Siemens.Automation.UI.Controls.MessageBoxIcon;


namespace Siemens.Welrator.Safety.FPlugin.Integration.Invocation
{
    internal partial class MethodInvocation : AbstractDlc, IFailsafeFaultInsertionTest
    {
        /// <summary>
        /// Get callTree of fblock
        /// </summary>
        [UsedImplicitly]
        public CommandResult FOM_Get_CallTree(ICommand command)
        {
            // The outer catch covers enumerating CommandObjects itself. Failures for a single
            // object are handled by the inner try, so one bad object does not stop the remaining
            // ones.
            try
            {
                // A null or empty selection does nothing, and the method still returns Ok.
                if (command.CommandObjects != null && command.CommandObjects.Count > 0)
                {
                    foreach (var commandObject in command.CommandObjects)
                    {
                        // Entries that are not ICoreObject are skipped silently.
                        var coreObject = commandObject as ICoreObject;
                        if (coreObject != null)
                        {
                            try
                            {
                                // One builder is reused for two dialogs: first the block's own
                                // references, then the call tree.
                                var message = new StringBuilder();
                                IFRuntimegroup runtimeGroup = null;
                                // The runtime group is resolved in this order: the selected code
                                // block's CPU, then a selected CPU, then the CPU of a selected
                                // program folder. Only a code block also gets the reference
                                // listing.
                                if (FailsafeObjectFactory.TryCreate(coreObject, out IFCodeBlock obj))
                                {
                                    // Only the first runtime group is used. ElementAt(0) throws on
                                    // an empty collection, and the inner catch turns that into a
                                    // warning box for this object.
                                    runtimeGroup = obj.FCpu.FailsafeProgram.Runtimegroups.ElementAt(0);
                                    // These are the references used by this block with
                                    // BlockReferenceType.Call, not the whole tree. One block of
                                    // text is written per reference.
                                    var referencesFromObj = obj.UsedReferences(BlockReferenceType.Call, false);
                                    message.AppendLine("All BlockReferences: ");
                                    foreach (var reference in referencesFromObj)
                                    {
                                        message.AppendLine("CallName: " + reference.Name);
                                        // A reference can match more than one of the three type
                                        // checks, and each match adds its own lines.
                                        if (reference is IFCodeBlockReference)
                                        {
                                            message.AppendLine("CalledCodeBlock: " + (reference as IFCodeBlockReference)?.CodeBlock.BlockName);
                                        }

                                        if (reference is IFDataBlockReference)
                                        {
                                            message.AppendLine("CalledDataBlock: " + (reference as IFDataBlockReference)?.DataBlock.BlockName);
                                        }

                                        if (reference is IFInstructionReference)
                                        {
                                            message.AppendLine("InstructionCall: " + reference.Name);
                                            // The three counts come from the instruction's derived
                                            // coded, plain and F blocks.
                                            message.AppendLine("FCodedBlocks.Count: " + (reference as IFInstructionReference)?.DerivedCodedBlocks.Count());
                                            message.AppendLine("FPlainBlocks.Count: " + (reference as IFInstructionReference)?.DerivedFPlainBlocks.Count());
                                            message.AppendLine("FBlocks.Count: " + (reference as IFInstructionReference)?.DerivedFBlocks.Count());
                                        }

                                        message.AppendLine("---------------------");
                                    }

                                    // This first dialog appears only for code blocks, before the
                                    // call tree dialog.
                                    MessageBox.Show(message.ToString());
                                }
                                else
                                {
                                    if (FailsafeObjectFactory.TryCreate(coreObject, out IFCpu cpu))
                                    {
                                        runtimeGroup = cpu.FailsafeProgram.Runtimegroups.ElementAt(0);
                                    }
                                    else
                                    {
                                        if (FailsafeObjectFactory.TryCreate(coreObject, out IProgramFolder programFolder))
                                        {
                                            runtimeGroup = FailsafeObjectFactory.Create<IFCpu>(programFolder.Cpu)
                                                                                .FailsafeProgram.Runtimegroups.ElementAt(0);
                                        }
                                    }
                                }

                                // The tree builder is loaded through the DLC manager on every
                                // call, and the plain tree is built for the runtime group picked
                                // above.
                                var treeBuilder = (ITreeBuilder)WorkingContext.DlcManager.Load(Dlcs.TreeBuilderService);
                                var callTree = treeBuilder.GetPlainTree(runtimeGroup);
                                // Clears the builder so that the call tree dialog does not repeat
                                // the reference listing shown before.
                                message = message.Remove(0, message.Length);
                                message.AppendLine("Call Tree: ");
                                foreach (var leaf in callTree.GetAllCodeBlocks())
                                {
                                    message.AppendLine("Call: " + leaf.PlainName);
                                }

                                message.AppendLine("---------------------");
                                foreach (var idb in callTree.GetAllInstanceDbs())
                                {
                                    message.AppendLine("Used Idb: " + idb.Name);
                                }

                                message.AppendLine("---------------------");
                                foreach (var sdb in callTree.GetAllSharedDbs())
                                {
                                    message.AppendLine("Used Shared: " + sdb.Name);
                                }

                                // Plain blocks follow the shared DBs with no separator line
                                // between them.
                                foreach (var plain in callTree.GetAllPlainBlocks())
                                {
                                    message.AppendLine("Used Plain: " + plain.Name);
                                }

                                MessageBox.Show(message.ToString());
                            }
                            catch (Exception ex)
                            {
                                // Each failing object gets its own warning, then the loop goes on
                                // with the next selected object.
                                MessageBox.Show("Exception message", ex.Message, "Exception", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Exception message", ex.Message, "Exception", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

            // The result is Ok whatever happened, including when exceptions were shown.
            return new CommandResult(CommandReturnCodes.Ok);
        }

        /// <summary>
        /// Get all FModules for FCPU - Reload all from CORE/HwcnObjects
        /// </summary>
        [UsedImplicitly]
        public CommandResult FOM_Reload_Get_All_FModules(ICommand command)
        {
            // Passes true so that every F-module is reloaded from the hardware configuration
            // before it is printed.
            return FomGetAllFModules(command, true);
        }

        /// <summary>
        /// Allows setting important block properties manually
        /// </summary>
        [UsedImplicitly]
        public CommandResult SetBlockProperties(ICommand command)
        {
            // Stays None when there is no selection. It becomes Ok after all blocks are processed,
            // Aborted when a dialog is cancelled, and Abort on any other exception.
            CommandReturnCodes commandResult = CommandReturnCodes.None;
            var info = new StringBuilder();

            info.AppendLine("Block Identities:");

            try
            {
                if (command.CommandObjects != null && command.CommandObjects.Count > 0)
                {
                    // For each block, the identity is printed first and then the properties dialog
                    // opens. Blocks already changed stay changed if a later block throws.
                    foreach (var block in EnumerateBlocksInCommand<IFBlock>(command))
                    {
                        PrintBlockIdentityInformation(block, info);
                        ChangeBlockProperties(block, info);
                    }

                    commandResult = CommandReturnCodes.Ok;
                }
            }
            catch (OperationCanceledException)
            {
                // Thrown by ChangeBlockProperties when the user picks Abort. This ends the loop,
                // so the remaining blocks are not offered.
                commandResult = CommandReturnCodes.Aborted;
            }
            catch (Exception ex)
            {
                commandResult = CommandReturnCodes.Abort;
                // The message text says changes are rolled back, but this method itself only sets
                // the Abort code and records the exception text.
                MessageBox.Show("Rolling back changes. Exception message", ex.Message, "Exception", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                info.AppendLine("Error: " + ex);
            }

            // The collected identity report is shown in every case, including after cancellation
            // or error.
            ShowScrollableDialog(info, true);

            return new CommandResult(commandResult);
        }


        [UsedImplicitly]
        public CommandResult GetAllObjectsFromLastCompile(ICommand command)
        {
            var message = new StringBuilder();
            // One section is written per selected F-CPU, and a blank line separates the CPUs.
            foreach (var fcpu in GetCommandObjects<IFCpu>(command))
            {
                message.AppendLine("Objects from last compile for plc:" + fcpu.Name);
                foreach (var objId in fcpu.FailsafeProgram.UsedObjectsFromLastCompile)
                {
                    // The ids of the last compile may refer to objects deleted since then; a null
                    // lookup is reported as such.
                    var coreObject = CoreContext.LookupInstance(objId);
                    if (coreObject != null)
                    {
                        // Only UDTs and F-modules are listed. Other object types that resolve are
                        // left out without any line.
                        if (FailsafeObjectFactory.TryCreate(coreObject, out IUdt udt))
                        {
                            message.AppendLine($"Udt: {udt.Name}, IsFailsafeCompliant:{udt.IsFailsafeCompliant}");
                        }
                        else if (FailsafeObjectFactory.TryCreate(coreObject, out IFModule fmodule))
                        {
                            message.AppendLine($"FModule: {fmodule.Name}");
                        }
                    }
                    else
                    {
                        message.AppendLine($"{objId}, Object already deleted!");
                    }
                }

                message.AppendLine();
            }

            ShowScrollableDialog(message, true);

            return new CommandResult(CommandReturnCodes.Ok);
        }

        /// <summary>
        /// Sets the Shs actual counter to an unexpected value
        /// </summary>
        /// <report name="[##BREAKING - UPDATE] Define and implement a methodology how to implement SELE statements"  number="#-15924" tracker="MYX" />
        /// <report name="HT220957: Define and implement methodology how to write SELEs"  number="HT#-220957" tracker="RQM" />
        [UsedImplicitly]
        public CommandResult SetShsActualToUnexpectedValue(ICommand command)
        {
            var commandResult = CommandReturnCodes.None;

            // TreeView is only allowed to have one object selected - Therefore we can take the first one
            if (IsCommandObjectValid(command.CommandObjects, out IFCpu cpu))
            {
                var consistencyCheckService = ServiceContainer.Resolve<IConsistencyCheckService>();
                // Holds the consistency check listener while the signature changes, then releases
                // it right after the write.
                ConsistencyCheckUtilities.SuspendListener(consistencyCheckService, cpu);
                // Increments the actual signature by one, e.g. 41 becomes 42, so it no longer
                // equals the stored value.
                cpu.SystemHardwareSignatureActual = cpu.SystemHardwareSignatureActual + 1;
                ConsistencyCheckUtilities.ResumeListener(consistencyCheckService, cpu);

                commandResult = CommandReturnCodes.Ok;
            }

            return new CommandResult(commandResult);
        }

        /// <summary>
        /// Sets the Shs expected counter to an unexpected value
        /// </summary>
        /// <report name="[##BREAKING - UPDATE] Define and implement a methodology how to implement SELE statements"  number="#-15924" tracker="MYX" />
        /// <report name="HT220957: Define and implement methodology how to write SELEs"  number="HT#-220957" tracker="RQM" />
        [UsedImplicitly]
        public CommandResult SetShsExpectedToUnexpectedValue(ICommand command)
        {
            var returnCode = CommandReturnCodes.None;
            // Without a valid single F-CPU selection the return code stays None.
            if (IsCommandObjectValid(command.CommandObjects, out IFCpu cpu))
            {
                var hwcnBasicsFacade = ServiceContainer.Resolve<IHwcnBasicsFacade>();
                // The first command object is taken as the CPU's core object to reach its hardware
                // configuration object.
                var coreObject = (ICoreObject)command.CommandObjects[0];
                var configBase = hwcnBasicsFacade.GetConfigObject(coreObject);

                var consistencyCheckService = ServiceContainer.Resolve<IConsistencyCheckService>();
                // The expected value is written as a raw attribute on the configuration object,
                // not through an IFCpu property. The listener is suspended around that write.
                ConsistencyCheckUtilities.SuspendListener(consistencyCheckService, cpu);
                ((IConfigObject)configBase).AttributeAccess.SetAnyAttribute("Failsafe_SafetyHardwareSignatureExpected", cpu.SystemHardwareSignatureExpected + 1);
                ConsistencyCheckUtilities.ResumeListener(consistencyCheckService, cpu);

                returnCode = CommandReturnCodes.Ok;
            }

            return new CommandResult(returnCode);
        }

        private CommandResult FomGetAllFModules(ICommand command, bool reloadFromHwcn)
        {
            // This follows the same two-level error handling as the call tree command: a
            // per-object catch inside, a catch for the enumeration outside.
            try
            {
                if (command.CommandObjects != null && command.CommandObjects.Count > 0)
                {
                    foreach (var commandObject in command.CommandObjects)
                    {
                        var coreObject = commandObject as ICoreObject;
                        if (coreObject != null)
                        {
                            try
                            {
                                var message = new StringBuilder();
                                // A selected object that is not an F-CPU still gets a dialog,
                                // which only states that no F-CPU was selected.
                                if (!FailsafeObjectFactory.TryCreate(coreObject, out IFCpu cpu))
                                {
                                    message.AppendLine("No Fcpu selected!");
                                }
                                else
                                {
                                    foreach (var fmodule in cpu.FModules)
                                    {
                                        // With reloadFromHwcn false the data already in memory is
                                        // printed; with true each module is refreshed first.
                                        if (reloadFromHwcn)
                                        {
                                            fmodule.ReloadFromHwcn();
                                        }

                                        // The module is printed first, then its module
                                        // information, data structure, address logic and every
                                        // channel, and a hash line separates the modules.
                                        AppendTo(message, fmodule);
                                        AppendTo(message, fmodule.ModuleInformation);
                                        AppendTo(message, fmodule.DataStructure);
                                        AppendTo(message, fmodule.AddressLogic);
                                        foreach (var channel in fmodule.FChannels)
                                        {
                                            AppendTo(message, channel);
                                        }

                                        message.AppendLine("##############################################" + Environment.NewLine);
                                    }
                                }

                                // One dialog is shown per selected object.
                                ShowScrollableDialog(message, true);
                            }
                            catch (Exception ex)
                            {
                                MessageBox.Show("Exception message", ex.Message, "Exception", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Exception message", ex.Message, "Exception", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

            return new CommandResult(CommandReturnCodes.Ok);
        }

        /// <summary>
        /// Returns the interface of the first selected core object that converts to an IFBlock. A
        /// failed conversion shows a warning and moves on to the next object, and if none converts
        /// the result is null.
        /// </summary>
        private IBlockInterface GetFOMBlockInterface(ICommand command)
        {
            if (command.CommandObjects != null && command.CommandObjects.Count > 0)
            {
                foreach (var commandObject in command.CommandObjects)
                {
                    var coreObject = commandObject as ICoreObject;
                    if (coreObject != null)
                    {
                        try
                        {
                            var fblock = FailsafeObjectFactory.Create<IFBlock>(coreObject);
                            return fblock.BlockInterface;
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show("Exception message", ex.Message, "Exception", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }
                    }
                }
            }

            return null;
        }

        private void ChangeBlockProperties(IFBlock block, StringBuilder message)
        {
            // Classic CPUs are not edited; only a note is written for the block.
            if (block.FCpu.TypeInformation.IsClassic)
            {
                message.AppendLine("Skipped (Classic).");
                return;
            }

            // Only one case repeats the dialog for the same block: reading the entered identity
            // throws InvalidOperationException. Every other result ends with break or an
            // exception.
            while (true)
            {
                // The identity storage is used both to prefill the dialog and to serialize the
                // chosen identity.
                var identityStorage = Resolve<IFailsafeBlockIdentityStorage>();
                using (var dialog = new BlockPropertiesChooser())
                {
                    dialog.SetBlock(block);
                    try
                    {
                        // If the stored identity cannot be read, the dialog starts with an
                        // identity where every part is None.
                        dialog.Identity = identityStorage.GetIdentity(block);
                    }
                    catch (Exception)
                    {
                        dialog.Identity = new FBlockIdentity(BlockMainRole.None, BlockOrigin.None, BlockGroup.None, BlockName.None);
                    }

                    var result = dialog.ShowDialog();

                    if (result == DialogResult.Abort)
                    {
                        message.AppendLine("  Aborted.");
                        // The cancellation exception leaves this loop and is caught by
                        // SetBlockProperties, which stops processing the remaining blocks.
                        throw new OperationCanceledException("User stopped.");
                    }

                    if (result == DialogResult.OK)
                    {
                        FBlockIdentity identity;
                        try
                        {
                            // The Identity getter throws InvalidOperationException on invalid
                            // input. The dialog then reopens, prefilled from the storage again.
                            identity = dialog.Identity;
                        }
                        catch (InvalidOperationException)
                        {
                            message.AppendLine("  Error in input.");
                            continue;
                        }

                        message.AppendLine("  Changing to: " + identity);

                        // Name, number and used state are each written only when the dialog value
                        // differs from the block. Each change is logged with its old and new
                        // value.
                        if (dialog.NewBlockName != block.BlockName)
                        {
                            message.AppendLine("  Renaming block form " + block.BlockName + " to " + dialog.NewBlockName);
                            block.SetEntityName(dialog.NewBlockName);
                        }

                        if (dialog.NewBlockNumber != block.BlockNumber)
                        {
                            message.AppendLine("  Renumbering block form " + block.BlockNumber + " to " + dialog.NewBlockNumber);
                            block.BlockNumber = dialog.NewBlockNumber;
                        }

                        if (dialog.UsedInFProgram != block.UsedInFProgram)
                        {
                            message.AppendLine("  Changing used state " + block.UsedInFProgram + " to " + dialog.UsedInFProgram);
                            block.UsedInFProgram = dialog.UsedInFProgram;
                        }

                        // The F-block info object is fetched or created for the block's core
                        // object. The serialized identity is then stored as an unsigned byte array
                        // in its IFBlockInfoExtension attribute set.
                        Resolve<IFomTechnicalCoreObjectsBlFactory>().TryGetOrCreateFBlockInfo(block.ExtractEncapsulatedCoreObject(), out ICoreObject fBlockInfo);
                        var extension = fBlockInfo.GetAttributeSet<IFBlockInfoExtension>();
                        var bytes = identityStorage.SerializeIdentity(identity);
                        extension.FBlockIdentity = new ArrayOfUnsignedBytes(bytes);

                        message.AppendLine("  ok.");
                        break;
                    }

                    // Yes only deletes when the chosen operation is Delete. Both that path and any
                    // other result end up logged as skipped.
                    if (result == DialogResult.Yes && dialog.Operation == SpecialOperations.Delete)
                    {
                        message.AppendLine("  Deleting block...");
                        block.Delete();
                    }

                    message.AppendLine("  Skipped.");
                    break;
                }
            }
        }

        /// <summary>
        /// Writes a header with the block name and absolute name, then the stored identity. A
        /// failing lookup is noted in the text instead of being thrown.
        /// </summary>
        private void PrintBlockIdentityInformation(IFBlock fbBlock, StringBuilder message)
        {
            message.AppendLine("####################################################");
            message.Append(fbBlock.BlockName);
            message.Append("[");
            message.Append(fbBlock.AbsoluteName);
            message.AppendLine("]");
            try
            {
                // The identity is read from the block's encapsulated core object, the same object
                // ChangeBlockProperties uses when it writes the identity.
                var identity = Resolve<IFailsafeBlockIdentityStorage>()
                    .GetIdentity(fbBlock.ExtractEncapsulatedCoreObject());
                message.AppendFormat("->BlockName={0}\r\n  MainRole={1}\r\n  Origin={2}\r\n  Group={3}\r\n",
                                     identity.BlockName,
                                     identity.Role,
                                     identity.Origin,
                                     identity.Group);
            }
            catch (Exception)
            {
                message.AppendLine("  >>> Could not retrieve identity information or extension. <<<");
            }
        }

        /// <report name="HT176569: [OpFm] Remove selected context" number="176569" tracker="RQM"/>
        [UsedImplicitly]
        public CommandResult RemoveSelectedPackageContainer(ICommand command)
        {
            // Nothing is removed unless the user answers Yes to the confirmation.
            if (MessageBox.Show(@"Do you really want to remove a package container?", @"Using a project after removing a package container can result in unattented behaviour. Use of such a project is just useful for RQ analyzing!",
                                @"Removing package container",
                                MessageBoxButtons.YesNo,
                                MessageBoxIcon.Question).MessageBoxDialogResult == MessageBoxDialogResult.Yes)
            {
                // The list of names comes from the package container service. Single at the
                // removal step requires exactly one container with the selected name, otherwise it
                // throws.
                var packageContainers = Resolve<IPackageContainerService>().GetPackageContainers();
                var form = new TfsBranchForm();
                // Ordering by a bool descending puts names containing "Pilot" first and keeps the
                // given order inside each group, e.g. A, Pilot1, B is shown as Pilot1, A, B.
                var selectedContainer =
                    form.ShowDialog(packageContainers.Select(t => t.Name)
                                                     .OrderByDescending(t => t.Contains("Pilot")),
                                    false);

                if (!string.IsNullOrEmpty(selectedContainer))
                {
                    // The chosen container is removed for the selected F-CPUs in turn, and the
                    // command returns Ok on the first CPU where removal succeeds.
                    foreach (var cpu in GetCommandObjects<IFCpu>(command))
                    {
                        if (ReleasemanagementService.RemovePackageContainer(packageContainers.Single(t => t.Name.Equals(selectedContainer)), cpu))
                        {
                            return new CommandResult(CommandReturnCodes.Ok);
                        }
                    }
                }
            }

            // This is reached when the confirmation is declined, no container is chosen, or no CPU
            // removal succeeds, and it returns None.
            MessageBox.Show(@"Failed!", $@"No package container was removed!", @"Removing package container", MessageBoxButtons.OK, MessageBoxIcon.Warning);

            return new CommandResult(CommandReturnCodes.None);
        }


        /// <summary>
        /// Convert an userdatatype to the FUdt - Interface
        /// </summary>
        [UsedImplicitly]
        public CommandResult MakeSelectedUDTasFUDT(ICommand command)
        {
            // Objects whose business logic block is not a user data type pass through without
            // change, and the result is Ok regardless.
            foreach (var coreObject in command.CommandObjects.OfType<ICoreObject>())
            {
                SetAttributeFailsafeCompliant(coreObject);
            }

            return new CommandResult { ReturnCode = CommandReturnCodes.Ok };
        }

        /// <report name="HT215545: compile fails due to exception when UDT had been used before but is not used anymore" number="215545" tracker="RQM"/>
        /// <modul>F_PLUG</modul>
        private void SetAttributeFailsafeCompliant(ICoreObject coreObject)
        {
            // to avoid exceptions where there exist expired blocks inside a declaration file (e.g. after changing from classic to fbd )
            var blockLogic = coreObject.GetBusinessLogicBlock() as IUserDataType;
            // Only user data types are changed; any other core object is left as it is.
            if (null != blockLogic)
            {
                // The ident manager registration with UpdateOnCollision lasts only for the using
                // block, so the attribute write happens while it is active.
                using (blockLogic.IdentManager.Register(IdentManagerRegisterMode.UpdateOnCollision))
                {
                    var failSafe = coreObject.GetAttributeSet<Siemens.Automation.DomainModel.IFailSafe>();
                    failSafe.IsFailsafeCompliant = true;
                }
            }
        }
    }
}
