/*
 * Claims a fixed set of seven editor command IDs, plus one optional extra ID, and handles them as
 * no-ops. Execute always returns CommandCanceled, GetUndoBehavior always returns None, and
 * UpdateCommandUI disables the command and shows or hides it according to the visibility given at
 * construction. Because IsResponsible returns true for these IDs, the command UI state comes from
 * this object.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.Library.Core;
using Siemens.Automation.CommonServices.Library.Interfaces;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Commands._RoutingCommands
{
    public class UpdateUIHelperCommand : CommandBase
    {
        #region constructor

        /// <summary>
        /// Chains to the other constructor, which sets m_Visible first; m_CommandID is then
        /// assigned here.
        /// </summary>
        public UpdateUIHelperCommand(IBlockEditorLogic logic, string commandID, bool visible = false) : this(logic,visible) 
        {
            m_CommandID = commandID;
        }

        /// <summary>
        /// Built this way, m_CommandID stays null, so only the fixed ID list decides
        /// responsibility.
        /// </summary>
        public UpdateUIHelperCommand(IBlockEditorLogic logic, bool visible = false) : base(logic)
        {
            this.m_Visible = visible;
        }

        #endregion

        #region command constants

        public const string CmdIdDisplayerParameterList = "IECPL.BRIVOBEXEditor.DisplayParameterList";
        public const string CmdIdIndent = "Common.IncreaseIndent";
        public const string CmdIdOutdent = "Common.DecreaseIndent";
        public const string CmdIdAutoIdent = "Application.TextEditor.AutoIndent";
        public const string CmdIdToggleBookmark = "Application.ToggleBookmark";
        public const string CmdIdCommonDelete = "Common.Delete";
        public const string CmdIdToggleSuggestion = "Application.ToggleSuggestion";


        #endregion

        #region private members

        private readonly bool m_Visible;
        private readonly string m_CommandID;

        #endregion



        #region ICommand Interface implementation

        ///<inherits/>
        public override CommandResult Execute(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            // No work is done; every call reports CommandCanceled.
            return new CommandResult(CommandReturnCodes.CommandCanceled);
        }

        ///<inherits/>
        public override TargetUndoBehavior GetUndoBehavior(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            return TargetUndoBehavior.None;
        }

        ///<inherits/>
        public override bool IsResponsible(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            // The extra ID is checked first and skipped when null or empty. For example, a handler
            // built with "A.B" is responsible for "A.B" as well as the seven constants below.
            if (!string.IsNullOrEmpty(m_CommandID) && command.CommandID == m_CommandID)
                return true;

            bool isResponsible = false;

            // Exact, case-sensitive matches against the seven constants; any other ID returns
            // false.
            switch (command.CommandID)
            {
                case CmdIdDisplayerParameterList:
                case CmdIdIndent:
                case CmdIdOutdent:
                case CmdIdAutoIdent:
                case CmdIdToggleBookmark:
                case CmdIdCommonDelete:
                case CmdIdToggleSuggestion:
                    isResponsible = true;
                    break;

            }

            return isResponsible;
        }

        ///<inherits/>
        public override bool UpdateCommandUI(ICommand command, ICommandUIUpdate updateUI)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            if (updateUI == null)
            {
                throw new ArgumentNullException("updateUI");
            }

            // Enabled is always false, while Visible follows the constructor argument, which
            // defaults to false.
            updateUI.Enabled = false;
            updateUI.Visible = this.m_Visible;

            return true;
        }

        #endregion
    }
}
