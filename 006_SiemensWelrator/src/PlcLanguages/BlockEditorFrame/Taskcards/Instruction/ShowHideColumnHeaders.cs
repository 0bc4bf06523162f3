/*
 * Toggles the column-header visibility of the instruction browser by flipping a boolean in the
 * settings service; views that listen to that setting, such as the instruction view, apply the
 * change. The settings service is loaded on first use and then cached. The command creates no undo
 * record and no macro. Its check mark mirrors the current value of the setting.
 */
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Instruction
{
   using System;
   using Siemens.Automation.Basics;
   using Siemens.Automation.CommonServices;
   using Siemens.Automation.CommonServices.SettingsService;
   using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Resources;
   using Siemens.Welrator.PlcLanguages.Utilities;
   using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

   /// <summary>
   /// Shows/Hides the instruction browser column headers.
   /// </summary>
   public class ShowHideColumnHeaders: DlcBase, ICommandTarget
   {
      /// <summary>
      /// Command Identifier for show-hide column headers command.
      /// </summary>
      public const string CommandID = "IECPL.BlockEditorFrame.Instructions.ShowHideColumnHeaders";

      /// <summary>
      /// Settings service setting name for show/hide the instruction browser column header.
      /// </summary>
      public const string ShowColumnHeadersSetting = "Welrator/Lang/Frame/Instructions/ShowColumnHeaders";

      private ISettingsService m_SettingsService;

      /// <summary>
      /// Loaded from the DLC manager on first access and cached for all later calls.
      /// </summary>
      private ISettingsService SettingsService
      {
        get
        {
          if (m_SettingsService == null)
          {
            m_SettingsService = LoadByDlcId<ISettingsService>(DlcIds.Platform.CommonServices.SettingsService); 
          }
          return m_SettingsService;
        }
      }

      CommandResult ICommandTarget.Execute(ICommand command)
      {
         // Reads and writes the same setting, so two executions restore the original value: true
         // becomes false, then true again. The command argument itself is never inspected.
         var visible = !SettingsService.GetValue<bool>(ShowColumnHeadersSetting);
         SettingsService.SetValue<bool>(ShowColumnHeadersSetting, visible);
         return new CommandResult(CommandReturnCodes.Successful);
      }

      bool ICommandTarget.UpdateCommandUI(ICommand command, ICommandUIUpdate updateUI)
      {
         // A null update object throws instead of returning false.
         if (updateUI == null)
         {
            throw new ArgumentNullException(nameof(updateUI));
         }

         // The check mark shows the setting, so it is on while the column headers are
         // shown.
         var visible = SettingsService.GetValue<bool>(ShowColumnHeadersSetting);
         updateUI.Checked = visible;
         // The command is always enabled, whatever its state.
         updateUI.Enabled = true;
         return true;
      }

      TargetUndoBehavior ICommandTarget.GetUndoBehavior(ICommand command)
      {
         return TargetUndoBehavior.NoUndoRecord;
      }

      string ICommandTarget.CreateMacro(ICommand command)
      {
         return null;
      }

      bool ICommandTarget.IsResponsible(ICommand command)
      {
         // A null command is simply not handled, with no exception.
         if (command == null)
         {
            return false;
         }

         return command.CommandID == CommandID;
      }

      void ICommandTarget.GetDescription(ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
      {
         // The simple and the detailed description use the same resource key, while the tooltip
         // has its own key.
         simpleDescription = new MultiLanguageString("DescriptionChangeInstructionGridsLayout", typeof(CommandResources));
         detailedDescription = new MultiLanguageString("DescriptionChangeInstructionGridsLayout", typeof(CommandResources));
         tooltipText = new MultiLanguageString("TooltipChangeInstructionGridsLayout", typeof(CommandResources));
      }
   }
}
