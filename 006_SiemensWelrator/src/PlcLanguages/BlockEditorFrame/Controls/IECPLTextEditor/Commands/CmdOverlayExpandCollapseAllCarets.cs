using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.TextEditor;
using Siemens.Automation.CommonServices.TextEditor.View;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.IECPLTextEditor.Overlay;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.IECPLTextEditor.Commands
{
   /// <summary>
   /// Expands or collapses all carets over all overlays and all lines or only one given line.
   /// </summary>
   public class CmdOverlayExpandCollapseAllCarets : ICommandHandler
   {
      public const string CommandIdExpandAllCarets   = "BlockEditorFrame.IECPLTextEditor.Commands.CmdOverlayExpandAllCarets";
      public const string CommandIdCollapseAllCarets = "BlockEditorFrame.IECPLTextEditor.Commands.CmdOverlayCollapseAllCarets";

      #region fields

      private IECPLTextEditor m_TextEditor;

      #endregion
      #region constructors

      public CmdOverlayExpandCollapseAllCarets(IECPLTextEditor textEditor)
      {
         m_TextEditor = textEditor;
      }

      #endregion
      #region methods

      #region public methods

      public string CreateMacro(ICommand command)
      {
         throw new NotImplementedException("CreateMacro not implemented.");
      }

      /// <summary>
      /// Expands or collapses the carets of every visible info overlay.<br/>
      /// command.Arguments["Single"] was not set/false: expands or collapses all carets.<br/>
      /// command.Arguments["Single"]  true  and     command.Arguments["Line"] set     : toggles the caret in the given line, only if the caret can be expanded or collapsed respectively.
      /// </summary>
      /// <returns>CommandReturnCodes.SUCCESS</returns>
      public CommandResult Execute(ICommand command)
      {
         if (command == null)
         {
            throw new ArgumentNullException("command");
         }

         List<OverlayBase> allOverlays = m_TextEditor.OverlayManager.GetAllOverlays();
         // Only info overlays have carets; other overlay types are skipped by OfType.
         foreach (InfoOverlayBase infoOverlay in allOverlays.OfType<InfoOverlayBase>())
         {
            if (infoOverlay.IsVisible)
            {
               // Anything other than the expand command id is treated as collapse, including
               // unknown ids.
               ExpandCollapseCarets(command, infoOverlay, command.CommandID == CommandIdExpandAllCarets);
            }
         }

         // Center the visible area to the caret unless this is suppressed.
         bool noCenterCaret = command.Arguments["NoCenterCaret"] != null && (bool)command.Arguments["NoCenterCaret"];
         if (!noCenterCaret)
         {
            // Centering runs after all overlays have changed, so it sees the final line layout.
            m_TextEditor.CaretHandler.CenterVisibleAreaToCaret();
         }

         return new CommandResult(CommandReturnCodes.SUCCESS);
      }

      /// <summary>
      /// Not relevant for view commands.
      /// </summary>
      public TargetUndoBehavior GetUndoBehavior(ICommand command)
      {
         return TargetUndoBehavior.NOTDEFINED;
      }

      /// <summary>
      /// Returns true always.
      /// </summary>
      public bool IsResponsible(ICommand command)
      {
         // Responsibility is decided by whoever routes the two command ids here.
         return true;
      }

      /// <summary>
      /// Enables the caret commands according to the first visible info overlay.
      /// Disables them if there is no visible info overlay.
      /// </summary>
      /// <returns>true</returns>
      public bool UpdateCommandUI(ICommand command, ICommandUIUpdate updateUI)
      {
         if (command == null)
         {
            throw new ArgumentNullException("command");
         }
         if (updateUI == null)
         {
            throw new ArgumentNullException("updateUI");
         }

         List<OverlayBase> allOverlays = m_TextEditor.OverlayManager.GetAllOverlays();
         foreach (InfoOverlayBase infoOverlay in allOverlays.OfType<InfoOverlayBase>())
         {
            if (infoOverlay.IsVisible)
            {
               // Only the first visible info overlay decides the enabled state; later visible
               // overlays are not checked.
               UpdateUIExpandCollapse(command, updateUI, infoOverlay, command.CommandID == CommandIdExpandAllCarets);
               return true;
            }
         }

         // disable the caret command if there is not a single visible overlay where commands could be enabled
         updateUI.Enabled = false;
         return true;
      }

      /// <summary>
      /// Returns a null value for each of the description arguments.
      /// </summary>
      public void GetDescription(ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
      {
         simpleDescription = null;
         detailedDescription = null;
         tooltipText = null;
      }
      #endregion
      #region private methods

      private static void ExpandCollapseCarets(ICommand command, InfoOverlayBase overlay, bool expand)
      {
         if (overlay == null)
         {
            throw new ArgumentNullException("overlay");
         }
         if (command == null)
         {
            throw new ArgumentNullException("command");
         }

         // Single mode needs a bool value; a non-bool value makes the cast throw. When Single is
         // true but Line is missing, nothing changes.
         if (command.Arguments["Single"] != null && ((bool)command.Arguments["Single"]))
         {
            if (command.Arguments["Line"] != null)
            {
               // Line must be boxed as an int; other numeric types make the unboxing throw.
               int lineNr = (int)command.Arguments["Line"];
               if (expand)
               {
                  // ExpandCollapseCaret toggles, so expanding first asks CanExpandCaret and
                  // collapsing first asks CanCollapseCaret.
                  if (overlay.CanExpandCaret(lineNr))
                  {
                     overlay.ExpandCollapseCaret(lineNr);
                  }
               }
               else
               {
                  if (overlay.CanCollapseCaret(lineNr))
                  {
                     overlay.ExpandCollapseCaret(lineNr);
                  }
               }
            }
         }
         else
         {
            if (expand)
            {
               overlay.ExpandAllCarets();
            }
            else
            {
               overlay.CollapseAllCarets();
            }
         }
      }

      #region Command UI methods

      private static void UpdateUIExpandCollapse(ICommand command, ICommandUIUpdate updateUI, InfoOverlayBase overlay, bool expand)
      {
         // Mirrors the branching in ExpandCollapseCarets so the enabled state matches what Execute
         // would do. In Single mode without Line, Enabled is left untouched.
         if (command.Arguments["Single"] != null && ((bool)command.Arguments["Single"]))
         {
            if (command.Arguments["Line"] != null)
            {
               int lineNr = (int)command.Arguments["Line"];
               if (expand)
               {
                  updateUI.Enabled = overlay.CanExpandCaret(lineNr);
               }
               else
               {
                  updateUI.Enabled = overlay.CanCollapseCaret(lineNr);
               }
            }
         }
         else
         {
            if (expand)
            {
               updateUI.Enabled = overlay.CanExpandAllCarets();
            }
            else
            {
               updateUI.Enabled = overlay.CanCollapseAllCarets();
            }
         }
      }

      #endregion

      #endregion
      #endregion
   }
}
