/*
 * Undoable command target that calls SetBookmarkExpando with false for the logic's compile unit on
 * the IECPLLogic's bookmark manager. GetDescription chooses the undo/redo text from the command's
 * "BookmarkAction" argument, and uses empty strings when the command is null. Any non-null command
 * is accepted, and the UI is always enabled when an updater is supplied.
 */
using System;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.IECPLTextEditor;
using Siemens.Automation.Basics;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.IECPLTextEditor.NodeInformation;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.IECPLTextEditor.Commands
{
   public class ProcessCmdSetBookmarkExpando:ICommandTarget
   {
      private readonly IECPLLogic m_IecplLogic;

      public ProcessCmdSetBookmarkExpando(IECPLLogic iecplLogic)
      {
         m_IecplLogic = iecplLogic;
      }

      #region ICommandHandler Members

      public string CreateMacro(ICommand command)
      {
         return null;
      }

      public CommandResult Execute(ICommand command)
      {
	   if(command == null)
	   {
            throw new ArgumentNullException("command"); 
	   }
         // This is a direct cast, so a manager of another type throws InvalidCastException; only a
         // null manager is skipped.
         IECPLBookmarkManager iecplBookmarkManager = (IECPLBookmarkManager)m_IecplLogic.BookmarkManager;
         if(iecplBookmarkManager != null)
         {
            iecplBookmarkManager.SetBookmarkExpando(m_IecplLogic.CompileUnit, false);
         }
         // Success is returned whether or not a bookmark manager was present.
         return new CommandResult(CommandReturnCodes.SUCCESS); 
      }

      public void GetDescription(ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
      {
         if(command != null)
         {
            // A missing key gives null, which keeps the default text; a non-string value makes the
            // cast throw.
            string bookmarkAction = (string)command.Arguments["BookmarkAction"];
            simpleDescription = new MultiLanguageString("UndoRedo_BookmarkToggled",
                                                        "Siemens.Automation.CommonServices.TextEditor",
                                                        "Siemens.Automation.CommonServices.TextEditor.Resources.TextEditorResources");
            // For example, "Bookmarks.DeleteAllBookmarksFromBlock" switches the text to
            // UndoRedo_BookmarksRemoved, while any other action, or null, keeps
            // UndoRedo_BookmarkToggled.
            if(bookmarkAction == "Bookmarks.DeleteAllBookmarksFromBlock")
            {
               simpleDescription = new MultiLanguageString("UndoRedo_BookmarksRemoved",
                                                           "Siemens.Automation.CommonServices.TextEditor",
                                                           "Siemens.Automation.CommonServices.TextEditor.Resources.TextEditorResources");
            }
            // All three outputs refer to the same MultiLanguageString instance.
            detailedDescription = simpleDescription;
            tooltipText = simpleDescription;
         }
         else
         {
            simpleDescription = "";
            detailedDescription = "";
            tooltipText = "";
         }
      }

      public TargetUndoBehavior GetUndoBehavior (ICommand command)
      {
         return TargetUndoBehavior.UNDOABLE;
      }

      /// <summary>
      /// Declared virtual so that subclasses can narrow which commands this target accepts.
      /// </summary>
      public virtual bool IsResponsible(ICommand command)
      {
         if(command != null)
         {
            return true;
         }
         return false;
      }

      public virtual bool UpdateCommandUI(ICommand command, ICommandUIUpdate updateUI)
      {
         if(updateUI == null)
         {
            return false;
         }
         // Enabled does not depend on the command or on whether a bookmark manager exists.
         updateUI.Enabled = true;
         return true;
      }

      #endregion
   }
}
