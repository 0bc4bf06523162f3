/*
 * Runs the dialog or portal pane that creates a new program block: the user picks a kind with an
 * iconic button, enters a name, an optional namespace and header data, then confirms. Each
 * button's Tag holds the details control for its kind, and OnIconicButton_Click swaps that control
 * into view and reloads the name remembered for the kind. Errors, warnings and hints are kept per
 * control; only errors on enabled controls block creation. In a Form, OK closes it; with a view,
 * Create sends a command built by GenerateCommand.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Resources;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.SettingsService;
using Siemens.Automation.DomainObject.ObjectFrameLegacy;
using Siemens.Automation.DomainServices.ProgUnit;
using Siemens.Automation.FrameApplication;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.NameService;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Dpi;
using Siemens.Automation.UI.Theming;
using Siemens.Welrator.Lang.BlockHandling;
using Siemens.Welrator.Lang.Blocks;
using Siemens.Welrator.Lang.Blocks.DOL;
using Siemens.Welrator.Lang.Blocks.DOL.Namespaces;
using Siemens.Welrator.Lang.Blocks.DOLInternal;
using Siemens.Welrator.Lang.Make;
using Siemens.Welrator.Lang.Platform.DOLInternal.Namespaces.NameConstraint;
using Siemens.Welrator.Lang.ProgUnit.DOLExternal;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel;
using Siemens.Welrator.Lang.SwTarget.DOLExternal;
using Siemens.Welrator.Lang.SwTarget.DOLExternal.SwTarget;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Resolution;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.BlockInterface.Internal;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic.PortalView;
using Siemens.Welrator.PlcLanguages.BlockLogic._Resource;
using Siemens.Welrator.PlcLanguages.Utilities.Resource;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Siemens.Automation.FrameApplication.Portal;
using BlockClass = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass;
using ComboBox = Siemens.Automation.UI.Controls.ComboBox;
using Control = System.Windows.Forms.Control;
using Form = Siemens.Automation.UI.Controls.Form;
using NumericUpDown = Siemens.Automation.UI.Controls.NumericUpDown;
using TextBox = Siemens.Automation.UI.Controls.TextBox;
using UserControl = Siemens.Automation.UI.Controls.UserControl;
using InternalOOPLevel = Siemens.Welrator.PlcLanguages.BlockLogic.OOPFeatureLevel;


namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
	internal partial class NewBlockControl : UserControl, IParentControl, IParentControlCallback
	{
		/// <summary>
		/// Ids saved in the settings for the last selected button: 0 to 3 belong to the standard
		/// tab and 10 and 11 to the extended tab. OnLoad therefore treats any stored extended id
		/// below Class as invalid and falls back to Class.
		/// </summary>
		public static class ButtonId
		{
			/// <summary>
			/// Means that no button was restored; OnLoad then selects FC.
			/// </summary>
			public const int None = -1;
			public const int OB = 0;
			public const int FB = 1;
			public const int FC = 2;
			public const int DB = 3;
			public const int Class = 10;
			public const int ClassIDB = 11;
		}


		#region Fields

		/// <summary>
		/// Command id passed to ICommandProcessor.CreateCommand in GenerateCommand.
		/// </summary>
		private const string c_BlockProcessorNewBlock = "IECPL.BlockLogic.AddNewBlock";
        public const string SettingPathLanguage = "BlockLogic/Language/";
        /// <summary>
        /// Taken from Parent in OnLoad; it is null when the control is not hosted in a Form, and
        /// then buttonOK_Click and buttonCancel_Click do nothing.
        /// </summary>
        private Form m_ParentForm;
        /// <summary>
        /// Replaced by a new command on every GenerateCommand call and null until the first one.
        /// </summary>
        private ICommand m_NewBlockCommand;
        private readonly NewBlockSettings m_Settings;
        private readonly IWorkingContext m_WorkingContext;
        /// <summary>
        /// Resolved from the parent in the constructor; InitializeComponent reads it through PLC,
        /// as do number validation, the DB size limits and the block lookups.
        /// </summary>
        private readonly VELVOTROInfo m_PLC;
        private readonly ICoreObject m_Parent;
		/// <summary>
		/// Null when the target has no unit manager; a null unit or a default unit switches
		/// namespaces off in IsNamespaceAllowed.
		/// </summary>
		private readonly ISplSwUnit m_ContainingUnit;
		private readonly ResourceManager m_FeedbackResourceManager;
        private readonly ISettingsService m_SettingsService;

        /// <summary>
        /// Details control of the selected button, taken from that button's Tag in
        /// OnIconicButton_Click.
        /// </summary>
        private ITypeDetailsControl m_ActiveDetailsControl;
        /// <summary>
        /// Details controls that have already been initialized and subscribed to AddError and
        /// RemoveError; CleanUp unsubscribes and closes each of them.
        /// </summary>
        private readonly List<ITypeDetailsControl> m_ActivatedDetailsControls = new List<ITypeDetailsControl>();
        /// <summary>
        /// Buttons registered in OnLoad; the two class buttons are added only when OOP is
        /// supported, and Dispose disposes each button's Tag control.
        /// </summary>
        private readonly List<IconicButton> m_TypeButtons = new List<IconicButton>();
        /// <summary>
        /// Error text per control. An entry whose control is enabled stops OK and Create, and it
        /// wins over warnings and hints in rollout tips.
        /// </summary>
        private readonly PEDictionary<object, string> m_ControlToMessage = new PEDictionary<object, string>();
		/// <summary>
		/// Hint texts per control, and below it warning texts per control; both only choose the
		/// rollout tip and never block creation.
		/// </summary>
		private readonly PEDictionary<object, string> m_ControlToHint = new PEDictionary<object, string>();
		private readonly PEDictionary<object, string> m_ControlToWarning = new PEDictionary<object, string>();
		protected RolloutInfo m_RolloutTipInfo = new RolloutInfo();
		/// <summary>
		/// Filled by LoadEntityNames from the containing unit when namespaces are allowed, then
		/// written into the namespace box in OnLoad.
		/// </summary>
		internal string DefaultNamespace = string.Empty;
        /// <summary>
        /// Names remembered per block kind, so that switching kinds brings back the name last used
        /// for that kind. FB and FC share the code name, DB and ClassIDB share the data name, and
        /// Class uses the class name.
        /// </summary>
        internal string OldCodeBlockName = string.Empty;
        internal string OldDataBlockName = string.Empty;
        internal string OldClassBlockName = string.Empty;
        private readonly IView m_View;
        /// <summary>
        /// Set when a portal Create asks to open the editor; exposed as
        /// IParentControl.CreationStarted.
        /// </summary>
        private bool m_CreationStarted;
		/// <summary>
		/// True only while OnIconicButton_Click adds a details control to its group box; readable
		/// through PreventDBTypeUpdate.
		/// </summary>
		private bool m_PreventDBTypeUpdate;
        private IconicButton m_ActiveButton;
		private readonly string m_DefaultCodeBlockName;
        private readonly string m_DefaultDataBlockName;
        private readonly string m_DefaultClassBlockName;
        /// <summary>
        /// When true, selecting another block kind leaves the name box unchanged instead of loading
        /// the remembered name.
        /// </summary>
        internal bool NameManuallyChanged;
		/// <summary>
		/// Last button of each tab. SetButtonId updates these, StoreSessionState saves them, and
		/// RestoreSessionState reads them back.
		/// </summary>
		private int m_LastSelectedButton = ButtonId.None;
		private int m_LastSelectedButtonExtended = ButtonId.None;
		private int m_LastSelectedTabIndex = (int)TabIndexNr.StandardBlocks;
		/// <summary>
		/// Header values captured by SaveHeaderAttributes so that RestoreHeaderAttributes can put
		/// them back later.
		/// </summary>
		private string m_HeaderAuthor = string.Empty;
		private string m_HeaderFamily = string.Empty;
		private string m_HeaderVersion = @"0.1";
        private string m_HeaderUserID = string.Empty;
        /// <summary>
        /// Text of a text box at the moment it gained focus. Escape in tb_KeyDown restores it, and
        /// tb_Leave clears it.
        /// </summary>
        private string m_CurrentContent;
        /// <summary>
        /// Set by SaveHeaderAttributes; RestoreHeaderAttributes restores the values only while it
        /// is true and then clears it.
        /// </summary>
        private bool m_RestoreNeeded;
        private readonly ICallHandlingExtension m_CallHandlingExtension;
        /// <summary>
        /// DB and ClassIDB details controls kept with their concrete type, so buttonOK_Click can
        /// read their call handling sessions.
        /// </summary>
        private TypeDetailsDB m_TypeDetailsDB;
        private TypeDetailsDB m_TypeDetailsClassIDB;
        /// <summary>
        /// Fixed in the constructor from the feature set's OOP level; decides whether the tab
        /// control, the class buttons and their details controls exist.
        /// </summary>
        private readonly bool m_IsOOPSupported;
        private readonly ImageResourceManager m_ImageResourceManager = new ImageResourceManager();
		/// <summary>
		/// The services below are created on first use and then cached for the lifetime of the
		/// control.
		/// </summary>
		private INameConstraintFactory m_NameConstraintFactory;
		protected ILegacyBlockUniquenessService m_UniquenessService;
		private INameService m_NameService;
		private ISemanticTree m_SemanticTree;
		#endregion

		#region Events

		/// <summary>
		/// Raised whenever the settings service reports a change to the current GUI language
		/// setting.
		/// </summary>
		public event EventHandler LanguageChanged;

		#endregion

		#region IParentControl HelperEvents

		/// <summary>
		/// Raised with the new height whenever the layout below the name panel changes size.
		/// </summary>
		public event ChangeDialogHeightEventHandler ChangeDialogHeight;
		private void OnChangeDialogHeight(int height)
		{
			if (ChangeDialogHeight != null)
			{
				ChangeDialogHeight(height);
			}
		}

		#endregion

		/// <summary>
		/// Tab page indexes; ExtendedBlocks exists only when OOP is supported.
		/// </summary>
		public enum TabIndexNr
		{
			StandardBlocks,
			ExtendedBlocks
		}

		/// <summary>
		/// The order of steps matters. m_Parent, m_PLC, m_ContainingUnit and m_IsOOPSupported must
		/// be set before InitializeComponent, which reads them, and m_SettingsService must be set
		/// before RestoreSessionState. A null context, parent or settings throws
		/// ArgumentNullException, while callHandlingExtension may be null.
		/// </summary>
		public NewBlockControl(IWorkingContext workingContext, ICoreObject parent, NewBlockSettings settings,
            ICallHandlingExtension callHandlingExtension)
		{
			if (workingContext == null)
			{
				throw new ArgumentNullException("workingContext");
			}

			if (parent == null)
			{
				throw new ArgumentNullException("parent");
			}

			if (settings == null)
			{
				throw new ArgumentNullException("settings");
			}

			m_WorkingContext = workingContext;
			m_Parent = parent;
			m_PLC = IecplUtilities.GetTargetInfo(parent);
			// The cast result is null when the target has no unit manager.
			m_ContainingUnit = (ISplSwUnit)m_PLC.UnitManager?.GetContainingUnit(parent);
            // Computed before InitializeComponent, because the layout built there branches on this
            // flag.
            m_IsOOPSupported = PLC.GetFeatureSet<IInternalFeatureSet>().OOPLevel() != InternalOOPLevel.None;

            InitializeComponent();
            UIHelper.ApplyFix(this.Controls);

			m_SettingsService = m_WorkingContext.GetCommonService<ISettingsService>();

			// Get notified, when the user changes the language
            m_SettingsService.AddSettingChangedEventHandler("_PREDEFINED/LANGUAGE/CURRENT_GUI_LANGUAGE", this.SettingsService_LanguageChanged);

            paletteDetails.RendererStyle = RendererStyles.Office2007;

            panelButtons.BackColor = ThemeManager.Instance.GetTheme().Color.DialogDark;
            m_FeedbackResourceManager = BlockLogicResource.FeedbackResource;

			var blockLogicResource = BlockLogicResource.ResourceManager;
			// LoadEntityNames formats these with the value 1 before asking the block service for
			// unique names.
			m_DefaultCodeBlockName = blockLogicResource.GetString("DefaultCodeBlockName", Thread.CurrentThread.CurrentCulture);
			m_DefaultDataBlockName = blockLogicResource.GetString("DefaultDataBlockName", Thread.CurrentThread.CurrentCulture);
			m_DefaultClassBlockName = blockLogicResource.GetString("DefaultClassBlockName", Thread.CurrentThread.CurrentCulture);

            InitControlTexts();

			m_Settings = settings;
			// When the add-and-open option is suppressed, the open-editor box is forced off and
			// disabled. No session state is restored in that case, so the last button stays None
			// and OnLoad falls back to FC.
			if (m_Settings.SuppressAddNewAndOpenOption)
			{
				panelButtons.CheckBoxOpenEditor.Checked = false;
				panelButtons.CheckBoxOpenEditor.Enabled = false;
			}
			else
			{
				this.RestoreSessionState();
			}
			// Assigned last; OnLoad hands it to the DB details controls and GenerateCommand adds
			// it as the Extension argument.
			m_CallHandlingExtension = callHandlingExtension;
        }

		/// <summary>
		/// Portal-view constructor. It passes no call handling extension, a non-null view makes
		/// IsPortalView true, and PostInitialize replaces OK and Cancel with Create.
		/// </summary>
		public NewBlockControl(IWorkingContext workingContext, ICoreObject parent, IView view, NewBlockSettings settings)
            : this(workingContext, parent, settings, null)
		{
            m_View = view;
			PostInitialize();
			this.AutoScroll = false;
		}

        private void InitControlTexts()
        {
            paletteDetails.MultiLanguageCaption = new MultiLanguageString("Additionalinformation", "Siemens.Welrator.Lang.BlockLogic", "Siemens.Welrator.PlcLanguages.BlockLogic.MenuService");
        }

        #region Properties

        /// <summary>
        /// Setting the name also runs name validation at once, so the error entries follow the new
        /// text.
        /// </summary>
        public string WantedBlockName
		{
			get
			{
                return this.panelName.TextBoxName.Text;
            }
            set
            {
                this.panelName.TextBoxName.Text = value;
                this.panelName.TriggerNameValidation(new CancelEventArgs());
            }
		}

        #endregion

        public bool IsPortalView
        {
            get { return m_View != null; }
        }

		public bool PreventDBTypeUpdate
		{
			get { return m_PreventDBTypeUpdate; }
		}

		public ICommand NewBlockCommand
		{
			get
			{
				return m_NewBlockCommand;
			}
		}

		/// <summary>
		/// Hides the tip, then detaches from and closes every details control that was ever
		/// activated, and stops listening for language changes. When saveSettings is true, it then
		/// stores the palette's collapsed state as 1 or 0 and lets the active details control save
		/// its own settings.
		/// </summary>
		public void CleanUp(bool saveSettings)
		{
            ((IParentControl)this).HideRolloutTip();

			foreach (var typeDetailsControl in m_ActivatedDetailsControls)
			{
				typeDetailsControl.AddError -= NewBlockControl_AddError;
				typeDetailsControl.RemoveError -= NewBlockControl_RemoveError;
				typeDetailsControl.Closed();
			}

            m_SettingsService.RemoveSettingChangedEventHandler("_PREDEFINED/LANGUAGE/CURRENT_GUI_LANGUAGE", this.SettingsService_LanguageChanged);

			if (saveSettings)
			{
				var defaultValue = this.paletteDetails.Collapsed ? 1 : 0;
				m_SettingsService?.SetValue("BlockLogic/Language/Welrator-PlcLanguages-NewBlockDialogCollapsed", defaultValue);

				m_ActiveDetailsControl?.SaveSettings();
			}
		}

		/// <summary>
		/// Grows the name panel by its extra height and moves every panel below it down by the same
		/// amount, then reports the new height. With ExtendedHeight 0 it returns at once; otherwise
		/// the DPI-scaled offset is added to the name panel, to this control's height and to the Y
		/// of the four lower panels.
		/// </summary>
		public void FixHeightForExtendedTopPanel()
		{
            int extendedHeightOffset = this.panelName.ExtendedHeight;
			if (extendedHeightOffset == 0)
            {
                return;
            }

            int heightOffset = DpiAwarenessHelper.GetScaledValue(extendedHeightOffset);

            this.panelName.Height += heightOffset;
			this.Height += heightOffset;
			this.panelTypeSelector.Location = new Point(this.panelTypeSelector.Location.X, this.panelTypeSelector.Location.Y + heightOffset);
			this.panelTypeSelectorOop.Location = new Point(this.panelTypeSelectorOop.Location.X, this.panelTypeSelectorOop.Location.Y + heightOffset);
			this.paletteDetails.Location = new Point(this.paletteDetails.Location.X, this.paletteDetails.Location.Y + heightOffset);
			this.panelButtons.Location = new Point(this.panelButtons.Location.X, this.panelButtons.Location.Y + heightOffset);

            OnChangeDialogHeight(this.Height);
		}

		#region Button Events

		/// <summary>
		/// Dialog confirmation; nothing happens until a kind is selected.
		/// </summary>
		private void buttonOK_Click(object sender, EventArgs e)
		{
			if (m_ActiveDetailsControl == null)
			{
				return;
			}
			// Focuses the first enabled control that still has an error and stops; errors on
			// disabled controls do not block OK.
			if (m_ControlToMessage.Count > 0)
			{
				foreach (var controlToMessage in m_ControlToMessage)
				{
					var controlWithError = (Control)controlToMessage.Key;
					if (controlWithError.Enabled)
					{
						controlWithError.Focus();
						return;
					}
				}
			}
            // The active details control can still refuse creation with its own checks.
            if (!m_ActiveDetailsControl.CanCreate())
            {
                return;
            }

			// Runs first so SetButtonId updates the stored button ids before they are saved. The
			// call handling session below is picked from the active button.
			StoreSessionState();
			// Only a hosting Form is closed; without one, OK only stores the session state.
			if (m_ParentForm != null)
			{
				ICallHandlingExtensionSession callHandlingExtensionSession = null;
				// Only DB and ClassIDB hand the final name and namespace to their call handling
				// session; for every other kind the session stays null and the calls are skipped.
				if (m_ActiveButton == iconicButtonDB)
				{
					callHandlingExtensionSession = m_TypeDetailsDB.CallHandlingExtensionSession;
				} else if (m_ActiveButton == iconicButtonClassIDB)
				{
					callHandlingExtensionSession = m_TypeDetailsClassIDB.CallHandlingExtensionSession;
				}

				callHandlingExtensionSession?.HandleInstanceNameChanged(this.WantedBlockName);

				if (panelName.TextBoxNamespace != null)
				{
					callHandlingExtensionSession?.HandleInstanceNamespaceChanged(panelName.TextBoxNamespace.Text);
				}

				// DialogResult is set before CleanUp and Close, so ValidateNumber, which returns
				// early once it is OK, raises no errors while the form closes.
				m_ParentForm.DialogResult = DialogResult.OK;
				CleanUp(true);
				m_ParentForm.Close();
			}
		}

        /// <summary>
        /// Portal-view counterpart of OK. It runs the same error and CanCreate checks, stores the
        /// session, builds the command, and then asks the view to create the block, or to create
        /// and open it.
        /// </summary>
        private void buttonCreate_Click(object sender, EventArgs e)
        {
			if (m_ControlToMessage.Count > 0)
			{
				foreach (var controlToMessage in m_ControlToMessage)
				{
					var controlWithError = (Control)controlToMessage.Key;
					if (controlWithError.Enabled)
					{
						controlWithError.Focus();
						return;
					}
				}
			}

			if (!m_ActiveDetailsControl.CanCreate())
			{
                return;
            }

			StoreSessionState();
            // Without a view only the session state is stored.
            if (m_View != null)
            {
                GenerateCommand();

                CreateBlockViewDlc createBlockView = m_View as CreateBlockViewDlc;
                if (createBlockView != null)
                {
                    PortalNotification portalNotification;

                    // OpenBlock is present only when the open-editor box was checked in
                    // GenerateCommand.
                    if (NewBlockCommand.Arguments["OpenBlock"] != null &&
                        string.Equals(NewBlockCommand.Arguments["OpenBlock"].ToString(), "true"))
                    {
                        portalNotification = PortalNotification.CreateAndOpenBlockEditor;
                        m_CreationStarted = true;
                    }
                    else
                    {
                        portalNotification = PortalNotification.CreateBlock;
                    }
                    createBlockView.RaiseNotify(this, new PortalViewNotificationEventArgs(portalNotification, NewBlockCommand));
                }
            }
        }

        /// <summary>
        /// Closes a hosting Form without saving the palette and details settings.
        /// </summary>
        private void buttonCancel_Click(object sender, EventArgs e)
        {
            if (m_ParentForm != null)
            {
                CleanUp(false);
                m_ParentForm.DialogResult = DialogResult.Cancel;
                m_ParentForm.Close();
            }
        }

        /// <summary>
        /// Remembers the text for Escape, resets the font color, and shows the first stored tip for
        /// the control in the order error, warning, hint.
        /// </summary>
        protected void tb_Enter(object sender, EventArgs e)
        {
            Control control = sender as Control;
            if (control == null)
            {
                return;
            }

            TextBox textBox = control as TextBox;
            if (textBox != null)
            {
                m_CurrentContent = textBox.Text;
                textBox.ForeColor = ThemeManager.Instance.GetTheme().Color.Font;
            }

            string message = null;
            m_ControlToMessage.TryGetValue(control, out message);
            if (message != null)
            {
                m_RolloutTipInfo.ErrorText = message;
                m_RolloutTipInfo.ErrorState = ErrorState.Invalid;
                m_RolloutTipInfo.RolloutWidth = 200;
                m_RolloutTipInfo.ShowRollOutTip(control);
                return;
            }

            string warning;
            m_ControlToWarning.TryGetValue(control, out warning);
            if (warning != null)
            {
                m_RolloutTipInfo.ErrorText = warning;
                m_RolloutTipInfo.ErrorState = ErrorState.Warning;
                m_RolloutTipInfo.RolloutWidth = 200;
                m_RolloutTipInfo.ShowRollOutTip(control);
                return;
            }

            string hint;
            m_ControlToHint.TryGetValue(control, out hint);
            if (hint != null)
            {
                m_RolloutTipInfo.ErrorText = hint;
                m_RolloutTipInfo.ErrorState = ErrorState.Hint;
                m_RolloutTipInfo.RolloutWidth = 200;
                m_RolloutTipInfo.ShowRollOutTip(control);
                return;
            }
        }

        protected void tb_Leave(object sender, EventArgs e)
        {
            m_CurrentContent = null;
            m_RolloutTipInfo.HideRollOutTip();
        }

        /// <summary>
        /// Escape restores the text captured on Enter and puts the caret at the end; it does
        /// nothing once tb_Leave has cleared the capture.
        /// </summary>
        private void tb_KeyDown(object sender, KeyEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            if (textBox != null && e.KeyCode == Keys.Escape && m_CurrentContent != null)
            {
                textBox.Text = m_CurrentContent;
                textBox.SelectionStart = textBox.Text.Length;
            }
        }

        /// <summary>
        /// Maps the active button to the block class used for name checks. ClassIDB is checked as
        /// DB, and no button gives Unknown.
        /// </summary>
        private BlockClass GetTRefTypeToCheck()
        {
            if (m_ActiveButton == iconicButtonOB)
            {
                return BlockClass.OB;
            }
            if (m_ActiveButton == iconicButtonFB)
            {
                return BlockClass.FB;
            }
            if (m_ActiveButton == iconicButtonFC)
            {
                return BlockClass.FC;
            }
            if (m_ActiveButton == iconicButtonDB || m_ActiveButton == iconicButtonClassIDB)
            {
                return BlockClass.DB;
            }
            if (m_ActiveButton == iconicButtonClass)
            {
                return BlockClass.Class;
            }
            return BlockClass.Unknown;
        }

        /// <summary>
        /// When collapsed, only the header height counts and the palette keeps its size; when
        /// expanded, header plus container becomes the palette height. Example: header 24 and
        /// container 180, expanded, gives 204, so the buttons panel moves to X 0 and palette top +
        /// 204, and the dialog height becomes the buttons' bottom.
        /// </summary>
        private void paletteDetails_CollapsedChanged(object sender, EventArgs e)
        {
            int height = paletteDetails.HeaderHeight;
            if (!paletteDetails.Collapsed)
            {
                height += paletteDetails.ContainerHeight;
                paletteDetails.Height = height;
            }
            panelButtons.Location = new Point(0, paletteDetails.Top + height);
            OnChangeDialogHeight(panelButtons.Bottom);
        }

        public Siemens.Welrator.Lang.ProgUnit.DOLInternal.ISplSwUnit ContainingUnit
        {
            get { return m_ContainingUnit; }
        }

        /// <summary>
        /// Loaded from the working context on every access rather than cached.
        /// </summary>
        IProgrammingLanguageService IParentControl.IProgrammingLanguageService
        {
            get
            {
                return m_WorkingContext.LoadDlc<IProgrammingLanguageService>("PlcLanguages.BlockLogic.CompilerDescriptionService");
            }
        }

        ISettingsService IParentControl.ISettingsService
        {
            get
            {
                return m_SettingsService;
            }
        }

        public VELVOTROInfo PLC
        {
            get
            {
                return m_PLC;
            }
        }

        ICoreObject IParentControl.Parent
        {
            get
            {
                return m_Parent;
            }
        }

        /// <summary>
        /// True while the cancel button holds focus; CancelTextBoxValidation below reports the same
        /// state.
        /// </summary>
        bool IParentControl.IsAborting
        {
            get { return this.panelButtons.ButtonCancel.Focused; }
        }

        /// <summary>
        /// A null parent counts as deleted, as does a parent that is being deleted.
        /// </summary>
        bool IParentControl.IsCoreParentDeleted
        {
            get
            {
                if (m_Parent == null)
                {
                    return true;
                }

                if (m_Parent.IsDeleted || m_Parent.IsDeleting)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Shows one tip, chosen by priority: the stored error, then the stored warning, then
        /// hintText or, when that is empty, the stored hint. If none applies, nothing is shown; the
        /// width is always 200.
        /// </summary>
        void IParentControl.ShowRolloutTip(Control sender, string hintText)
        {
            m_ControlToMessage.TryGetValue(sender, out var message);
            if (message != null)
            {
                m_RolloutTipInfo.ErrorText = message;
                m_RolloutTipInfo.ErrorState = ErrorState.Invalid;
                m_RolloutTipInfo.RolloutWidth = 200;
                m_RolloutTipInfo.ShowRollOutTip(sender);
                return;
            }
            m_ControlToWarning.TryGetValue(sender, out var warning);
            if (warning != null)
            {
                m_RolloutTipInfo.ErrorText = warning;
                m_RolloutTipInfo.ErrorState = ErrorState.Warning;
                m_RolloutTipInfo.RolloutWidth = 200;
                m_RolloutTipInfo.ShowRollOutTip(sender);
                return;
            }

            if (string.IsNullOrEmpty(hintText))
            {
                m_ControlToHint.TryGetValue(sender, out hintText);
            }
            if (!string.IsNullOrEmpty(hintText))
            {
                m_RolloutTipInfo.ErrorText = hintText;
                m_RolloutTipInfo.ErrorState = ErrorState.Hint;
                m_RolloutTipInfo.RolloutWidth = 200;
                m_RolloutTipInfo.ShowRollOutTip(sender);
                return;
            }
        }

        void IParentControl.HideRolloutTip()
        {
            m_RolloutTipInfo.HideRollOutTip();
        }

        void IParentControl.SetName(string name)
        {
            panelName.TextBoxName.Text = name;
        }

        /// <summary>
        /// Captures the four header boxes and arms RestoreHeaderAttributes.
        /// </summary>
        void IParentControl.SaveHeaderAttributes()
        {
            m_HeaderAuthor = this.paletteDetails.TextBoxAuthor.Text;
            m_HeaderFamily = this.paletteDetails.TextBoxFamily.Text;
            m_HeaderVersion = this.paletteDetails.TextBoxVersion.Text;
            m_HeaderUserID = paletteDetails.TextBoxUserID.Text;
			m_RestoreNeeded = true;
        }

        /// <summary>
        /// Puts back the captured values only after a save, and disarms the restore in either case,
        /// so a second call without a new save changes nothing.
        /// </summary>
        void IParentControl.RestoreHeaderAttributes(bool enable)
        {
            if(m_RestoreNeeded)
            {
                IParentControl parentControl = this;
                parentControl.EnableTextboxAuthor(enable, m_HeaderAuthor);
                parentControl.EnableTextboxFamily(enable, m_HeaderFamily);
                parentControl.EnableTextboxVersion(enable, m_HeaderVersion);
                parentControl.EnableTextboxUserId(enable, m_HeaderUserID);
            }
            m_RestoreNeeded = false;
        }

        /// <summary>
        /// Returns true when the parent is deleting or deleted. Otherwise it first removes any
        /// stored error for the box. With no selection it stores and shows a new error, and the
        /// result is true only if no error was stored before the call. With a selection the result
        /// is false.
        /// </summary>
        bool IParentControl.ValidateComboBox(ComboBox comboBox)
        {
            if (m_Parent.IsDeleting || m_Parent.IsDeleted)
            {
                return true;
            }

            string tooltip;
            bool retVal = false;
			m_ControlToMessage.TryGetValue(comboBox, out tooltip);
			if (tooltip != null)
			{
				m_ControlToMessage.Remove(comboBox);
			}
			else
			{
				retVal = true;
			}

			if (comboBox.SelectedItem == null)
			{
				m_ControlToMessage[comboBox] = m_FeedbackResourceManager.GetString("BL_EmptyDatatypeSelection");
				((IParentControl)this).HideRolloutTip();
				((IParentControl)this).ShowRolloutTip(comboBox, tooltip);
				return retVal;
			}

			// Validation successful.
			return false;
		}

		/// <summary>
		/// Same result pattern as ValidateComboBox: true while the parent is deleting or deleted,
		/// and on rejected input true only if the box had no stored error before. Accepted input
		/// hides the tip, resets the color and returns false.
		/// </summary>
		bool IParentControl.ValidateArrayDBUpperLimit(TextBox textBox, string typeName)
		{
			string tooltip;
			var retVal = false;
			var showTooltip = false;

			if (m_Parent.IsDeleting || m_Parent.IsDeleted)
			{
				return true;
			}

			m_ControlToMessage.TryGetValue(textBox, out tooltip);
			if (tooltip != null)
			{
				m_ControlToMessage.Remove(textBox);
			}
			else
			{
				retVal = true;
			}

			// The bound depends on the element type's size and the largest DB the PLC allows; see
			// CalculateArrayDBUpperLimit.
			long upperBound = CalculateArrayDBUpperLimit(typeName);

			tooltip = m_FeedbackResourceManager.GetString("BL_INVALID_UPPER_BOUND");
			// Example: a bound of 32767 formats the message with 0 and 32767; the text 40000, -1
			// or abc is then rejected, while 0 through 32767 passes.
			tooltip = string.Format(tooltip, "0", upperBound);

			long newBound = 0;
			if (!long.TryParse(textBox.Text, out newBound))               // Input was not parsable as an integer.
			{
				showTooltip = true;
			}
			else if (newBound > upperBound || newBound < 0)         // Input was an integer but is to high or negative.
			{
				showTooltip = true;
			}
			else if (string.IsNullOrEmpty(textBox.Value.ToString()))  // No input value.
			{
				showTooltip = true;
			}

			// A rejected value stores the error so that OK and Create stay blocked until the value
			// passes.
			if (showTooltip)
			{
				m_ControlToMessage[textBox] = tooltip;
				textBox.ForeColor = ThemeManager.Instance.GetTheme().Color.Error;
				((IParentControl)this).HideRolloutTip();
				((IParentControl)this).ShowRolloutTip(textBox, tooltip);
				return retVal;
			}

			// Validation successful.
			((IParentControl)this).HideRolloutTip();
			textBox.ForeColor = ThemeManager.Instance.GetTheme().Color.Font;
			return false;
		}

        void IParentControl.EnableTextboxTitle(bool enable)
        {
            paletteDetails.TextBoxTitle.Enabled = enable;
        }

        void IParentControl.EnableTextboxComment(bool enable)
        {
            paletteDetails.TextBoxComment.Enabled = enable;
        }

        void IParentControl.EnableTextboxAuthor(bool enable, string value)
        {
            paletteDetails.TextBoxAuthor.Enabled = enable;
            paletteDetails.TextBoxAuthor.Text = value;
        }

        void IParentControl.EnableTextboxFamily(bool enable, string value)
        {
            paletteDetails.TextBoxFamily.Enabled = enable;
            paletteDetails.TextBoxFamily.Text = value;
        }

        void IParentControl.EnableTextboxVersion(bool enable, string value)
        {
            paletteDetails.TextBoxVersion.Enabled = enable;
            paletteDetails.TextBoxVersion.Text = value;
        }

        void IParentControl.EnableTextboxUserId(bool enable, string value)
        {
            paletteDetails.TextBoxUserID.Enabled = enable;
            paletteDetails.TextBoxUserID.Text = value;
        }

        /// <summary>
        /// Overwrites any earlier error for the same control.
        /// </summary>
        void IParentControl.AddMessage(Control sender, string message)
        {
            m_ControlToMessage[sender] = message;
        }

        /// <summary>
        /// Returns true only when a non-null error was stored and has now been removed.
        /// </summary>
        bool IParentControl.RemoveMessage(Control sender)
        {
            string message = null;
            m_ControlToMessage.TryGetValue(sender, out message);
            if (message != null)
            {
                m_ControlToMessage.Remove(sender);
            }
            return message != null;
        }

        /// <summary>
        /// Uses Add, while AddMessage and AddWarning assign by key.
        /// </summary>
        void IParentControl.AddHint(Control sender, string hint)
		{
			m_ControlToHint.Add(sender, hint);
		}

		bool IParentControl.RemoveHint(Control sender)
		{
			string hint = null;
			m_ControlToHint.TryGetValue(sender, out hint);
			if (hint != null)
			{
				m_ControlToHint.Remove(sender);
			}
			return hint != null;
		}

		void IParentControl.AddWarning(Control sender, string message)
		{
			m_ControlToWarning[sender] = message;
		}

		bool IParentControl.RemoveWarning(Control sender)
		{
			string warning = null;
			m_ControlToWarning.TryGetValue(sender, out warning);
			if (warning != null)
			{
				m_ControlToWarning.Remove(sender);
			}
			return warning != null;
		}

        bool IParentControl.CancelTextBoxValidation
        {
            get { return this.panelButtons.ButtonCancel.Focused; }
        }

        bool IParentControl.CreationStarted
        {
            get { return m_CreationStarted; }
        }

        /// <summary>
        /// Builds a fresh command on each call from the name panel, the active details control and
        /// the header boxes, and stores it in m_NewBlockCommand. The parent object is its only
        /// command object.
        /// </summary>
        public void GenerateCommand()
        {
            ICommandProcessor commandProcessor = m_WorkingContext.GetCommonService<ICommandProcessor>();
            m_NewBlockCommand = commandProcessor.CreateCommand(c_BlockProcessorNewBlock);

            // OpenBlock is added only when checked; buttonCreate_Click tests for its presence and
            // its text.
            if (panelButtons.CheckBoxOpenEditor.Checked)
            {
                m_NewBlockCommand.Arguments.Add("OpenBlock", "true");
            }

            // Creates the command object list when the processor returns none.
            if (m_NewBlockCommand.CommandObjects == null)
            {
                m_NewBlockCommand.CommandObjects = new List<object>(1);
            }

            m_NewBlockCommand.CommandObjects.Add(m_Parent);
            m_NewBlockCommand.WorkingContext = m_WorkingContext;
            m_NewBlockCommand.Arguments.Add("CreatedByUI", true);

            // With a namespace the name is qualified. Example: namespace Motors and name Block_1
            // give Motors.Block_1 plus HasNamespace true; an empty or missing namespace box sends
            // Block_1 alone.
            string name = panelName.TextBoxName.Text;
            if (panelName.TextBoxNamespace != null && !string.IsNullOrEmpty(panelName.TextBoxNamespace.Text))
            {
                name = panelName.TextBoxNamespace.Text + "." + name;
                m_NewBlockCommand.Arguments.Add("HasNamespace", true);
            }
            m_NewBlockCommand.Arguments.Add("Name", name);
            m_NewBlockCommand.Arguments.Add("Extension", m_CallHandlingExtension);
            // Type-specific arguments come from the active details control, so a kind must already
            // be selected here.
            m_ActiveDetailsControl.FillNewBlockCommand(m_NewBlockCommand);

            // Header fields are added only when their text is not empty, and the user ID box feeds
            // HeaderName.
            AddArgumentFromControl(m_NewBlockCommand.Arguments, "Title", paletteDetails.TextBoxTitle);
            AddArgumentFromControl(m_NewBlockCommand.Arguments, "Comment", paletteDetails.TextBoxComment);
            AddArgumentFromControl(m_NewBlockCommand.Arguments, "HeaderName", paletteDetails.TextBoxUserID);
            AddArgumentFromControl(m_NewBlockCommand.Arguments, "HeaderFamily", paletteDetails.TextBoxFamily);
            AddArgumentFromControl(m_NewBlockCommand.Arguments, "HeaderVersion", paletteDetails.TextBoxVersion);
            AddArgumentFromControl(m_NewBlockCommand.Arguments, "HeaderAuthor", paletteDetails.TextBoxAuthor);
        }

        /// <summary>
        /// Both overloads share ValidateNumber; the OB overload passes the OB type, so that type's
        /// own number check decides validity.
        /// </summary>
        bool IParentControl.ValidateNumber(NumericUpDown numericUpDownNumber, BlockClass blockType)
        {
            return ValidateNumber(numericUpDownNumber, blockType, null);
        }

        bool IParentControl.ValidateNumber(NumericUpDown numericUpDownNumber, IOBType obType)
        {
            return ValidateNumber(numericUpDownNumber, BlockClass.OB, obType);
        }

        /// <summary>
        /// Returns true when validation is skipped, because the parent is deleting or deleted or
        /// the dialog result is already OK, and when the number is rejected. It returns false
        /// otherwise, including for conflicts that only show a tip.
        /// </summary>
        private bool ValidateNumber(NumericUpDown numericUpDownNumber, BlockClass blockType, IOBType obType)
        {
            if (m_Parent.IsDeleting || m_Parent.IsDeleted || m_ParentForm?.DialogResult == DialogResult.OK)
            {
                return true;
            }

            string tooltip;
			// A stale error is dropped first, so a number that now passes clears the block on OK
			// and Create.
			m_ControlToMessage.TryGetValue(numericUpDownNumber, out tooltip);
			if (tooltip != null)
			{
				m_ControlToMessage.Remove(numericUpDownNumber);
			}

            var value = numericUpDownNumber.Text;
            bool isParsable = int.TryParse(value, out var number);
            // Without an OB type the PLC's edit attributes decide; with one, the OB type's own
            // IsValidNumber does. An unparsable text is checked as 0 but is rejected anyway.
            bool isValid = obType == null
				? PLC.MDD.EditAttributes.IsSupported(blockType, number)
				: obType.IsValidNumber(number);

			// Unparsable or unsupported numbers store an error, turn the box to the error color
			// and return true.
			if (!isParsable || !isValid)
            {
                var errorMessage = GetInvalidNumberErrorMessage(blockType, obType);
                ShowTooltip(numericUpDownNumber, errorMessage);
                return true;
            }

            var os = m_WorkingContext.GetCommonService<IMakeInternal>();
            // Conflicts found by IMakeInternal only show an error or warning tip. No error is
            // stored, so they do not block OK or Create.
            BlockNumberError errorType = os.IsBlockNumberCausingError(PLC, blockType, number, false);

            if (errorType == BlockNumberError.NumberConflict)
            {
                m_RolloutTipInfo.ErrorText = m_FeedbackResourceManager.GetString("BL_BLOCK_NUMBER_CONFLICT");
				m_RolloutTipInfo.ErrorState = ErrorState.Invalid;
				m_RolloutTipInfo.RolloutWidth = 200;
				m_RolloutTipInfo.ShowRollOutTip(numericUpDownNumber);
                return false;
            }
            if (errorType == BlockNumberError.NumberConflictWarning)
            {
                m_RolloutTipInfo.ErrorText = m_FeedbackResourceManager.GetString("BL_BLOCK_NUMBER_CONFLICT_WARNING");
                m_RolloutTipInfo.ErrorState = ErrorState.Warning;
                m_RolloutTipInfo.RolloutWidth = 200;
                m_RolloutTipInfo.ShowRollOutTip(numericUpDownNumber);
                return false;
            }

            ((IParentControl)this).HideRolloutTip();
            numericUpDownNumber.ForeColor = ThemeManager.Instance.GetTheme().Color.Font;
            return false;
        }

        /// <summary>
        /// OB subtype strings force OB whatever the class filter says; otherwise the filter is
        /// returned as is, with Unknown meaning no restriction.
        /// </summary>
        private BlockClass FilterForBlockClass()
        {
            if (m_Settings.OBSubtypeStrings != null)
            {
                return BlockClass.OB;
            }
            else
            {
                if (m_Settings.BlockClassFilter != BlockClass.Unknown)
                {
                    return m_Settings.BlockClassFilter;
                }
                else
                {
                    return BlockClass.Unknown;
                }
            }
        }
        #endregion


        #region Hint Textbox
        /// <summary>
        /// Stores the error so that it blocks creation, then shows it through ShowRolloutTip, where
        /// the stored error takes priority.
        /// </summary>
        private void ShowTooltip(NumericUpDown control, string message)
        {
            m_ControlToMessage[control] = message;
            control.ForeColor = ThemeManager.Instance.GetTheme().Color.Error;
            ((IParentControl)this).ShowRolloutTip(control, message);
        }
        #endregion

        /// <summary>
        /// Empty texts are skipped, so the command carries no empty header arguments.
        /// </summary>
        private static void AddArgumentFromControl(NameObjectCollection arguments, string argumentName, Control control)
        {
            if (control.Text.Length > 0)
            {
                arguments.Add(argumentName, control.Text);
            }
        }

        /// <summary>
        /// Portal view has only Create, which takes over Cancel's position.
        /// </summary>
        private void PostInitialize()
        {
            panelButtons.ButtonCancel.Visible = false;
            panelButtons.ButtonCancel.Enabled = false;
            panelButtons.ButtonOK.Visible = false;
            panelButtons.ButtonOK.Enabled = false;
            panelButtons.ButtonCreate.Visible = true;
            panelButtons.ButtonCreate.Enabled = true;
            panelButtons.ButtonCreate.Location = panelButtons.ButtonCancel.Location;
        }

        /// <summary>
        /// For OB it lists every allowed range, taken from the OB type or, without one, from the
        /// PLC's OB range list. For other kinds it gives the single minimum–maximum range of that
        /// block class.
        /// </summary>
        private string GetInvalidNumberErrorMessage(BlockClass blockType, IOBType obType)
        {
            IMDDServiceEdit editAttributes = PLC.MDD.EditAttributes;
            if (blockType == BlockClass.OB)
            {
                List<MDDMinMax> ranges = obType?.Numbers.Select(range => new MDDMinMax((int)range.minimum, (int)range.maximum)).ToList()
                    ?? editAttributes.OBRangeList;

                var rangesText = new StringBuilder();
                string separator = null;
                // Example: the ranges 1–1 and 30–38 give "1; 30-38". The first Append receives the
                // null separator and adds nothing, and single-value ranges print one number.
                foreach (MDDMinMax range in ranges)
                {
                    rangesText.Append(separator);
                    separator = "; ";
                    if (range.MinValue == range.MaxValue)
                    {
                        rangesText.Append(range.MinValue);
                    }
                    else
                    {
                        rangesText.AppendFormat("{0}-{1}", range.MinValue, range.MaxValue);
                    }
                }
                return string.Format(m_FeedbackResourceManager.GetString("BL_INVALID_RANGES"), rangesText);
            }

            MDDMinMax blockNumberRange = editAttributes.GetBlockNumberRange(blockType);
            return string.Format(m_FeedbackResourceManager.GetString("BL_INVALID_BLOCK_NUMBER"), blockNumberRange.MinValue, blockNumberRange.MaxValue);
        }

        /// <summary>
        /// Icons are requested at 48×48 logical size converted to device pixels.
        /// </summary>
        private Bitmap GetBitmap(string iconName)
        {
            ImageResource imageResource = m_ImageResourceManager.Get(typeof(MenuService), iconName);
            return imageResource.Bitmap(DpiAwarenessHelper.LogicalToDeviceSize(new Size(48, 48), 0));
        }

        /// <summary>
        /// Runs after construction. It creates one details control per button and stores it in the
        /// button's Tag, wires the clicks and sets up the icons. It then applies the class filter,
        /// fills the names, restores the palette and selects the last used button and tab.
        /// </summary>
        protected override void OnLoad(EventArgs eventData)
        {
            base.OnLoad(eventData);

            // The OB details control depends on whether the PLC is a plus PLC; each details
            // control starts hidden at (1, 1) until its button is chosen.
            Control userControl = PLC.IsPlusPLC ? (Control)new TypeDetailsOB_Plus(this, m_Settings) : new TypeDetailsOB(this);
            userControl.Visible = false;
            userControl.Location = new Point(1, 1);
            iconicButtonOB.Tag = userControl;
            iconicButtonOB.Click += OnIconicButton_Click;
            m_TypeButtons.Add(iconicButtonOB);

            userControl = new TypeDetailsFBFC(this, BlockClass.FB, m_Settings);
            userControl.Visible = false;
            userControl.Location = new Point(1, 1);
            iconicButtonFB.Tag = userControl;
            iconicButtonFB.Click += OnIconicButton_Click;
            m_TypeButtons.Add(iconicButtonFB);

            userControl = new TypeDetailsFBFC(this, BlockClass.FC, m_Settings);
            userControl.Visible = false;
            userControl.Location = new Point(1, 1);
            iconicButtonFC.Tag = userControl;
            iconicButtonFC.Click += OnIconicButton_Click;
            m_TypeButtons.Add(iconicButtonFC);

            // This DB control is kept in m_TypeDetailsDB; the ClassIDB control below is built with
            // false instead of true.
            userControl = new TypeDetailsDB(this, m_CallHandlingExtension, true);
            userControl.Visible = false;
            userControl.Location = new Point(1, 1);
            iconicButtonDB.Tag = userControl;
            iconicButtonDB.Click += OnIconicButton_Click;
            m_TypeButtons.Add(iconicButtonDB);
            m_TypeDetailsDB = (TypeDetailsDB)userControl;

            if (m_IsOOPSupported)
            {
                userControl = new TypeDetailsClass(this);
                userControl.Visible = false;
                userControl.Location = new Point(1, 1);
                iconicButtonClass.Tag = userControl;
                iconicButtonClass.Click += OnIconicButton_Click;
                m_TypeButtons.Add(iconicButtonClass);

                userControl = new TypeDetailsDB(this, m_CallHandlingExtension, false);
                userControl.Visible = false;
                userControl.Location = new Point(1, 1);
                iconicButtonClassIDB.Tag = userControl;
                // ClassIDB is enabled only when looking up BlockClass.Class blocks with address -1
                // returns at least one block.
                iconicButtonClassIDB.Enabled = PLC.Lookup.FindBlocksByAddress(BlockClass.Class, -1).Count > 0;
                iconicButtonClassIDB.Click += OnIconicButton_Click;
                m_TypeButtons.Add(iconicButtonClassIDB);
                m_TypeDetailsClassIDB = (TypeDetailsDB)userControl;
            }

            iconicButtonDB.ButtonLayout = IconicButtonLayout.ImageTop;
            iconicButtonDB.IconDefault = GetBitmap("ICO_PE_ProgramBlockSFB-FB-DBInstance_48x48");
            iconicButtonDB.IconDisabled = GetBitmap("ICO_PE_ProgramBlockSFB-FB-DBInstance_48x48");
            iconicButtonDB.IconDown = GetBitmap("ICO_PE_ProgramBlockSFB-FB-DBInstance_48x48");
            iconicButtonDB.IconNormal = GetBitmap("ICO_PE_ProgramBlockSFB-FB-DBInstance_48x48");
            iconicButtonDB.IconOver = GetBitmap("ICO_PE_ProgramBlockSFB-FB-DBInstance_48x48");
            iconicButtonDB.MultiLanguageText = new MultiLanguageString("DBFullName", typeof(PropertiesNames));
            iconicButtonDB.SwitchMode = true;
            iconicButtonDB.TextAlign = ContentAlignment.MiddleCenter;

            iconicButtonFC.ButtonLayout = IconicButtonLayout.ImageTop;
            iconicButtonFC.IconDefault = GetBitmap("ICO_PE_ProgramBlockFC_48x48");
            iconicButtonFC.IconDisabled = GetBitmap("ICO_PE_ProgramBlockFC_48x48");
            iconicButtonFC.IconDown = GetBitmap("ICO_PE_ProgramBlockFC_48x48");
            iconicButtonFC.IconNormal = GetBitmap("ICO_PE_ProgramBlockFC_48x48");
            iconicButtonFC.IconOver = GetBitmap("ICO_PE_ProgramBlockFC_48x48");
            iconicButtonFC.MultiLanguageText = new MultiLanguageString("FCFullName", typeof(PropertiesNames));
            iconicButtonFC.SwitchMode = true;
			// FC starts switched on, matching the default selection.
			iconicButtonFC.SwitchState = true;
			iconicButtonFC.TextAlign = ContentAlignment.MiddleCenter;

            iconicButtonFB.ButtonLayout = IconicButtonLayout.ImageTop;
            iconicButtonFB.IconDefault = GetBitmap("ICO_PE_ProgramBlockFB_48x48");
            iconicButtonFB.IconDisabled = GetBitmap("ICO_PE_ProgramBlockFB_48x48");
            iconicButtonFB.IconDown = GetBitmap("ICO_PE_ProgramBlockFB_48x48");
            iconicButtonFB.IconNormal = GetBitmap("ICO_PE_ProgramBlockFB_48x48");
            iconicButtonFB.IconOver = GetBitmap("ICO_PE_ProgramBlockFB_48x48");
            iconicButtonFB.MultiLanguageText = new MultiLanguageString("FBFullName", typeof(PropertiesNames));
            iconicButtonFB.SwitchMode = true;
            iconicButtonFB.TextAlign = ContentAlignment.MiddleCenter;

            iconicButtonOB.ButtonLayout = IconicButtonLayout.ImageTop;
            iconicButtonOB.IconDefault = GetBitmap("ICO_PE_ProgramBlockOB_48x48");
            iconicButtonOB.IconDisabled = GetBitmap("ICO_PE_ProgramBlockOB_48x48");
            iconicButtonOB.IconDown = GetBitmap("ICO_PE_ProgramBlockOB_48x48");
            iconicButtonOB.IconNormal = GetBitmap("ICO_PE_ProgramBlockOB_48x48");
            iconicButtonOB.IconOver = GetBitmap("ICO_PE_ProgramBlockOB_48x48");
            iconicButtonOB.MultiLanguageText = new MultiLanguageString("OBFullName", typeof(PropertiesNames));
            iconicButtonOB.SwitchMode = true;
            iconicButtonOB.TextAlign = ContentAlignment.MiddleCenter;

            iconicButtonClass.ButtonLayout = IconicButtonLayout.ImageTop;
            iconicButtonClass.IconDefault = GetBitmap("ICO_PE_ProgramBlockCB");
            iconicButtonClass.IconDisabled = GetBitmap("ICO_PE_ProgramBlockCB");
            iconicButtonClass.IconDown = GetBitmap("ICO_PE_ProgramBlockCB");
            iconicButtonClass.IconNormal = GetBitmap("ICO_PE_ProgramBlockCB");
            iconicButtonClass.IconOver = GetBitmap("ICO_PE_ProgramBlockCB");
            iconicButtonClass.MultiLanguageText = new MultiLanguageString("CBFullName", typeof(PropertiesNames));
            iconicButtonClass.SwitchMode = true;
            iconicButtonClass.TextAlign = ContentAlignment.MiddleCenter;

            iconicButtonClassIDB.ButtonLayout = IconicButtonLayout.ImageTop;
            iconicButtonClassIDB.IconDefault = GetBitmap("ICO_PE_ProgramBlockCB-DBInstance");
            iconicButtonClassIDB.IconDisabled = GetBitmap("ICO_PE_ProgramBlockCB-DBInstance");
            iconicButtonClassIDB.IconDown = GetBitmap("ICO_PE_ProgramBlockCB-DBInstance");
            iconicButtonClassIDB.IconNormal = GetBitmap("ICO_PE_ProgramBlockCB-DBInstance");
            iconicButtonClassIDB.IconOver = GetBitmap("ICO_PE_ProgramBlockCB-DBInstance");
            iconicButtonClassIDB.MultiLanguageText = new MultiLanguageString("ICBFullName", typeof(PropertiesNames));
            iconicButtonClassIDB.SwitchMode = true;
            iconicButtonClassIDB.TextAlign = ContentAlignment.MiddleCenter;

            // The tab pages take this control's back color so they blend with it.
            tabPageStandardBlocks.BackColor = BackColor;
            tabPageExtendedBlocks.BackColor = BackColor;

            // Computes the remembered names before the name box is filled below.
            LoadEntityNames();

            // A filter for OB or FB hides every other button and the extended tab and forces that
            // button; other filters keep the restored choice.
            BlockClass blockClass = FilterForBlockClass();
            switch (blockClass)
            {
                case BlockClass.OB:
                    iconicButtonFB.Visible = false;
                    iconicButtonFC.Visible = false;
                    iconicButtonDB.Visible = false;
                    if (m_IsOOPSupported)
                    {
                        iconicButtonClass.Visible = false;
                        iconicButtonClassIDB.Visible = false;
                        // Index 1 is the extended tab page, which holds only the class buttons.
                        tabControl.TabPages.Remove(tabControl.TabPages[1]);
                    }
                    m_LastSelectedButton = ButtonId.OB;
                    break;

                case BlockClass.FB:
                    iconicButtonOB.Visible = false;
                    iconicButtonFC.Visible = false;
                    iconicButtonDB.Visible = false;
                    if (m_IsOOPSupported)
                    {
                        iconicButtonClass.Visible = false;
                        iconicButtonClassIDB.Visible = false;
                        tabControl.TabPages.Remove(tabControl.TabPages[1]);
                    }
                    m_LastSelectedButton = ButtonId.FB;
                    break;

                default:
                    if (m_LastSelectedButton == ButtonId.None)           // Not restored from settings
                    {
                        m_LastSelectedButton = ButtonId.FC;				 // Select FC by default
                    }
                    break;
            }

			// The code name is shown first; OnIconicButton_Click swaps in the data or class name
			// when the selected kind needs it.
			panelName.TextBoxName.Text = OldCodeBlockName;
            if (panelName.TextBoxNamespace != null)
            {
                panelName.TextBoxNamespace.Text = DefaultNamespace;
            }

			// Restores the palette state and calls the collapse handler directly, so the buttons
			// panel and dialog height follow the restored state.
			var defaultValue = this.m_SettingsService.GetValue<int>("BlockLogic/Language/Welrator-PlcLanguages-NewBlockDialogCollapsed");
			this.paletteDetails.Collapsed = defaultValue > 0;
			this.paletteDetails_CollapsedChanged(null, null);

			// Enter and Escape in the hosting form map to OK and Cancel.
			m_ParentForm = Parent as Form;
            if (m_ParentForm != null)
            {
                m_ParentForm.AcceptButton = panelButtons.ButtonOK;
                m_ParentForm.CancelButton = panelButtons.ButtonCancel;
            }

			// Picks the button to select from the stored tab and button ids; an unknown tab, an
			// unknown id or no OOP support leaves it null.
			IconicButton lastButton = null;
			switch (m_LastSelectedTabIndex)
			{
				case (int)TabIndexNr.StandardBlocks:
                    lastButton = GetIconicButton(m_LastSelectedButton);
					break;
				case (int)TabIndexNr.ExtendedBlocks:
					if (m_IsOOPSupported)
					{
                        // Any stored extended id below Class, including None and the standard ids,
                        // becomes Class.
                        if (m_LastSelectedButtonExtended < ButtonId.Class)
						{
                            m_LastSelectedButtonExtended = ButtonId.Class;
                        }
                        lastButton = GetIconicButton(m_LastSelectedButtonExtended);
                        // A stored ClassIDB whose button is disabled, because no class exists,
                        // falls back to Class.
                        if ((m_LastSelectedButtonExtended == ButtonId.ClassIDB && !iconicButtonClassIDB.Enabled)
                            || lastButton == null)
                        {
                            lastButton = iconicButtonClass;
                            m_LastSelectedButtonExtended = ButtonId.Class;
						}
					}
		            break;
			}

            // No usable stored choice: select FC on the standard tab.
            if (lastButton == null)						// Default
			{
				m_LastSelectedTabIndex = (int)TabIndexNr.StandardBlocks;
				m_LastSelectedButton = ButtonId.FC;
				OnIconicButton_Click(iconicButtonFC, EventArgs.Empty);
			}

			// Selecting the tab afterwards raises tabControl_SelectedIndexChanged, which reselects
			// that tab's last button.
			if (lastButton != null)
			{
				OnIconicButton_Click(lastButton, EventArgs.Empty);
				lastButton.Focus();
				if (m_IsOOPSupported)
				{
					tabControl.SelectedIndex = m_LastSelectedTabIndex;
				}
			}
        }

        /// <summary>
        /// Asks the block service for unique default names for the code, data and class kinds, each
        /// formatted with 1. When namespaces are allowed, the unit's default namespace is used as a
        /// prefix for the uniqueness check.
        /// </summary>
        private void LoadEntityNames()
        {
            if (IsNamespaceAllowed())
            {
                DefaultNamespace = m_ContainingUnit.DefaultNamespace;
            }
			IBlockService blockService = this.m_WorkingContext.GetCommonService<IBlockService>();
			if (string.IsNullOrEmpty(DefaultNamespace))
			{
				OldCodeBlockName = blockService.GetUniqueName(m_Parent, string.Format(m_DefaultCodeBlockName, 1));
				OldDataBlockName = blockService.GetUniqueName(m_Parent, string.Format(m_DefaultDataBlockName, 1));
				OldClassBlockName = blockService.GetUniqueName(m_Parent, string.Format(m_DefaultClassBlockName, 1));
			}
			else
			{
				// Example: namespace Lib turns a default name Block_1 into Lib.Block_1. If the
				// service returns Lib.Block_2, removing the 4 characters of "Lib." keeps Block_2.
				string defaultNamespaceString = DefaultNamespace + ".";
				int defaultNamespaceStringLength = defaultNamespaceString.Length;
				string codeBlockNameTemp = blockService.GetUniqueName(m_Parent, defaultNamespaceString + string.Format(m_DefaultCodeBlockName, 1));
				OldCodeBlockName = codeBlockNameTemp.Remove(0, defaultNamespaceStringLength);
				string dataBlockNameTemp = blockService.GetUniqueName(m_Parent, defaultNamespaceString + string.Format(m_DefaultDataBlockName, 1));
				OldDataBlockName = dataBlockNameTemp.Remove(0, defaultNamespaceStringLength);
				string classBlockNameTemp = blockService.GetUniqueName(m_Parent, defaultNamespaceString + string.Format(m_DefaultClassBlockName, 1));
				OldClassBlockName = classBlockNameTemp.Remove(0, defaultNamespaceStringLength);
			}
		}

        /// <summary>
        /// Create wins when it is enabled, otherwise OK; when both are disabled nothing happens.
        /// </summary>
        void IParentControl.CommitCreation()
        {
            if (panelButtons.ButtonCreate.Enabled)
            {
                panelButtons.ButtonCreate.Select();
                buttonCreate_Click(panelButtons.ButtonOK, EventArgs.Empty);
            }
            else
            {
                if (panelButtons.ButtonOK.Enabled)
                {
                    panelButtons.ButtonOK.Select();
                    buttonOK_Click(panelButtons.ButtonOK, EventArgs.Empty);
                }
            }
        }

		BlockClass IParentControl.GetTRefTypeToCheck()
        {
            return GetTRefTypeToCheck();
        }

        /// <summary>
        /// Loaded from the working context once and then cached.
        /// </summary>
        INameConstraintFactory IParentControl.GetNameConstraintFactory()
		{
            if (m_NameConstraintFactory == null)
            {
                m_NameConstraintFactory = m_WorkingContext.LoadDlc<INameConstraintFactory>("Lang.Platform.Namespaces.NameConstraintFactory");
            }
            return m_NameConstraintFactory;
		}

        /// <summary>
        /// Built anew on every call, so it always checks against the block class of the current
        /// button.
        /// </summary>
        IUniquenessValidator IParentControl.GetUniquenessValidator()
        {
			ILegacyBlockUniquenessService uniquenessService = ((IParentControl)this).GetUniquenessService();
			var extendedBlockType = new ExtendedBlockType(GetTRefTypeToCheck());
			return new BlockUniquenessValidatorForTarget(PLC.ControllerTarget, extendedBlockType, uniquenessService);
        }

        /// <summary>
        /// Created once with the working context's name service and then reused.
        /// </summary>
        ILegacyBlockUniquenessService IParentControl.GetUniquenessService()
        {
	        if (m_UniquenessService == null)
	        {
		        var nameService = GetNameService();
		        m_UniquenessService = new BlockUniquenessService(m_WorkingContext, nameService);
	        }
	        return m_UniquenessService;
        }

		private INameService GetNameService()
		{
			if (m_NameService == null)
			{
				m_NameService = m_WorkingContext.GetCommonService<INameService>();
			}
			return m_NameService;
		}

        /// <summary>
        /// Built once for the PLC's software target and reused afterwards; later changes to the
        /// target do not rebuild it.
        /// </summary>
        ISemanticTree IParentControl.GetSemanticTree()
		{
			if (m_SemanticTree == null)
			{
                var semanticTreeFactory = m_WorkingContext.LoadDlc<ISemanticTreeFactory>("Lang.Symbols.SemanticModel.SemanticTreeFactory");
                m_SemanticTree = semanticTreeFactory.CreateSemanticTree(GetSplSwTarget(), false);
			}
			return m_SemanticTree;
		}

		#region Design Time IconicButton Click
		/// <summary>
		/// Remembers the tab and reselects that tab's last button. On the extended tab, a missing
		/// or disabled button falls back to Class.
		/// </summary>
		private void tabControl_SelectedIndexChanged(object sender, EventArgs e)
		{
			IconicButton iconicButton = null;
			m_LastSelectedTabIndex = tabControl.SelectedIndex;
			switch (tabControl.SelectedIndex)
			{
				case (int)TabIndexNr.ExtendedBlocks:
                    iconicButton = GetIconicButton(m_LastSelectedButtonExtended);
                    if (iconicButton == null || !iconicButton.Enabled)
                    {
                        m_LastSelectedButtonExtended = ButtonId.Class;
                        iconicButton = iconicButtonClass;
                    }
                    break;
				default:
                    iconicButton = GetIconicButton(m_LastSelectedButton);
                    break;
            }

            if (iconicButton != null)
            {
                OnIconicButton_Click(iconicButton, EventArgs.Empty);
            }
        }

        #endregion

        #region Runtime IconicButton Click
        /// <summary>
        /// Makes the sender the active button and shows its details control. For every other button
        /// it switches the button off, saves the name it was showing into that kind's memory, and
        /// hides and detaches its control. It then loads the name for the new kind, revalidates and
        /// records the button id.
        /// </summary>
        private void OnIconicButton_Click(object sender, EventArgs e)
        {
            m_ActiveButton = sender as IconicButton;
            if (m_ActiveButton == null)
            {
                return;
            }
            UserControl blockUserControl = (UserControl)m_ActiveButton.Tag;
            // Clicking the button whose control is already shown only keeps it switched on and
            // returns before the wait cursor is set.
            if (blockUserControl != null && blockUserControl.Visible)
            {
                m_ActiveButton.SwitchState = true;
                return;
            }
            Cursor = Cursors.WaitCursor;
            foreach (IconicButton iconicButton in m_TypeButtons)
            {
                if (iconicButton != m_ActiveButton)
                {
                    iconicButton.SwitchState = false;
                    UserControl userControl = (UserControl)iconicButton.Tag;
                    if (userControl != null)
                    {
                        if (userControl.Visible)
                        {
                            // Only the control that is currently visible saves the name; a blank
                            // name keeps the earlier remembered one.
                            string newString = panelName.TextBoxName.Text.Trim();
                            if (iconicButton == iconicButtonDB || iconicButton == iconicButtonClassIDB)
                            {
                                OldDataBlockName = string.IsNullOrWhiteSpace(newString) ? OldDataBlockName : newString;
                            }
                            else if (iconicButton == iconicButtonFB || iconicButton == iconicButtonFC)
                            {
                                OldCodeBlockName = string.IsNullOrWhiteSpace(newString) ? OldCodeBlockName : newString;
                            }
                            else if (iconicButton == iconicButtonClass)
                            {
                                OldClassBlockName = string.IsNullOrWhiteSpace(newString) ? OldClassBlockName : newString;
                            }
                        }
						// Hidden controls are detached from whichever group box currently holds
						// them.
						userControl.Visible = false;

						if (this.groupBoxTypeDetails.Controls.Contains(userControl))
						{
							this.groupBoxTypeDetails.Controls.Remove(userControl);
						}
						else if (this.groupBoxTypeDetailsOop.Controls.Contains(userControl))
						{
							this.groupBoxTypeDetailsOop.Controls.Remove(userControl);
						}
                    }
                }
            }

            m_ActiveDetailsControl = (ITypeDetailsControl)m_ActiveButton.Tag;
            m_ActiveButton.SwitchState = true;

            // The first activation of a details control subscribes it to error events and
            // initializes it; later activations reuse it as it is.
            if (m_ActiveDetailsControl != null && !m_ActivatedDetailsControls.Contains(m_ActiveDetailsControl))
            {
                m_ActiveDetailsControl.AddError += NewBlockControl_AddError;
                m_ActiveDetailsControl.RemoveError += NewBlockControl_RemoveError;
                m_ActivatedDetailsControls.Add(m_ActiveDetailsControl);

                m_ActiveDetailsControl.Initialize();
            }

            if (blockUserControl != null)
            {
				// activate previously used dialog page
				blockUserControl.Visible = true;

				m_PreventDBTypeUpdate = true;
				// The control goes to the class group when the extended tab page is enabled and
				// visible, and to the standard group otherwise.
				if (this.tabPageExtendedBlocks.Enabled && this.tabPageExtendedBlocks.Visible)
				{
					this.groupBoxTypeDetailsOop.Controls.Add(blockUserControl);
				}
				else
				{
					this.groupBoxTypeDetails.Controls.Add(blockUserControl);
				}
                m_PreventDBTypeUpdate = false;

                // The details control's EnableOK enables or disables OK in a Form and Create in
                // portal view.
                if (blockUserControl.Visible)
                {
                    if (m_ActiveDetailsControl.EnableOK)
                    {
                        if (m_View == null)
                        {
                            panelButtons.ButtonOK.Enabled = true;
                        }
                        else
                        {
                            panelButtons.ButtonCreate.Enabled = true;
                        }
                    }
                    else
                    {
                        if (m_View == null)
                        {
                            panelButtons.ButtonOK.Enabled = false;
                        }
                        else
                        {
                            panelButtons.ButtonCreate.Enabled = false;
                        }
                    }
                }
            }

            // OB has no remembered name, so selecting it keeps whatever the box holds.
            if (!NameManuallyChanged)
            {
                if (m_ActiveButton == iconicButtonDB || m_ActiveButton == iconicButtonClassIDB)
                {
                    panelName.TextBoxName.Text = OldDataBlockName;
                }
                else
                {
                    if (m_ActiveButton == iconicButtonFB || m_ActiveButton == iconicButtonFC)
                    {
                        panelName.TextBoxName.Text = OldCodeBlockName;
                    }
                    else
                    {
                        if (m_ActiveButton == iconicButtonClass)
                        {
                            panelName.TextBoxName.Text = OldClassBlockName;
                        }
                    }
                }
            }
            // Validation runs for every selection, so errors follow the new kind's name rules.
            panelName.TriggerNameValidation(new CancelEventArgs());

			m_ActiveDetailsControl.UpdateHeaderAttributes();

			SetButtonId(m_ActiveButton);

            Cursor = Cursors.Default;
        }

        /// <summary>
        /// Reports removed as true only when the control had a non-null stored error.
        /// </summary>
        private void NewBlockControl_RemoveError(Control sender, out bool removed)
        {
            removed = false;
            string message;
            m_ControlToMessage.TryGetValue(sender, out message);
            if (message != null)
            {
                m_ControlToMessage.Remove(sender);
                removed = true;
            }
        }

        /// <summary>
        /// Looks up the error text by id and formats it only when both the text and the parameters
        /// are non-null; it is stored with Add.
        /// </summary>
        private void NewBlockControl_AddError(Control sender, ErrorEventArgs args)
        {
            string message = m_FeedbackResourceManager.GetString(args.ErrorId);
            if (message != null && args.Parameters != null)
            {
                message = string.Format(message, args.Parameters);
            }
            m_ControlToMessage.Add(sender, message);
        }

        /// <summary>
        /// Standard buttons update m_LastSelectedButton and class buttons update
        /// m_LastSelectedButtonExtended; null or any other button changes neither.
        /// </summary>
        private void SetButtonId(IconicButton button)
        {
			if (object.ReferenceEquals(button, iconicButtonOB))
			{
				m_LastSelectedButton = ButtonId.OB;
			}
			else if (object.ReferenceEquals(button, iconicButtonFC))
			{
				m_LastSelectedButton = ButtonId.FC;
			}
			else if (object.ReferenceEquals(button, iconicButtonFB))
			{
				m_LastSelectedButton = ButtonId.FB;
			}
			else if (object.ReferenceEquals(button, iconicButtonDB))
			{
				m_LastSelectedButton = ButtonId.DB;
			}
			else if (object.ReferenceEquals(button, iconicButtonClass))
			{
				m_LastSelectedButtonExtended = ButtonId.Class;
			}
			else if (object.ReferenceEquals(button, iconicButtonClassIDB))
			{
				m_LastSelectedButtonExtended = ButtonId.ClassIDB;
			}
        }

        /// <summary>
        /// Writes the last standard button and the open-editor flag as 1 or 0. The extended button
        /// and the tab index are written only when OOP is supported.
        /// </summary>
        private void StoreSessionState()
        {
            SetButtonId(m_ActiveButton);
            ((IParentControl)this).ISettingsService.SetValue("BlockLogic/Language/Welrator-PlcLanguages-LastNewBlocktype", m_LastSelectedButton);
            if (m_IsOOPSupported)
            {
                m_LastSelectedTabIndex = tabControl.SelectedIndex;
                ((IParentControl)this).ISettingsService.SetValue("BlockLogic/Language/Welrator-PlcLanguages-LastNewBlocktypeExtended", m_LastSelectedButtonExtended);
                ((IParentControl)this).ISettingsService.SetValue("BlockLogic/Language/Welrator-PlcLanguages-LastNewBlockTabIndex", m_LastSelectedTabIndex);
            }
            ((IParentControl)this).ISettingsService.SetValue("BlockLogic/Language/Welrator-PlcLanguages-OpenEditor", panelButtons.CheckBoxOpenEditor.Checked ? 1 : 0);
        }

        /// <summary>
        /// Reads back what StoreSessionState wrote; the extended values are read only when OOP is
        /// supported.
        /// </summary>
        private void RestoreSessionState()
        {
            m_LastSelectedButton = ((IParentControl)this).ISettingsService.GetValue<int>("BlockLogic/Language/Welrator-PlcLanguages-LastNewBlocktype");
			int defaultValue = ((IParentControl)this).ISettingsService.GetValue<int>("BlockLogic/Language/Welrator-PlcLanguages-OpenEditor");
			panelButtons.CheckBoxOpenEditor.Checked = defaultValue > 0;

            if (m_IsOOPSupported)
            {
                m_LastSelectedButtonExtended = m_SettingsService.GetValue<int>("BlockLogic/Language/Welrator-PlcLanguages-LastNewBlocktypeExtended");
                m_LastSelectedTabIndex = m_SettingsService.GetValue<int>("BlockLogic/Language/Welrator-PlcLanguages-LastNewBlockTabIndex");
            }
        }

		/// <summary>
		/// An empty type name returns int.MaxValue. Otherwise the largest index is the number of
		/// elements that fit into the maximum DB size minus one.
		/// </summary>
		private long CalculateArrayDBUpperLimit(string typeName)
		{
			// Default is bool
			if (string.IsNullOrEmpty(typeName))
			{
				return int.MaxValue;
			}

			int elementSize = GetElementSize(typeName);
			int maxDBSize = GetMaxDBSize();

			// Example: a maximum of 65536 bytes gives 524288 bits; with 16-bit elements that is
			// 32768 elements, so the last valid index is 32767.
			return ((maxDBSize / elementSize) - 1);
		}

		/// <summary>
		/// Retrieves the size of the given type, DB or UDT in bits.
		/// </summary>
		/// <param name="typeName"> The type, DB or UDT name </param>
		/// <returns>The size of the type in bits</returns>
		private int GetElementSize(string typeName)
		{
			// A name that is not an elementary type is looked up as a block after removing quotes;
			// when it has no memory layout, 8 bits are used.
			if (!Siemens.Welrator.PlcLanguages.Public.BlockInterface.OperandTypeUtilites.TryParse(typeName, out var datatype, true))
			{
				IIECPLObject block = PLC.Lookup.FindBlockByName(ContainingUnit, typeName.RemoveQuotes(true), BlockClass.Unknown);
				var layout = block?.BlockInterface.BlockMemoryLayout.Datatype;
				// bool is our default since we have no type here; so we need at least 8 bits or 1 byte per element.
				if (layout == null)
				{
					return 8;
				}
				// Takes the smaller of the read-write and read-only padded sizes, but never less
				// than 8 bits.
				int paddedBitSize = Math.Min(
					layout.GetSize(Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout.MemoryLayoutKind.ReadWrite).PaddedBitSize,
					layout.GetSize(Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout.MemoryLayoutKind.ReadOnly).PaddedBitSize);
				return Math.Max(8, paddedBitSize);
			}

			// An elementary type of size 0 counts as 8 bits; other sizes go through RoundUpByte.
			int size = (int)datatype.TypeToBitsize();
			// bool is our default since we have no type here; so we need at least 8 bits or 1 byte per element.
			return (size != 0) ? Siemens.Welrator.PlcLanguages.Public.BlockInterface.TypeDataUtilities.RoundUpByte(size) : 8;
		}

		/// <summary>
		/// Retrieves the maximum size a DB may have in bits.
		/// </summary>
		/// <returns>Maximum size in bits</returns>
		private int GetMaxDBSize()
		{
			// Plus-PLC edit attributes supply MaxDBCompleteLen and others MaxDBLen; either is
			// multiplied by 8 to turn bytes into bits.
			int maxDBSizeInBit;
			var plcMDDServiceEdit = PLC.MDD.EditAttributes;
			if (plcMDDServiceEdit is IMDDPlusServiceEdit plusMDDServiceEdit)
			{
				maxDBSizeInBit = plusMDDServiceEdit.MaxDBCompleteLen * 8;
			}
			else
			{
				maxDBSizeInBit = plcMDDServiceEdit.MaxDBLen * 8;
			}
			return maxDBSizeInBit;
		}

		/// <summary>
		/// Loads the domain object support through the DLC manager and asks it for the software
		/// target of the PLC's controller target.
		/// </summary>
		private ISplSwTarget GetSplSwTarget()
		{
            ICoreToDomainObjectSupport coreToDomainObjectSupport = m_WorkingContext.DlcManager.Load("Siemens.Welrator.Lang.SwTarget.Legacy.CoreToSplDomainObjectSupport") as ICoreToDomainObjectSupport;
            return (ISplSwTarget)coreToDomainObjectSupport.TryGetDomainObject(typeof(ISplSwTarget), PLC.ControllerTarget);
        }
        #endregion

        /// <summary>
        /// Returns null for None and for any id that is not one of the six ButtonId values.
        /// </summary>
        private IconicButton GetIconicButton(int buttonId)
        {
            var ret = (IconicButton)null;
			switch (buttonId)
			{
				case ButtonId.OB: ret = iconicButtonOB; break;
				case ButtonId.FC: ret = iconicButtonFC; break;
				case ButtonId.FB: ret = iconicButtonFB; break;
				case ButtonId.DB: ret = iconicButtonDB; break;
				case ButtonId.Class: ret = iconicButtonClass; break;
				case ButtonId.ClassIDB: ret = iconicButtonClassIDB; break;
			}
			return ret;
		}

		/// <summary>
		/// In portal view, Enter validates the selectable, enabled and visible children and creates
		/// the block only if all of them pass; the key is consumed either way. In a Form, Enter
		/// goes to the base handling, which triggers the AcceptButton.
		/// </summary>
		protected override bool ProcessDialogKey(Keys keyData)
		{
			if (keyData == Keys.Enter && m_View != null)
			{
				if (this.ValidateChildren(ValidationConstraints.Selectable | ValidationConstraints.Enabled | ValidationConstraints.Visible))
				{
					this.buttonCreate_Click(this, EventArgs.Empty);
				}

				return true;
			}

			return base.ProcessDialogKey(keyData);
		}

		/// <summary>
		/// Forwards the settings change as LanguageChanged with this control as sender.
		/// </summary>
		private void SettingsService_LanguageChanged(object sender, SettingChangedEventArgs args)
		{
			if (LanguageChanged != null)
			{
				LanguageChanged(this, EventArgs.Empty);
			}
		}

        /// <summary>
        /// Namespaces are allowed only inside a unit that exists and is not the default unit;
        /// InitializeComponent calls this, so m_ContainingUnit must be set first.
        /// </summary>
        private bool IsNamespaceAllowed()
        {
            if (m_ContainingUnit == null)
            {
                return false;
            }
            return !m_ContainingUnit.IsDefaultUnit;
        }

		/// <summary>
		/// Disposes every details control held in a button's Tag and clears the Tags and lists, as
		/// well as the designer components and the image resources. base.Dispose runs in finally,
		/// even if one of these steps throws.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			try
			{
				if (disposing)
				{
					// The language handler is removed only while the working context is still
					// attached.
					if (!m_WorkingContext.IsDetached)
					{
						m_SettingsService.RemoveSettingChangedEventHandler("_PREDEFINED/LANGUAGE/CURRENT_GUI_LANGUAGE", this.SettingsService_LanguageChanged);
					}

					// The active control is removed from both group boxes, whichever one holds it,
					// before being disposed with the other Tag controls.
					groupBoxTypeDetails.Controls.Remove((UserControl)m_ActiveDetailsControl);

					this.groupBoxTypeDetailsOop.Controls.Remove((UserControl)m_ActiveDetailsControl);

                    foreach (IconicButton iconicButton in m_TypeButtons)
                    {
                        (iconicButton.Tag as UserControl)?.Dispose();

                        iconicButton.Tag = null;
                    }
                    m_TypeButtons.Clear();

					m_ActivatedDetailsControls.Clear();
					m_ActiveDetailsControl = null;

					components?.Dispose();

					m_ImageResourceManager.Dispose();
				}
			}
			finally
			{
				base.Dispose(disposing);
			}
		}
    }
}
