/*
 * Registers a code block editor's commands in a command container under fixed string ids. The
 * sealed public entry checks its inputs and adds the base provider's commands. It then passes the
 * editor's BlockEditorLogicBase language service to a virtual overload, which adds shock-free
 * download, favourites and two upgrade commands. Last, it adds the call-environment command.
 * Subclasses can extend only through that overload, so the base commands and the call-environment
 * command are registered around whatever it adds.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.BlockEditorFrame.UI.Logic.Editor.Logic;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Commands;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Instruction;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Starter;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Services
{
  public class CodeBlockEditorCommandProvider : EditorCommandProvider
  {
    public sealed override void ProvideEditorCommands(IEditor editor, ICommandContainer commandContainer)
    {
      if (editor == null)
      {
        throw new System.ArgumentNullException("editor");
      }
      if (commandContainer == null)
      {
        throw new System.ArgumentNullException("commandContainer");
      }

      base.ProvideEditorCommands(editor, commandContainer);
      // If the language service is null, the overload throws ArgumentNullException before the
      // call-environment command is added.
      ProvideEditorCommands(editor.GetLanguageService<BlockEditorLogicBase>(), commandContainer);
      commandContainer.Add("IECPL.BlockEditorFrame.ShowFrame.ChangeCallEnvironment", new ChangeCallEnvironment(editor.GetLanguageService<BlockEditorLogicBase>()));
    }

    protected virtual void ProvideEditorCommands(IBlockEditorLogic blockEditorLogic, ICommandContainer commandContainer)
    {
      if (blockEditorLogic == null)
      {
        throw new System.ArgumentNullException("blockEditorLogic");
      }
      if (commandContainer == null)
      {
        throw new System.ArgumentNullException("commandContainer");
      }

      commandContainer.Add("BIS.ShockFree", new ShockFreeDownload(blockEditorLogic));
      commandContainer.Add("IECPL.BlockEditorFrame.FavouritesInEditor", new FavouritesInEditor(blockEditorLogic));
      AddUpgradeProjectCommand(blockEditorLogic, commandContainer);
      AddPlcProgramUpgradeCommand(blockEditorLogic, commandContainer);
    }


    /// <summary>
    /// Fetches the project-compatibility service through the working context's DLC manager.
    /// UpgradeProject is built from that service, a version provider for the block's controller
    /// target, the block kind, whether the block comes from a read-only project, and the editor
    /// mode.
    /// </summary>
    private void AddUpgradeProjectCommand(IBlockEditorLogic blockEditorLogic, ICommandContainer commandContainer)
    {
      var projectCompatibilityService = blockEditorLogic.WorkingContext.DlcManager.LoadByDlcId<Siemens.Automation.CommonServices.ReleaseManagement.IProjectCompatibilityForServicePack>(DlcIds.Platform.CommonServices.ProjectCompatibilityForServicePack);
      var upgradeProject = new UpgradeProject(projectCompatibilityService,
                                              new PlcVersionProvider(blockEditorLogic.CodeBlock.ControllerTarget),
                                              blockEditorLogic.KindOfBlock, IsFromReadonlyProject(blockEditorLogic), blockEditorLogic.EditorMode);
      commandContainer.Add("IECPL.BlockEditorFrame.Instructions.UpgradeProject", upgradeProject);
    }

    /// <summary>
    /// The command target comes from PlcProgramUpgradeFactory, given the block's controller target
    /// and the working context's DLC manager.
    /// </summary>
    private void AddPlcProgramUpgradeCommand(IBlockEditorLogic blockEditorLogic, ICommandContainer commandContainer)
    {
      var coreObject = blockEditorLogic.CodeBlock.ControllerTarget;
      var dlcManager = blockEditorLogic.WorkingContext.DlcManager;
      var commandTarget = PlcProgramUpgradeFactory.CreateInstance(coreObject, dlcManager);
      commandContainer.Add("IECPL.BlockEditorFrame.Instructions.UpgradePlcProgram", commandTarget);
    }

    /// <summary>
    /// Checked on the code block's own core object, not on the controller target that the upgrade
    /// commands use.
    /// </summary>
    private bool IsFromReadonlyProject(IBlockEditorLogic blockEditorLogic)
    {
      return blockEditorLogic.CodeBlock.CoreObject.IsFromReadonlyProject();
    }
  }
}
