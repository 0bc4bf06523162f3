using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.View;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Navigation;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.SearchReplace
{
    /// <summary>
    /// Dispatches a search/replace command to the child controls of a container, visiting them in
    /// tab order from the active control in the requested direction until one reports a hit.
    /// </summary>
    public class SearchReplaceHelper
    {
        private const string g_StartFromTop = "Top";

        private IActiveUIControlContainer m_ParentControl;

        private BlockEditorControlBase m_BlockEditorControlBase;

        /// <summary>
        /// Gets the id for the Search and Replace logic. It is the second string from the IECPL.BlockEditorFrame (to split the IECPL parts into main and subparts. The whole id is "IECPL.BlockEditorFrame.SearchReplace"
        /// </summary>
        public static string CommandID => "IECPL.BlockEditorFrame.SearchReplace";

        public SearchReplaceHelper(IActiveUIControlContainer control)
        {
            m_ParentControl = control;
        }

        public SearchReplaceHelper(IActiveUIControlContainer control, BlockEditorControlBase blockEditorControl)
        {
            m_ParentControl = control;
            m_BlockEditorControlBase = blockEditorControl;
        }

        #region IBlockEditorCommand Members

        /// <summary>
        /// Accepts both the public search/replace id and the internal-usage id, so either command
        /// reaches this helper.
        /// </summary>
        public bool IsResponsible(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            if (command.CommandID == CommandID ||
                command.CommandID == @"IECPL.BlockEditorFrame.InternalUsage")
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The undo behavior of the commandtarget.
        /// </summary>
        /// <param name="command">
        /// </param>
        /// <param name="behavior">
        /// The undo behavior.
        /// </param>
        /// <returns>
        /// </returns>
        public bool CheckUndoBehavior(ICommand command, out TargetUndoBehavior behavior)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }
            if (IsResponsible(command))
            {
                // A command with no "Replace" argument is a plain find, which leaves nothing to
                // undo, so history is cleared; a replace is recorded as undoable.
                behavior = (command.Arguments["Replace"] == null) ? TargetUndoBehavior.Clear : TargetUndoBehavior.Undoable;
                return true;
            }
            else
            {
                behavior = TargetUndoBehavior.Clear;
                return false;
            }
        }

        /// <summary>
        /// Gets the description of a command.
        /// </summary>
        /// <param name="command">
        /// </param>
        /// <param name="simpleDescription">
        /// A description without format.
        /// </param>
        /// <param name="detailedDescription">
        /// A description with format.
        /// </param>
        /// <param name="tooltipText">
        /// The text for the tooltip.
        /// </param>
        public void GetDescription(ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }
            // N.B. The resource text "FindReplaceFrame.TabCaption" is reused because there is no other resource text available
            simpleDescription = new MultiLanguageString("FindReplaceFrame.TabCaption", "Siemens.Automation.FrameApplication", "Siemens.Automation.FrameApplication.FindReplace.FindReplaceView");
            detailedDescription = new MultiLanguageString("FindReplaceFrame.TabCaption", "Siemens.Automation.FrameApplication", "Siemens.Automation.FrameApplication.FindReplace.FindReplaceView");
            tooltipText = new MultiLanguageString("FindReplaceFrame.TabCaption", "Siemens.Automation.FrameApplication", "Siemens.Automation.FrameApplication.FindReplace.FindReplaceView");
        }

        /// <summary>
        /// The command target has to execute the FindAndReplace-Command. It has to find out its
        /// own location and do the necessary search. Therefor the method has to determine if itself
        /// contains the search position and has to do that work. At the end it returns CommandResult
        /// which specifies if the search string has been found or not.
        /// </summary>
        /// <param name="command">
        /// The command which specifies the search properties.
        /// </param>
        /// <returns>
        /// </returns>
        public CommandResult Execute(ICommand command)
        {
            // Requires a "SearchReplaceOption.Direction" argument and throws when it is absent;
            // "ReplaceAll" is optional and defaults to false. Returns Ignored when no child
            // control handles the command.
            object searchDirection;

            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            bool switchToEditor;

            // Get direction information from search and replace command
            searchDirection = command.Arguments["SearchReplaceOption.Direction"];
            if (searchDirection == null)
            {
                throw new ArgumentException(@"Arguments['SearchReplaceOption.Direction']");
            }

            // Get ReplaceAll information from search and replace command
            switchToEditor = false;
            if (command.Arguments["SearchReplaceOption.ReplaceAll"] != null)
            {
                // When set, a hit does not end the walk: isFound stays false, so every child
                // control gets the replace-all command.
                switchToEditor = (bool)command.Arguments["SearchReplaceOption.ReplaceAll"];
            }

            // Call ReplaceAll only on the IUIControl, which is "active"
            // See IECPLMAIN-2533
            if (switchToEditor && m_BlockEditorControlBase != null)
            {
                NavigationResult navigationResult = NavigationResult.NoNavigation;

                // For replace-all, navigation goes to the block instance first so that the
                // replacement runs on the active control; the navigation result is not used
                // afterwards.
                navigationResult = m_BlockEditorControlBase.NavigationManager.Navigate(NavigationScope.BlockInstance, NavigationType.SearchResult);
            }

            // Check if FoundState has to be reset
            HandleResetForFoundState(command);

            var activeControl = m_ParentControl.LastActiveChildUIControl;

            bool isFound = false;
            ActionBehaviour actionBehaviour = ActionBehaviour.None;
            SelectionDescriptor selectionDescriptor = null;

            // Search has to be started (depending on the direction)
            List<IUIControl> childControls = m_ParentControl.GetChildUIControls();
            // sort by TabIndex
            childControls = childControls.OrderBy(uiControl => uiControl.TabIndex).ToList();

            // It can happen that last active control is 0, in this case we search
            // for the first control in editor
            if (activeControl == null && childControls.Count > 0
                && (String)command.Arguments["SearchReplaceOption.Direction"] == "Up")
            {
                // With no active control and direction "Up", the walk starts at the last control,
                // from its bottom.
                activeControl = childControls[childControls.Count - 1];
                command.Arguments["Start"] = "Bottom";
            }

            // It can happen that last active control is 0, in this case we search
            // for the first control in editor
            if (activeControl == null)
            {
                switch ((string)command.Arguments["SearchReplaceOption.Direction"])
                {
                    case "Up":
                        // Only "Up" and "Down" set a default start; any other direction leaves
                        // "Start" unchanged.
                        command.Arguments["Start"] = "Bottom";
                        break;
                    case "Down":
                        command.Arguments["Start"] = g_StartFromTop;
                        break;
                }
            }

            int count = childControls.Count;
            if (count > 0)
            {
                // An explicit "Start" of Top or Bottom overrides the active control. For example,
                // with 3 children, "Bottom" selects index 2.
                switch ((string)command.Arguments["Start"])
                {
                    case g_StartFromTop:
                        {
                            activeControl = childControls[0];
                            break;
                        }

                    case "Bottom":
                        {
                            activeControl = childControls[childControls.Count - 1];
                            break;
                        }

                    default:
                        break;
                }
            }

            var findControl = activeControl;
            // Matches on the wrapped Instance, not on the IUIControl reference. If nothing
            // matches, the index is -1, so moving down goes next to index 0 and moving up ends the
            // walk.
            int ixControl = childControls.FindIndex(control => ((null != findControl) && control.Instance == findControl.Instance));

            CommandResult result = new CommandResult(CommandReturnCodes.Ignored);
            while (activeControl != null && !isFound)
            {
                ICommandTarget target = activeControl.Instance as ICommandTarget;
                if (target != null)
                {
                    if (target.IsResponsible(command))
                    {
                        // A target that is not responsible leaves result unchanged, so a Done from
                        // an earlier control is still seen here and counts as found again.
                        result = target.Execute(command);
                    }

                    if (result.ReturnCode == CommandReturnCodes.Done)
                    {
                        isFound = !switchToEditor;
                        if (result.ReturnValue is ReturnValues)
                        {
                            ReturnValues rv = result.ReturnValue as ReturnValues;
                            if (rv != null)
                            {
                                actionBehaviour = rv.ActionBehaviour;
                                selectionDescriptor = rv.SelectionDescriptor;
                            }
                        }
                    }
                }

                // if nothing found go to next control acc. direction
                if (isFound == false)
                {
                    if (((String)command.Arguments["SearchReplaceOption.Direction"]) == "Up")
                    {
                        ixControl--;
                        if (ixControl >= 0)
                        {
                            activeControl = childControls[ixControl];
                            // Each control entered from below starts at its bottom (or at its top
                            // when moving down), so that its contents are searched completely.
                            command.Arguments["Start"] = "Bottom";
                        }
                        else
                        {
                            activeControl = null;
                        }
                    }
                    else
                    {
                        ixControl++;
                        if (ixControl < childControls.Count)
                        {
                            activeControl = childControls[ixControl];
                            command.Arguments["Start"] = g_StartFromTop;
                        }
                        else
                        {
                            activeControl = null;
                        }
                    }
                }
            }

            // create return value
            if (switchToEditor)
            {
                int numOfItemsReplaced = 0;
                // The replace count comes from a command argument that a target may have written.
                // A missing or non-numeric value parses as 0.
                int.TryParse(Convert.ToString(command.Arguments["ReplaceAll.NumberofItemsReplaced"]), out numOfItemsReplaced);
                // For replace-all, when no target returned a selection, ReturnValue stays whatever
                // the last executed target set.
                if (selectionDescriptor != null)
                {
                    result.ReturnValue = new ReturnValues(isFound, selectionDescriptor, numOfItemsReplaced, actionBehaviour);
                }
            }
            else
            {
                result.ReturnValue = new ReturnValues(isFound, selectionDescriptor, 0, actionBehaviour);

                if (isFound)
                {
                    // The search text has been found increase FoundState
                    IncreaseFoundState(command);
                }
            }

            return result;
        }

        /// <summary>
        /// Reset the FoundState-Object if no block windows for search/replace is open or selected block diferent from stored one.
        /// </summary>
        /// <param name="command"></param>
        private void HandleResetForFoundState(ICommand command)
        {
            // Does nothing when there is no block editor or selection distributor. It also does
            // nothing when nothing is selected or nothing has been found yet.
            if (m_BlockEditorControlBase != null
                && m_BlockEditorControlBase.SelectionDistributor != null)
            {
                object selectedItem = m_BlockEditorControlBase.SelectionDistributor.SelectionProvider.PrimarySelection;
                FoundState foundState = command.Arguments["FoundStateCallback"] as FoundState;
                if (selectedItem != null && foundState != null && foundState.LastFoundObject != null
                    && !selectedItem.Equals(foundState.LastFoundObject))
                {
                    foundState.Reset();
                }
            }
        }

        /// <summary>
        /// The search text has been found. Increase the FoundState-Object
        /// </summary>
        /// <param name="command"></param>
        private void IncreaseFoundState(ICommand command)
        {
            var foundState = command.Arguments["FoundStateCallback"] as FoundState;
            if (foundState != null)
            {
                foundState.AddFound();
            }
        }
        #endregion

    }
}
