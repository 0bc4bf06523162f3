/*
 * Exposes command handlers that act on the blocks selected in a command: assigning and resetting
 * b-signature values, coded interface values, constants and propagation expectations, moving
 * b-signature persistence to and from XML files, renaming b-signatures, and reading or editing a
 * block interface. Most handlers pull typed objects out of the command through GetCommandObjects
 * or EnumerateBlocksInCommand, pass each one to a library service, and return a CommandResult.
 * Renaming runs a fixed sequence for each signature: look up the persisted signature, delete it,
 * rename its constant, then recreate the signature under the new name with the old value. XML
 * export picks a converter by whether the block carries a library extension, while import passes
 * the chosen file to the system library converter. The FOM handlers catch any exception and show
 * its message instead of letting it escape.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.UI.Controls;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Factory;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Factory;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.IdentifierMapping;
using Siemens.Welrator.Safety.FPlugin.Common;
using Siemens.Welrator.Safety.FPlugin.Compile;
using Siemens.Welrator.Safety.FPlugin.Forms;
using Siemens.Welrator.Safety.FPlugin.Library;
using Siemens.Welrator.Safety.FPlugin.Library.Factory;
using Siemens.Welrator.Safety.FPlugin.Library.Hooks;
using Siemens.Welrator.Safety.FPlugin.Library.IdentifierMapping;
using Siemens.Welrator.Safety.FPlugin.Library.Supplement;
using Siemens.Welrator.Safety.FPlugin.Library.Violations.BSignature;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using Siemens.Welrator.Safety.Interface.InternalQuality.Annotations;
using Siemens.Welrator.Safety.Utilities.Common;
using DialogResult = System.Windows.Forms.DialogResult;
using MessageBox = Siemens.Automation.UI.Controls.MessageBox;
using MessageBoxButtons = Siemens.Automation.UI.Controls.MessageBoxButtons;
using MessageBoxIcon = Siemens.Automation.UI.Controls.MessageBoxIcon;

namespace Siemens.Welrator.Safety.FPlugin.Integration.Invocation {
  internal partial class MethodInvocation : AbstractDlc, IFailsafeFaultInsertionTest {
    /// <summary>
    /// Reports Dirty only while the LibraryMigration_UnsafeSignature developer setting is active,
    /// otherwise Clean; the setting is queried on every read, so nothing is cached here.
    /// </summary>
    public FailsafeCompileState GetCompileState {
      get {
        if (IsDeveloperSettingActive(DevelopmentSettings.LibraryMigration_UnsafeSignature)) {
          return FailsafeCompileState.Dirty;
        }
        return FailsafeCompileState.Clean;
      }
    }

    /// <summary>
    /// Asks the resolved factory for a switcher on every call; no switcher is kept in a field.
    /// </summary>
    protected IDevelopmentSettingSwitch CreateDevelopmentSettingSwitcher() {
      return Resolve<IDevelopmentSettingSwitchFactory>().CreateDevelopmentSettingSwitcher();
    }

    [UsedImplicitly]
    public CommandResult AssignBSignatureValuesToUserConstants(ICommand command) {
      IEnumerable<IEngineeringBlock> commandObjects = GetCommandObjects<IEngineeringBlock>(command);
      foreach (IEngineeringBlock item in commandObjects) {
        // A new BSignatureViolationResolver is built per block because it takes that block as an
        // argument; sharing one across the loop would tie it to the first block only.
        LibraryCodedProtection.AssignBSignatureValuesToUserConstants(item, new BSignatureViolationResolver(LibraryPrepareTasks, FailsafeBSignatureFactory, item));
      }
      // Returns code 1 whatever happened in the loop, including when the command held no blocks.
      return new CommandResult((CommandReturnCodes)1);
    }

    [UsedImplicitly]
    public CommandResult AssignCodedInterfaceValues(ICommand command) {
      foreach (IOfflineBlockBase commandObject in GetCommandObjects<IOfflineBlockBase>(command)) {
        LibraryPrepareTasks.AssignCodedInterfaceValues(commandObject);
      }
      return new CommandResult((CommandReturnCodes)1);
    }

    [UsedImplicitly]
    public CommandResult AssignIfConstants(ICommand command) {
      IEnumerable<IEngineeringBlock> commandObjects = GetCommandObjects<IEngineeringBlock>(command);
      foreach (IEngineeringBlock item in commandObjects) {
        // The foreach variable cannot be passed by ref, so it is copied into a local; anything the
        // call writes back into blockP is dropped when the iteration ends.
        IEngineeringBlock blockP = item;
        LibraryPrepareTasks.AssignIfConstantsToBlock(ref blockP);
      }
      return new CommandResult((CommandReturnCodes)1);
    }

    [UsedImplicitly]
    public CommandResult AssignPropagationExpectations(ICommand command) {
      foreach (IOfflineBlockBase commandObject in GetCommandObjects<IOfflineBlockBase>(command)) {
        LibraryPrepareTasks.AssignPropagationExpectations(commandObject);
      }
      return new CommandResult((CommandReturnCodes)1);
    }

    [UsedImplicitly]
    public CommandResult ExportBSignaturePersistence(ICommand command) {
      CommandResult result = new CommandResult();
      // The code starts at 0 and becomes 1 once at least one block was offered for export, whether
      // or not the user then saved a file in the dialog.
      result.ReturnCode = (CommandReturnCodes)0;
      foreach (IOfflineBlockBase commandObject in GetCommandObjects<IOfflineBlockBase>(command)) {
        WritePersistenceToXml(command.WorkingContext, commandObject);
        result.ReturnCode = (CommandReturnCodes)1;
      }
      return result;
    }

    [UsedImplicitly]
    public CommandResult FindBSignatures(ICommand command) {
      CommandResult result = new CommandResult();
      result.ReturnCode = (CommandReturnCodes)0;
      try {
        // The finder form opens only when the command carries objects; with a null or empty list
        // the handler still ends with code 1.
        if (command.CommandObjects != null && command.CommandObjects.Count != 0) {
          BSignatureFinderForm finderForm = new BSignatureFinderForm(EnumerateBlocksInCommand<IOfflineBlockBase>(command), GetBSignatureCollector(command.WorkingContext));
          // Show is modeless, so the handler returns while the form stays open with its own block
          // list and collector.
          finderForm.Show();
        }
      } catch (Exception ex) {
        // Any exception from enumerating blocks, building the collector or opening the form is
        // shown and swallowed, and the code below still becomes 1.
        MessageBox.Show("Exception message", ex.Message, "Exception", (MessageBoxButtons)0, (MessageBoxIcon)1);
      }
      result.ReturnCode = (CommandReturnCodes)1;
      return result;
    }

    [UsedImplicitly]
    public CommandResult ImportBSignaturePersistence(ICommand command) {
      CommandResult result = new CommandResult();
      result.ReturnCode = (CommandReturnCodes)0;
      foreach (IOfflineBlockBase commandObject in GetCommandObjects<IOfflineBlockBase>(command)) {
        // Each block overwrites the code, so with several blocks only the last one's outcome
        // remains: 1 if its file was read, 2 if the dialog was cancelled or the file was missing.
        // With no blocks the code stays 0.
        result.ReturnCode = WriteXmlToPersistence(commandObject) ? (CommandReturnCodes)1 : (CommandReturnCodes)2;
      }
      return result;
    }

    [UsedImplicitly]
    public CommandResult RenameBSignatures(ICommand command) {
      CommandResult result = new CommandResult((CommandReturnCodes)1);
      // The body runs only when IsCommandObjectValid accepts the command objects and yields a
      // block; otherwise code 1 is returned without any dialog.
      if (IsCommandObjectValid<IOfflineBlockBase>(command.CommandObjects, out var commandObject)) {
        // Throws before any dialog opens when the block has no persisted b-signatures, so the
        // exception reaches the caller rather than a message box.
        if (!LibraryCommonTasks.ArePersistedBSignaturesAvailable(commandObject)) {
          throw new InvalidOperationException("There is no coded protection available at the selected block " + commandObject.Name + ".");
        }
        BSignatureNameReplacer bSignatureNameReplacer = new BSignatureNameReplacer();
        IEnumerable<Tuple<string, string>> enumerable = bSignatureNameReplacer.ShowReplaceDialog(Resolve<ILibraryCodedProtectionFactory>().CreateLibraryCodedProtection(), commandObject);
        // A null sequence from the dialog is treated as a cancel and returns code 3, while an
        // empty sequence means the dialog finished with nothing to rename.
        if (enumerable == null) {
          MessageBox.Show("Dialog aborted", "The b-signature name changing was aborted by the user.", "B-signature name changes aborted", (MessageBoxButtons)0, (MessageBoxIcon)4);
          return new CommandResult((CommandReturnCodes)3);
        }
        if (!enumerable.Any()) {
          MessageBox.Show("No names chnaged", "There was no b-signature name changed.", "B-signature name changes", (MessageBoxButtons)0, (MessageBoxIcon)4);
        } else {
          // The returned text holds one "old->new" line per renamed pair, shown as the body of the
          // confirmation box.
          string text = RenameBSignatures(enumerable, commandObject);
          MessageBox.Show("The rename of the following elements were successful", text, "Rename successful", (MessageBoxButtons)0, (MessageBoxIcon)5);
        }
      }
      return result;
    }

    [UsedImplicitly]
    public CommandResult ResetBSignatureValuesInUserConstants(ICommand command) {
      foreach (IOfflineBlockBase commandObject in GetCommandObjects<IOfflineBlockBase>(command)) {
        LibraryCodedProtection.ResetBSignatureValuesInUserConstants(commandObject);
      }
      return new CommandResult((CommandReturnCodes)1);
    }

    [UsedImplicitly]
    public CommandResult ResetTracerValues(ICommand command) {
      foreach (IOfflineBlockBase commandObject in GetCommandObjects<IOfflineBlockBase>(command)) {
        LibraryCodedProtection.ResetTracerValues(commandObject);
      }
      return new CommandResult((CommandReturnCodes)1);
    }

    /// <summary>
    /// Handles the (old name, new name) pairs in the order given. For a pair ("A", "B") it fetches
    /// persisted signature A and constant A, saves A's value, deletes A and renames the constant to
    /// B, then creates signature B holding the saved value. An unknown name throws from
    /// GetBSignature partway through, leaving the pairs before it already renamed.
    /// </summary>
    private string RenameBSignatures(IEnumerable<Tuple<string, string>> changedSignatures, IOfflineBlockBase block) {
      StringBuilder stringBuilder = new StringBuilder();
      ILibraryIdentifierMappingFactory libraryIdentifierMappingFactory = Resolve<ILibraryIdentifierMappingFactory>();
      foreach (Tuple<string, string> changedSignature in changedSignatures) {
        string item = changedSignature.Item1;
        IPersistedBSignature bSignature = GetBSignature(block, libraryIdentifierMappingFactory, item);
        // The constant is looked up by the old name, which has to happen before PrepareBSignature
        // renames it.
        IFDataMember variableByName = block.BlockInterface.Constants.GetVariableByName(item);
        string item2 = changedSignature.Item2;
        // Read here because the next step deletes the signature, and this value is still needed to
        // seed the signature under the new name.
        int bSignatureValue = bSignature.BSignatureValue;
        PrepareBSignature(bSignature, variableByName, item2);
        CreateBSignature(block, libraryIdentifierMappingFactory, variableByName, item2, bSignatureValue);
        stringBuilder.AppendLine(item + "->" + item2);
      }
      return stringBuilder.ToString();
    }

    private void CreateBSignature(IOfflineBlockBase block, ILibraryIdentifierMappingFactory identifierMappingFactory, IFDataMember bSignatureDataMember, string newBSignatureName, int signatureValue) {
      // The mapping is built for the new name, so this returns the signature stored under that
      // name or creates one; the saved value then goes into the constant first and into the
      // signature last, with the failsafe b-signature cache cleared in between.
      IBSignature bSignature = ((IIdentifierMappingToBSignature)identifierMappingFactory.CreateMapping(block, newBSignatureName)).GetOrCreateBSignature();
      bSignatureDataMember.SetValue((object)signatureValue);
      FailsafeBSignatureFactory.GetFailsafeBSignatureCacheFactory().CleanCache();
      ((IPersistedBSignatureChange)bSignature).ChangeBSignatureValue(signatureValue);
    }

    private void PrepareBSignature(IPersistedBSignature bSignature, IFDataMember bSignatureDataMember, string newBSignatureName) {
      // Deleting before renaming means that, between this call and CreateBSignature, neither the
      // old signature nor a constant with the old name exists.
      bSignature.Delete();
      bSignatureDataMember.Name = newBSignatureName;
    }

    private IPersistedBSignature GetBSignature(IOfflineBlockBase block, ILibraryIdentifierMappingFactory identifierMappingFactory, string currentBSignatureName) {
      // Builds a mapping for the current name and throws InvalidOperationException when no
      // persisted signature exists under it.
      if (!((IIdentifierMappingToPersistedBSignature)identifierMappingFactory.CreateMapping(block, currentBSignatureName)).TryGetBSignature(out var bSignature)) {
        throw new InvalidOperationException("No b-signature exist with the name " + currentBSignatureName + ".");
      }
      return bSignature;
    }

    private bool WriteXmlToPersistence(IOfflineBlockBase block) {
      // Single-file XML picker; a cancelled dialog returns false, which the import handler turns
      // into code 2.
      PlatformOpenFileDialog openFileDialog = new PlatformOpenFileDialog {
        Filter = "xml files (*.xml)|*.xml",
        Multiselect = false
      };
      if (openFileDialog.ShowDialog() == DialogResult.OK) {
        return WriteXmlToPersistence(block, openFileDialog.FileName);
      }
      return false;
    }

    private bool WriteXmlToPersistence(IOfflineBlockBase block, string path) {
      // A path that no longer exists returns false instead of throwing.
      if (File.Exists(path)) {
        // The stream is opened with FileMode.Open and read-only access, so the file need not be
        // writable.
        using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read)) {
          // XDocument.Load parses the whole stream, so malformed XML throws out of this method and
          // out of the import handler, which has no catch.
          SystemLibraryCodedProtection.ConvertXmlToPersistence(block, XDocument.Load(stream));
        }
        return true;
      }
      return false;
    }

    private void WritePersistenceToXml(IWorkingContext viewWorkingContext, IOfflineBlockBase block, string fileName) {
      IFBlock fBlock = block as IFBlock;
      // Blocks that are not IFBlock are skipped without notice, so no file is written even though
      // the user picked a name.
      if (fBlock != null) {
        // Blocks whose extension is an IFLibraryBlock are exported from the system library
        // persistence; every other IFBlock goes through a BSignatureCollector built for the given
        // working context.
        XDocument document = ((fBlock.HasBlockExtension && fBlock.FBlockExtension is IFLibraryBlock) ? SystemLibraryCodedProtection.ConvertPersistenceToXml(block) : GetBSignatureCollector(viewWorkingContext).ConvertBSignaturesToXml(block));
        // XDocument.Save creates the file or overwrites one that already exists under that name.
        document.Save(fileName);
      }
    }

    private IBSignatureCollector GetBSignatureCollector(IWorkingContext viewWorkingContext) {
      // A new collector is built on each call from resolved services, the view's working context
      // and the item collectors below.
      return new BSignatureCollector(Resolve<ISupplementCachingFailsafeObjectFactory>(), Resolve<ICompileProxy>(), viewWorkingContext, GetBSignatureItemCollectors());
    }

    private IEnumerable<IBSignatureItemCollector> GetBSignatureItemCollectors() {
      // As an iterator, this creates the three item collectors lazily in this order, and each
      // enumeration of the sequence resolves and creates new instances.
      yield return new BSignatureInterfaceItemCollector(Resolve<IIdentifierMappingFactory>());
      yield return new BSignaturePropagationValueItemCollector(Resolve<IIdentifierMappingFactory>(), Resolve<IPropagationExpectationFactory>());
      yield return new BSignatureInstanceItemCollector(Resolve<IIdentifierMappingFactory>());
    }

    private void WritePersistenceToXml(IWorkingContext viewWorkingContext, IOfflineBlockBase block) {
      SaveFileDialog saveFileDialog = new SaveFileDialog {
        Filter = "xml files (*.xml)|*.xml"
      };
      // Cancelling the save dialog writes nothing and leaves the handler's return code as already
      // set.
      if (saveFileDialog.ShowDialog() == DialogResult.OK) {
        WritePersistenceToXml(viewWorkingContext, block, saveFileDialog.FileName);
      }
    }

    private bool IsDeveloperSettingActive(DevelopmentSettings settings) {
      // Loads the dev-setting DLC from the working context's DlcManager on every query and casts
      // it to IFailsafeDevSetting; an object of another type would raise InvalidCastException.
      return ((IFailsafeDevSetting)base.WorkingContext.DlcManager.Load(Siemens.Welrator.Safety.Interface.Dlcs.DevSettingDispatch)).IsDeveloperSettingActive(settings);
    }

    [UsedImplicitly]
    public CommandResult FOM_BlockInterface_AddVariable(ICommand command) {
      // The null check sits outside the try, so a null command throws to the caller instead of
      // landing in the message box below.
      if ((object)command == null) {
        throw new ArgumentNullException("command");
      }
      try {
        IBlockInterface blockInterface = GetFOMBlockInterface(command);
        // Variables are added only when the interface already has inputs. The names are fixed, so
        // what a second run does with them depends on AddVariable, and any exception it throws is
        // shown by the catch below.
        if (blockInterface.HasInputs) {
          MessageBox.Show("Add xyz1, xyz2 and xyz3");
          blockInterface.AddVariable(VariableDefinition.Create("xyz1", (TypeClass)1, (Section)1, VariableSettings.UserVisible));
          blockInterface.AddVariable(VariableDefinition.Create("xyz2", (TypeClass)5, (Section)1, VariableSettings.UserVisible));
          blockInterface.AddVariable(VariableDefinition.Create("xyz3", (TypeClass)1, (Section)1, VariableSettings.UserVisible));
        }
      } catch (Exception ex) {
        MessageBox.Show("Exception message", ex.Message, "Exception", (MessageBoxButtons)0, (MessageBoxIcon)1);
      }
      return new CommandResult((CommandReturnCodes)1);
    }

    [UsedImplicitly]
    public CommandResult FOM_BlockInterface_DeleteAll(ICommand command) {
      try {
        IBlockInterface blockInterface = GetFOMBlockInterface(command);
        // Clears every variable in every section, whereas the next handler clears only the Inputs
        // section; failures are shown, and code 1 is returned either way.
        blockInterface.DeleteAllVariables();
      } catch (Exception ex) {
        MessageBox.Show("Exception message", ex.Message, "Exception", (MessageBoxButtons)0, (MessageBoxIcon)1);
      }
      return new CommandResult((CommandReturnCodes)1);
    }

    [UsedImplicitly]
    public CommandResult FOM_BlockInterface_DeleteAllInputs(ICommand command) {
      try {
        IBlockInterface blockInterface = GetFOMBlockInterface(command);
        blockInterface.Inputs.DeleteAllVariables();
      } catch (Exception ex) {
        MessageBox.Show("Exception message", ex.Message, "Exception", (MessageBoxButtons)0, (MessageBoxIcon)1);
      }
      return new CommandResult((CommandReturnCodes)1);
    }

    [UsedImplicitly]
    public CommandResult FOM_BlockInterface_ReadAll(ICommand command) {
      try {
        IBlockInterface blockInterface = GetFOMBlockInterface(command);
        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.AppendLine("Block Interface Variables:");
        stringBuilder.AppendLine("-----------");
        // Sections 1 to 6 are checked in that order, and only those present with at least one
        // child are kept, so absent or empty sections print no heading.
        IEnumerable<IInterfaceSection> enumerable = new List<Section> {
          (Section)1,
          (Section)2,
          (Section)3,
          (Section)4,
          (Section)5,
          (Section)6
        }.Where(delegate(Section section) {
          return blockInterface.HasSection(section) && blockInterface.GetInterfaceSection(section).Children.Any();
        }).Select(delegate(Section section) {
          // Looks the section up again because the filter's lookup is not carried into Select. The
          // filter ensures the section is present.
          return blockInterface.HasSection(section) ? blockInterface.GetInterfaceSection(section) : null;
        });
        foreach (IInterfaceSection item in enumerable) {
          // Each kept section prints its Section value as a heading followed by one member name
          // per line.
          stringBuilder.AppendLine($"{item.Section}:");
          foreach (IFDataMember child in ((IContainedMembersBase<IFDataMember>)item).Children) {
            stringBuilder.AppendLine(child.Name);
          }
        }
        MessageBox.Show(stringBuilder.ToString());
      } catch (Exception ex) {
        MessageBox.Show("Exception message", ex.Message, "Exception", (MessageBoxButtons)0, (MessageBoxIcon)1);
      }
      return new CommandResult((CommandReturnCodes)1);
    }

    [UsedImplicitly]
    public CommandResult FOM_Get_All_FBlockIdentityInformation(ICommand command) {
      try {
        // A null or empty object list shows nothing and still returns code 1.
        if (command.CommandObjects != null && command.CommandObjects.Count != 0) {
          StringBuilder stringBuilder = new StringBuilder();
          stringBuilder.AppendLine("Block Identities:");
          IEnumerable<IFBlock> enumerable = EnumerateBlocksInCommand<IFBlock>(command);
          foreach (IFBlock item in enumerable) {
            PrintBlockIdentityInformation(item, stringBuilder);
          }
          // The identities of all blocks are gathered into one builder first, so a single
          // scrollable dialog shows them together.
          ShowScrollableDialog(stringBuilder, true);
        }
      } catch (Exception ex) {
        MessageBox.Show("Exception message", ex.Message, "Exception", (MessageBoxButtons)0, (MessageBoxIcon)1);
      }
      return new CommandResult((CommandReturnCodes)1);
    }

    [UsedImplicitly]
    public CommandResult FOM_Get_All_FModules(ICommand command) {
      // Hands all work, and the result it returns, to FomGetAllFModules with its flag set to
      // false.
      return FomGetAllFModules(command, false);
    }
  }
}
