/*
 * Shows the editor's current status trigger condition in a read-only text box and its tooltip, and
 * offers a button, and a double-click on the text, that runs the change call environment command.
 * Assigning Editor moves the subscription to the online manager's trigger and state events from
 * the old editor to the new one. Each of those events, and each assignment, runs OnDataChanged,
 * which recomputes whether the controls are enabled and reloads the trigger text. Editing also
 * needs the IOnlineInterlock language service to allow setting the call path. Dispose removes the
 * subscriptions and releases the tooltip provider and child controls.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.OnlineHelp;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Dpi;
using Siemens.Welrator.Lang.BlockEditorFrame.UI.Logic.Editor.Logic;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Online;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Online.Interlock;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Utility;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Utilities;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using BlockKind = Siemens.Welrator.Lang.Blocks.DOLExternal.BlockKind;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Debugging
{
    /// <summary>
    /// Taskcard TriggerCondition control
    /// </summary>
    public class TriggerConditionControl2 : Siemens.Automation.UI.Controls.UserControl
    {
        #region Fields

        /// <summary>
        /// Null until Editor is set, and the OnlineManager property dereferences it, so every use
        /// of OnlineManager first checks this field.
        /// </summary>
        private BlockEditorLogicBase m_EditorLogic;
        private TipInfoProvider m_TipInfoProvider;
        private IContainer components;
        private Siemens.Automation.UI.Controls.Button m_ChangeButton;
        private ToolTipInfo m_ToolTipInfo;
        private Siemens.Automation.UI.Controls.TextBox m_PathText;

        #endregion Fields

        #region Constructor
        
        /// <summary>
        /// Constructor
        /// </summary>
        public TriggerConditionControl2()
        {
            // Must run first, because the following lines use m_ChangeButton, m_PathText and
            // m_ToolTipInfo, which it creates.
            InitializeComponent();

            m_ChangeButton.MultiLanguageText = new MultiLanguageString("m_ChangeButton.Text", GetType());
            // The text box is read-only, so a double-click takes the same path as the change
            // button.
            m_PathText.MouseDoubleClick += PathText_MouseDoubleClick;
            m_TipInfoProvider = new TipInfoProvider();
            // Attaches the shared m_ToolTipInfo, which holds the trigger text, to the text box;
            // it is registered with the provider on the next line.
            m_ToolTipInfo.SetToolTip(m_PathText);
            m_TipInfoProvider.Register(m_ToolTipInfo);
        }

        #endregion //Constructor

        #region Editor property
        
        /// <summary>
        /// BlockEditorLogicBase property
        /// </summary>
        public BlockEditorLogicBase Editor
        {
            get { return m_EditorLogic; }
            set
            {
                // Detaches from the old editor's online manager before the field is replaced, so
                // the old manager no longer refreshes this control.
                if (m_EditorLogic != null && OnlineManager != null)
                {
                    OnlineManager.StatusTriggerChanged -= OnlineManager_StatusTriggerChanged;
                    OnlineManager.StatusStateChanged -= OnlineManager_StatusStateChanged;
                }
                
                m_EditorLogic = value;
                
                if (m_EditorLogic != null && OnlineManager != null)
                {
                    OnlineManager.StatusTriggerChanged += OnlineManager_StatusTriggerChanged;
                    OnlineManager.StatusStateChanged += OnlineManager_StatusStateChanged;
                }
                
                // Runs even when value is null: both controls are then disabled, but the text
                // keeps its previous trigger string because it is only reloaded while a manager
                // exists.
                OnDataChanged();
            }
        }
        
        /// <summary>
        /// Accessor for OnlineManager
        /// </summary>
        private IOnlineManager OnlineManager
        {
            get
            {
                // Throws NullReferenceException when no editor is set, which is why every caller
                // checks m_EditorLogic first.
                return m_EditorLogic.OnlineManager;
            }
        }

        #endregion // Editor property

        #region Methods

        /// <summary>
        /// Data changed
        /// </summary>
        private void OnDataChanged()
        {
            m_ChangeButton.Enabled = IsChangedButtonEnabled();
            m_PathText.Enabled = IsStatusProgramAvailable();
            
            if (m_EditorLogic != null && OnlineManager != null)
            {
                // The same string is used for the visible text and the tooltip, so the full
                // condition can still be read when the narrow box cuts it off.
                MultiLanguageString msg = OnlineManager.GetTriggerConditionString();
                m_PathText.MultiLanguageText = msg;
                m_ToolTipInfo.ToolTipStandardText = msg;
            }
        }

        /// <summary>
        /// Do the actual edit of the target callpath
        /// </summary>
        private void EditTriggerCondition()
        {
            // The null check must come first, because CallPathCanBeSet uses m_EditorLogic without
            // checking it.
            if (m_EditorLogic != null && CallPathCanBeSet())
            {
                // Invoke command processor
                ICommandProcessor cp =
                    (ICommandProcessor)m_EditorLogic.WorkingContext.DlcManager.Load(DlcIds.Platform.CommonServices.CommandProcessor);
                ICommand command = cp.CreateCommand("IECPL.BlockEditorFrame.ShowFrame.ChangeCallEnvironment");
                cp.Execute(command);
            }
        }

        /// <summary>
        /// Make sure the buttons are actualized
        /// </summary>
        private void Actualize()
        {
            // Recomputes the same enabled states as OnDataChanged but leaves the text and tooltip
            // unchanged.
            m_ChangeButton.Enabled = IsChangedButtonEnabled();
            m_PathText.Enabled = IsStatusProgramAvailable();
        }
        #endregion Methods

        #region Event handling
        
        /// <summary>
        /// Eventhandler - edit the trigger condition, fired by the change button
        /// </summary>
        private void ChangeButton_Click(object sender, EventArgs e)
        {
            EditTriggerCondition();
        }

        /// <summary>
        /// Eventhandler - MouseDoubleClick on PathText field
        /// </summary>
        private void PathText_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            EditTriggerCondition();
        }
        
        /// <summary>
        /// Eventhandler - the statuslet was changed on the BEFrame side -> update controls.
        /// </summary>
        private void OnlineManager_StatusTriggerChanged(object sender, EventArgs e)
        {
            OnDataChanged();
        }
        
        /// <summary>
        /// Eventhandler - the statuslet was changed on the BEFrame side -> update controls.
        /// </summary>
        private void OnlineManager_StatusStateChanged(object sender, EventArgs e)
        {
            OnDataChanged();
        }

        #endregion // Event handling

        #region Helper methods

        /// <summary>
        /// helper, returns if the button should be enabled.
        /// </summary>
        /// <returns>bool, true if the button should be enabled.</returns>
        private bool IsChangedButtonEnabled()
        {
            bool enabled = false;
            if (m_EditorLogic != null)
            {
                IOnlineManager onlineManager =
                    m_EditorLogic.OnlineManager;
                // Short-circuit order means the manager is asked about trigger editing only when
                // it exists. Because IsStatusProgramAvailable is also required, the button is
                // never enabled while the text box is disabled.
                enabled = onlineManager != null && onlineManager.CanEditStatusTriggerCondition() && IsStatusProgramAvailable();
            }
            return enabled;
        }

        /// <summary>
        /// Returns false when the language services supply no IOnlineInterlock. The caller must
        /// make sure m_EditorLogic is set.
        /// </summary>
        private bool CallPathCanBeSet()
        {
            IOnlineInterlock onlineInterlock =
                m_EditorLogic.LanguageServiceContainer
                .GetLanguageService(typeof(IOnlineInterlock))
                as IOnlineInterlock;


            if (onlineInterlock != null)
                return onlineInterlock.CallpathCanBeSet();

            return false;
        }

        /// <summary>
        /// helper, determines whether the current programstatus and connection are available.
        /// </summary>
        /// <returns>bool, true if enabled.</returns>
        private bool IsStatusProgramAvailable()
        {
            bool enabled = false;
            if (m_EditorLogic != null)
            {
                IOnlineManager onlineManager =
                    m_EditorLogic.OnlineManager;
                if (onlineManager != null)
                {
                    // The statuslet is only displayed in case of PL connections.
                    // In the case of DI connections, the actual connection is determined by the
                    // DI interface settings. Setting the statuslet would have no effect, since
                    // the connection is opened by the DI interface and not by the PL interface.
                    enabled = onlineManager.IsProgramStatusAvailable;
                }
                // Block kinds are checked only once program status is available. Without an editor
                // or an online manager, the result stays false.
                if (enabled)
                {
                    // Lifelists and the kinds in the switch below all disable the control. For
                    // example, a block of kind SD with program status available still gives false,
                    // and so do both the button and the text box.
                    if (m_EditorLogic.KindOfBlock == BlockKind.Lifelist)
                    {
                        // lifelists are a special case concerning the status letlets,
                        // as they are actual blocks, but do not really work like it.
                        enabled = false;
                    }
                    else
                    {
                        switch (m_EditorLogic.KindOfBlock)
                        {
                            case BlockKind.OnlineProject:
                        case BlockKind.ReferenceProject:
                            case BlockKind.MC:
                            case BlockKind.MMC:
                            case BlockKind.SD:
                                enabled = false;
                                break;
                        }
                    }
                }
            }
            return enabled;
        }
        #endregion

        #region Disposal
        
        /// <summary>
        /// prevent memory leaks
        /// </summary>
        /// <param name="disposing">true if disposing</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Mirrors the unsubscription in the Editor setter, so the online manager does not
                // keep this disposed control reachable through its event handlers.
                if (m_EditorLogic != null && OnlineManager != null)
                {
                    OnlineManager.StatusTriggerChanged -= OnlineManager_StatusTriggerChanged;
                    OnlineManager.StatusStateChanged -= OnlineManager_StatusStateChanged;
                }
                if (m_TipInfoProvider != null)
                {
                    // The shared tooltip is unregistered before the provider itself is disposed.
                    // The field is then set to null so a second Dispose call skips this block.
                    m_TipInfoProvider.Unregister(m_ToolTipInfo);
                    m_TipInfoProvider.Dispose();
                    m_TipInfoProvider = null;
                }
                // Child controls are disposed and set to null, so a repeated Dispose call does not
                // touch them again.
                if (m_PathText != null)
                {
                    m_PathText.Dispose();
                    m_PathText = null;
                }
                if (m_ChangeButton != null)
                {
                    m_ChangeButton.Dispose();
                    m_ChangeButton = null;
                }
                if (components != null)
                    components.Dispose();
            }

            // Always called, even when disposing is false, so the base control can release its own
            // resources.
            base.Dispose(disposing);
        }
        #endregion //Disposal

        #region Component Designer generated code

        /// <summary>
        /// Creates the button, the read-only path text box and the shared tooltip, then applies the
        /// localized resources and DPI scaling. Each child's layout is set while layout is
        /// suspended, and the button's Click is wired here.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(TriggerConditionControl2));
            m_ChangeButton = new Siemens.Automation.UI.Controls.Button();
            m_PathText = new Siemens.Automation.UI.Controls.TextBox();
            m_ToolTipInfo = new ToolTipInfo();
            ((ISupportInitialize)m_PathText).BeginInit();
            SuspendLayout();
            DpiAwarenessHelper.ApplyAutoScaleDimension(this, new SizeF(6f, 14f));
            DpiAwarenessHelper.ApplyAutoScaleMode(this);
            // 
            // m_ChangeButton
            // 
            resources.ApplyResources(m_ChangeButton, "m_ChangeButton");
            m_ChangeButton.Name = "m_ChangeButton";
            new ToolTipInfo(string.Empty).SetToolTip(m_ChangeButton);
            m_ChangeButton.Click += ChangeButton_Click;
            m_ChangeButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            m_ChangeButton.Location = new Point(3, 28);
            m_ChangeButton.Size = new Size(139, 23);
            m_ChangeButton.TabIndex = 5;
            // 
            // m_PathText
            // 
            resources.ApplyResources(m_PathText, "m_PathText");
            m_PathText.DisplayContextMenu = true;
            m_PathText.Name = "m_PathText";
            m_PathText.ReadOnly = true;
            m_PathText.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            m_PathText.Location = new Point(4, 4);
            m_PathText.Size = new Size(138, 18);
            m_PathText.TabIndex = 6;
            new ToolTipInfo(string.Empty).SetToolTip(m_PathText);
            // 
            // m_ToolTipInfo
            // 
            m_ToolTipInfo.AccessibleName = "";
            // 
            // TriggerConditionControl2
            // 
            resources.ApplyResources(this, "$this");
            Controls.Add(m_PathText);
            Controls.Add(m_ChangeButton);
            Name = "TriggerConditionControl2";
            ((ISupportInitialize)m_PathText).EndInit();
            ResumeLayout(false);
        }

        #endregion Component Designer generated code
    }
}
