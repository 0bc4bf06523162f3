/*
 * Base for the panels of the CallBlockDialog that take an instance name. Subclasses supply the
 * name control, the name check, the initial control and the help link. This class keeps a map from
 * control to error message that drives error coloring, rollout tips, HasError and
 * FocusFirstErroneousControl. A text edit on the name control drops the control's message, re-runs
 * CheckInstanceName through ValidateInstanceName and then calls OnInstanceNameChanged. Validating
 * runs the same check unless the dialog's cancel button was pressed. Caller, Callee and
 * RequiredType are read from the parent dialog, and message texts come from its feedback context.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.OnlineHelp;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Theming;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.CallHandling
{
    internal abstract class InstanceOptionsControl : Siemens.Automation.UI.Controls.UserControl
    {
        private readonly CallBlockDialog m_ParentDialog;
        private readonly VELVOTROLibraryServiceInternal m_PLCLibraryService;
        private readonly IBlockService m_BlockService;
        private readonly InstanceCheck m_Check;
        private readonly InstanceCollector m_InstanceCollector;
        /// <summary>
        /// Holds at most one message per control; AddMessage overwrites. MessageCount and HasError
        /// count every entry, including any stored with a null message.
        /// </summary>
        internal readonly Dictionary<Control, string> m_ControlToMessage = new Dictionary<Control, string>(2);
        private readonly RolloutInfo m_RolloutTipInfo = new RolloutInfo();
        private bool m_NewBlock;
        private TipInfoProvider m_TipInfoProvider;
        /// <summary>
        /// Lets InstanceNameComboBox_Enter treat the first focus entry differently from later ones;
        /// it is never set back to true.
        /// </summary>
        private bool m_FirstTimeEntered = true;
        /// <summary>
        /// Set by text edits of the name control and cleared at the end of subclass
        /// InitInstanceName, so it tells whether the current name came from the user.
        /// </summary>
        private bool m_InstanceNameUserChange;

        public abstract string InstanceName { get; }
        internal abstract void InitInstanceName(string instanceName);
        protected abstract bool CheckInstanceName(string instancename, out string message);
        protected abstract Control InitialControl { get; }
        protected abstract Link HelpLink { get; }
        protected abstract Siemens.Automation.UI.Controls.ComboBox InstanceComboBox { get; }

        /// <summary>
        /// Leaves every service, the parent dialog and the tip provider null; members that read
        /// them need the other constructor.
        /// </summary>
        protected InstanceOptionsControl()
        {
        }

        /// <summary>
        /// Only the library and block services are checked for null; the dialog, check and
        /// collector are stored as given, and the two subclasses shown pass a null collector.
        /// </summary>
        protected InstanceOptionsControl(CallBlockDialog parentDialog, VELVOTROLibraryServiceInternal plcLibraryService, IBlockService blockService,  InstanceCheck check, InstanceCollector instanceCollector )
        {
            if (plcLibraryService == null)
            {
                throw new ArgumentNullException("plcLibraryService");
            }
            if (blockService == null)
            {
                throw new ArgumentNullException("blockService");
            }
            m_ParentDialog = parentDialog;
            m_PLCLibraryService = plcLibraryService;
            m_BlockService = blockService;
            m_Check = check;
            m_InstanceCollector = instanceCollector;
            m_TipInfoProvider = new TipInfoProvider();
        }

        /// <summary>
        /// The provider is disposed once and then set to null, so subclass Dispose overrides must
        /// use TipInfoProvider before calling this base method.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && m_TipInfoProvider != null)
            {
                m_TipInfoProvider.Dispose();
                m_TipInfoProvider = null;
            }
            base.Dispose(disposing);
        }

        protected TipInfoProvider TipInfoProvider
        {
            get { return m_TipInfoProvider; }
        }

        public bool IsNewBlock
        {
            get
            {
                return m_NewBlock;
            }
            set
            {
                m_NewBlock = value;
            }
        }

        public ICoreObject Caller
        {
            get
            {
                return ParentDialog.Caller;
            }
        }

        public ICoreObject Callee
        {
            get
            {
                return ParentDialog.Callee;
            }
        }

        public ICoreObject RequiredType
        {
            get
            {
                return ParentDialog.RequiredType;
            }
        }

        protected CallBlockDialog ParentDialog
        {
            get
            {
                return m_ParentDialog;
            }
        }

        public int MessageCount
        {
            get
            {
                return m_ControlToMessage.Count;
            }
        }

        protected Dictionary<Control, string> ControlToMessage
        {
            get
            {
                return m_ControlToMessage;
            }
        }

        /// <summary>
        /// Copies the name only when the user edited it on the source control. InitInstanceName
        /// clears the flag, so the flag is set again afterwards to keep the copied name marked as
        /// the user's.
        /// </summary>
        internal void TransferInstanceNameAfterControlChangedByUser(InstanceOptionsControl sourceOptionsControl)
        {
            if (sourceOptionsControl.InstanceNameUserChange)
            {
                InitInstanceName(sourceOptionsControl.InstanceName);
                InstanceNameUserChange = true;
            }
        }

        public bool InstanceNameUserChange
        {
            get
            {
                return m_InstanceNameUserChange;
            }
            set
            {
                m_InstanceNameUserChange = value;
            }
        }

        protected VELVOTROLibraryServiceInternal PLCLibraryService
        {
            get {
                return m_PLCLibraryService;
            }
        }

        protected IBlockService BlockService
        {
            get
            {
                return m_BlockService;
            }
        }

        protected InstanceCheck InstanceCheck
        {
            get {
                return m_Check;
            }
        }

        protected InstanceCollector InstanceCollector
        {
            get
            {
                return m_InstanceCollector;
            }
        }

        public virtual bool HasError()
        {
            return ControlToMessage.Count > 0;
        }

        /// <summary>
        /// Focuses just the first key in the dictionary's enumeration and shows its error tip; with
        /// no messages nothing happens.
        /// </summary>
        public void FocusFirstErroneousControl()
        {
            foreach (Control control in m_ControlToMessage.Keys)
            {
                control.Focus();
                ShowRolloutTip(control, null);
                break;
            }
        }

        public void SetInitialFocus()
        {
            Control initialControl = InitialControl;
            if (initialControl != null)
            {
                initialControl.Focus();
            }
        }

        /// <summary>
        /// Without a help link the event is left unhandled, so other handlers can still act on it;
        /// otherwise the link text is shown as context help.
        /// </summary>
        public void HandleHelpRequest(HelpEventArgs hlpevent)
        {
            var link = HelpLink;
            if (link == null)
            {
                return;
            }

            m_TipInfoProvider.ShowContextHelp(link.ToString());
            if (hlpevent != null)
            {
                hlpevent.Handled = true;
            }
        }

        protected virtual void OnInstanceNameChanged()
        {
        }

        public virtual object GetExtensionSessionData()
        {
            return null;
        }

        /// <summary>
        /// A recorded error for the control wins over hintText and is shown in error state; a hint
        /// alone is shown without error state. With neither, or while the dialog is closing, no tip
        /// appears. Both cases use a rollout width of 200.
        /// </summary>
        protected void ShowRolloutTip(Control sender, string hintText)
        {
            if (m_ParentDialog.IsClosing)
            {
                return;          
            }

            string message;
            if (m_ControlToMessage.TryGetValue(sender, out message))
            {
                m_RolloutTipInfo.ErrorText = message;
                m_RolloutTipInfo.ErrorState = ErrorState.Error;
                m_RolloutTipInfo.RolloutWidth = 200;
                m_RolloutTipInfo.ShowRollOutTip(sender);
            }
            else if (!string.IsNullOrEmpty(hintText))
            {
                m_RolloutTipInfo.ErrorText = hintText;
                m_RolloutTipInfo.ErrorState = ErrorState.None;
                m_RolloutTipInfo.RolloutWidth = 200;
                m_RolloutTipInfo.ShowRollOutTip(sender);
            }
        }

        protected void HideRolloutTip()
        {
            m_RolloutTipInfo.HideRollOutTip();
        }

        /// <summary>
        /// Returns true only when a non-null message was stored and then removed; an entry stored
        /// with a null message is kept, and false is returned.
        /// </summary>
        protected bool RemoveMessage(Control control)
        {
            string message = null;
            m_ControlToMessage.TryGetValue(control, out message);
            return message != null && m_ControlToMessage.Remove(control);
        }

        protected void AddMessage(Control control, string message)
        {
            m_ControlToMessage[control] = message;
        }

        /// <summary>
        /// Re-checks the control's text, records or clears its error and colors the text to match.
        /// Returns true only when no message was recorded for the control before this call and the
        /// text now fails. For example, a first failing check returns true; a repeated failing
        /// check, with its message still stored, returns false; any passing check returns false.
        /// </summary>
        protected bool ValidateInstanceName(Control textBox)
        {
            bool cleared = false;
            string message;
            // When we are here it is because something changed so error message has to be updated.
            if (m_ControlToMessage.TryGetValue(textBox, out message))
            {
                m_ControlToMessage.Remove(textBox);
            }
            else
            {
                cleared = true;
            }

            bool isValid = CheckInstanceName(textBox.Text, out message);
            if (!isValid)
            {
                textBox.ForeColor = ThemeManager.Instance.GetTheme().Color.Error;
                AddMessage(textBox, message);
            }
            else
            {
                textBox.ForeColor = ThemeManager.Instance.GetTheme().Color.Font;
                cleared = false;
            }
            return cleared;
         }

        /// <summary>
        /// Resource-backed messages are resolved together with their arguments; other messages
        /// already carry their final text.
        /// </summary>
        protected string GetMessageText(InstanceCheckMessage message)
        {
            if (!message.IsDefinedResource)
            {
                return message.Message;
            }
            return GetMessageText(message.Message, message.Arguments);
        }

        /// <summary>
        /// The text is produced by logging the id in the parent dialog's feedback context with
        /// context-only display. A single null argument arrives as a null array, so no parameters
        /// are built. Returns null when logging yields no cell.
        /// </summary>
        protected string GetMessageText(string messageId, params object[] parameter)
        {
            Automation.CommonServices.MessageCellParameters messageParameters = null;
            if (parameter != null)
            {
                messageParameters = new Automation.CommonServices.MessageCellParameters(null, parameter);
            }
            var messageCell = ParentDialog.FeedbackContext.Log("FeedbackBlocklogic", messageId, Automation.CommonServices.DisplayStrategy.ContextOnly, messageParameters);
            if (messageCell == null)
            {
                return null;
            }
            return messageCell.Text.ToString();
        }

        /// <summary>
        /// Length is tested first, so a 130-character name with a leading space gets the too-long
        /// message. For example, "Motor_DB" passes. " DB1", "DB1 ", a name containing a double
        /// quote and an empty name each get the invalid-name message.
        /// </summary>
        protected bool Check4ValidBlockname(string instancename, out string message)
        {
            message = null;
            if (instancename.Length > 125)
            {
                message = GetMessageText("BL_STRING_TOO_LONG", null);
                return false;
            }

            if (instancename.StartsWith(" ") || instancename.EndsWith(" ") || instancename.IndexOf('"') >= 0 || instancename.Length <= 0)
            {
                message = GetMessageText("BL_INVALID_BLOCKNAME", null);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Appends every instance the collector finds without clearing the items already in the
        /// list.
        /// </summary>
        protected void AddInstances()
        {
            IEnumerable<ISelectableInstance> instances = this.InstanceCollector.FindInstances();
            foreach (ISelectableInstance instance in instances)
            {
                InstanceComboBox.Items.Add(instance);
            }
        }

        /// <summary>
        /// An empty list leaves the selection unchanged.
        /// </summary>
        protected void SelectFirstItemOfComboBox()
        {
            if (InstanceComboBox.Items.Count > 0)
            {
                InstanceComboBox.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// The description resource id is resolved against the runtime type, so a subclass's own
        /// resources supply the text; each given control gets this tip attached.
        /// </summary>
        protected ToolTipInfo CreateTipInfo(string resourceId, string helpUri, params Control[] controls)
        {
            MultiLanguageString description = new MultiLanguageString(resourceId, GetType());
            ToolTipInfo tipInfo = new ToolTipInfo(description, helpUri);
            if (controls != null)
            {
                controls.ForEach(tipInfo.SetToolTip);
            }
            return tipInfo;
        }

        /// <summary>
        /// On the first entry the tip is shown only if the sender is a TextBox that already has
        /// text, so an empty field does not pop up a tip right away; every later entry shows it.
        /// </summary>
        protected void InstanceNameComboBox_Enter(object sender, EventArgs e)
        {
            Siemens.Automation.UI.Controls.TextBox textbox = sender as Siemens.Automation.UI.Controls.TextBox;
            if (m_FirstTimeEntered)
            {
                m_FirstTimeEntered = false;
                if (textbox != null && !string.IsNullOrEmpty(textbox.Text)) //on first activation the control has a text, maybe entered via the layout loader
                {
                    ShowRolloutTip(sender as Control, null);
                }
            }
            else
            {
                ShowRolloutTip(sender as Control, null);
            }
        }

        protected void control_Enter(object sender, EventArgs e)
        {
            ShowRolloutTip(sender as Control, null);
        }

        protected void control_Leave(object sender, EventArgs e)
        {
            HideRolloutTip();
        }

        /// <summary>
        /// Clears the error state without re-checking, so the control counts as valid until it is
        /// checked again.
        /// </summary>
        protected void control_TextChanged(object sender, EventArgs e)
        {
            (sender as Control).ForeColor = ThemeManager.Instance.GetTheme().Color.Font;
            HideRolloutTip();
            RemoveMessage(sender as Control);
        }

        /// <summary>
        /// The message is dropped before ValidateInstanceName, so that call sees no prior message
        /// and records a fresh one if the new text fails. The subclass hook runs last, after the
        /// error state has been updated.
        /// </summary>
        protected void instanceNameComboBox_TextChanged(object sender, EventArgs e)
        {
            InstanceNameUserChange = true;
            ((Control)sender).ForeColor = ThemeManager.Instance.GetTheme().Color.Font;
            HideRolloutTip();
            RemoveMessage((Control)sender);
            ValidateInstanceName((Control)sender);
            OnInstanceNameChanged();
        }

        /// <summary>
        /// Skips the check when the dialog's cancel button was pressed, so an invalid name does not
        /// block leaving. Otherwise focus stays on the control when ValidateInstanceName reports a
        /// newly recorded error.
        /// </summary>
        protected void instanceNameComboBox_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (sender == null)
            {
                throw new ArgumentNullException("sender");
            }

            if (e == null)
            {
                throw new ArgumentNullException("e");
            }

            if (ParentDialog.CancelButtonPressed())
            {
                return;
            }

            e.Cancel = ValidateInstanceName((Control)sender);
            if (e.Cancel)
            {
                ((Control)sender).Focus();
            }
        }        
    }
}
