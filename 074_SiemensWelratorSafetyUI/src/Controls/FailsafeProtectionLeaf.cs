/*
 * Builds the panel where the user logs in and out with the fail-safe password of SafetyView.Cpu,
 * defines or changes that password, and opens the CPU's protection level in the hardware
 * configuration editor. The constructor only loads services, and the controls are built the first
 * time the leaf becomes active; outside normal or reference-project editor mode only an empty
 * placeholder is shown. Each button's Tag holds a ProtectionButtonState, which picks both the
 * click action and the tooltip. UpdateControls turns an AccessRight into those Tags and into
 * whether password entry is enabled. It runs on initialization, on editor state updates and on
 * AuthorizationStateChanged events.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Security;
using System.Windows.Forms;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics.FormattedText.Model;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.AccessControl;
using Siemens.Automation.FrameApplication;
using Siemens.Automation.FrameApplication.ControlCommandRouting;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.OnlineHelp;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Dpi;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Security;
using Siemens.Welrator.Safety.Interface.Utilities;
using Siemens.Welrator.Safety.Model;
using Siemens.Welrator.Safety.UI.Resources;
using Global = Siemens.Welrator.Safety.UI.Resources.Global;
using Button = Siemens.Automation.UI.Controls.Button;
using ErrorProvider = Siemens.Automation.UI.Controls.ErrorProvider;
using GroupBox = Siemens.Automation.UI.Controls.GroupBox;
using Label = Siemens.Automation.UI.Controls.Label;
using LinkLabel = Siemens.Automation.UI.Controls.LinkLabel;

namespace Siemens.Welrator.Safety.UI.Controls
{
    // ReSharper disable once InconsistentNaming
    internal class FailsafeProtectionLeaf : FailsafeLeafControlBase, IAuthorizationTarget
    {
        /// <summary>
        /// Owns the registrations of all tooltips shown by this leaf; DisposeTipInfoProvider
        /// unregisters them and sets this field to null.
        /// </summary>
        TipInfoProvider m_TipInfoProvider = new TipInfoProvider();

        #region Control members

        private Button m_ButtonDefineChange;

        private Button m_ButtonLoginLogout;

        private GraphicsContainer m_GraphicsContainerProtection;

        private GroupBox m_GroupBoxPassword;

        private GroupBox m_GroupBoxPlcProtection;

        private FailsafeHeaderLabel m_HeaderLabelOffline;

        private FailsafeHeaderLabel m_HeaderLabelOnline;

        private Label m_LabelPassword;

        private Label m_LabelPasswordOffline;

        private Label m_LabelPlcOnline;

        private LinkLabel m_LinkLabelPlcPassword;

        private SecureTextBox m_TextBoxPasswordOffline;

        /// <summary>
        /// Points at whichever of the per-state tooltip instances below is currently registered for
        /// the define/change button; RegisterButtonToolTip reassigns it on every state switch.
        /// </summary>
        private ToolTipInfo m_ToolTipInfoDefineChangeButton;

        /// <summary>
        /// Same role as the field above, for the login/logout button.
        /// </summary>
        private ToolTipInfo m_ToolTipInfoLoginLogoutButton;

        /// <summary>
        /// One tooltip instance per button state, created once in InitializeToolTipInfo and then
        /// swapped in and out of the two button fields above.
        /// </summary>
        private ToolTipInfo m_ToolTipInfoDefineButton;
        private ToolTipInfo m_ToolTipInfoLoginButton;
        private ToolTipInfo m_ToolTipInfoLoginBox;
        private ToolTipInfo m_ToolTipInfoLogoutButton;
        private ToolTipInfo m_ToolTipInfoChangeButton;

        #endregion

        /// <summary>
        /// Last access right applied or read; UpdateControls stores it even when the controls are
        /// not built yet.
        /// </summary>
        AccessRight m_AccessRight;
        ErrorProvider m_ErrorProvider;
        SecureTextBoxFacade m_PasswordBoxFacade;
        IPropertyAdapter m_PasswordPropertyAdapter;
        readonly IProtectionDialogManager m_ProtectionDialogManager;
        readonly IFailsafePassword m_FailsafePassword;
        readonly IAuthorizationStateChanged m_AuthorizationStateChanged;
        readonly IFailsafeAccessControl m_FailsafeAccessControl;
        readonly ObjectId m_CpuId;

        /// <summary>
        /// Initializes a new instance of the <see cref="FailsafeProtectionLeaf"/> class.
        /// </summary>
        /// <param name="safetyView">The safety view.</param>
        /// <param name="controlCommandMediator">The control command mediator.</param>
        public FailsafeProtectionLeaf(ISafetyView safetyView, ControlCommandMediator controlCommandMediator)
            : base(safetyView, controlCommandMediator)
        {
            m_ProtectionDialogManager =
                (IProtectionDialogManager) ((IDlc) SafetyView).WorkingContext.DlcManager.Load(
                    Dlcs.ProtectionDialogManager, true);
            m_FailsafePassword = (IFailsafePassword) ((IDlc) SafetyView).WorkingContext.DlcManager.Load(
                Dlcs.FailsafePasswordService, true);
            // The dialog manager object also serves as the source of authorization change events;
            // the cast ties both roles to the same loaded instance.
            m_AuthorizationStateChanged = (IAuthorizationStateChanged) m_ProtectionDialogManager;
            m_FailsafeAccessControl = (IFailsafeAccessControl) ((IDlc) SafetyView).WorkingContext.DlcManager.Load(
                Dlcs.FailsafeAccessControl, true);
            // Read here so the value is known before the UI exists; PostInitialize reads it again
            // because the login state may change before the leaf is first shown.
            m_AccessRight = GetCurrentAccessRight();
            // Resolved once through the controller-to-FailsafeInfo relation and exposed as
            // FailsafeInfo for IAuthorizationTarget.
            FailsafeInfo = SafetyView.Cpu.GetLinkedObject(global::Siemens.Welrator.Safety.Model.FailsafeInfo.InRelations.ControllerTargetToFailsafeInfo);
            m_CpuId = SafetyView.Cpu.Id;
        }
        /// <summary>
        /// Runs from OnIsActiveControlChanged, so the controls are built lazily on first activation
        /// rather than in the constructor.
        /// </summary>
        private void PostInitialize()
        {
            SuspendLayout();
            DpiAwarenessHelper.ApplyAutoScaleMode(this);
            DpiAwarenessHelper.ApplyAutoScaleDimension(this);
            // Once IsInitialized is true, later activations skip this block; in other editor modes
            // the else branch runs instead, and IsInitialized stays false, so the check repeats on
            // the next activation.
            if (!IsInitialized && EditorModeIsNormalOrReferenceProject())
            {
                InitializeComponent();
                InitializeGraphic();
                // InitializeToolTipInfo must run before InitializeToolTips, because
                // RegisterButtonToolTip swaps in the per-state instances created there.
                InitializeToolTipInfo();
                InitializeToolTips();
                InitializeErrorProvider();
                m_AccessRight = GetCurrentAccessRight();
                // Must be set before UpdateControls, which does nothing while IsInitialized is
                // false.
                IsInitialized = true;

                // Every branch of UpdateControls calls UpdateProgramPassword, whose adapter getter
                // creates the password adapter, so the adapter exists before any button or Enter
                // key can reach it.
                UpdateControls(m_AccessRight);

                SubscribeAuthorizationStateChangedEvent();
                // A protected project shows only the PLC protection group, moved up into the space
                // of the hidden password group.
                if (IsProjectProtected)
                    HideOfflinePasswordControls();
            }
            else
            {
                InitializeEmptyComponent();
            }
            ResumeLayout(false);
        }
        
        /// <summary>
        /// Wraps the secure text box in a facade and attaches a ProgramPasswordAdapter that
        /// receives VerifyPassword as its check callback for this CPU.
        /// </summary>
        void InitializePropertyAdapter()
        {
            m_PasswordBoxFacade = new SecureTextBoxFacade(m_TextBoxPasswordOffline);
            m_PasswordPropertyAdapter = new ProgramPasswordAdapter(m_CpuId,
                m_TextBoxPasswordOffline,
                (id, s) => VerifyPassword(id, s));

            m_PasswordBoxFacade.Adapter = m_PasswordPropertyAdapter;
        }

        /// <summary>
        /// A null facade means the adapter was never created, so nothing is done; otherwise the
        /// adapter is validated once more before both objects are released.
        /// </summary>
        void DisposePropertyAdapter()
        {
            if (m_PasswordBoxFacade != null)
            {
                ((IPasswordPropertyAdapter) m_PasswordPropertyAdapter).Validate();
                m_PasswordBoxFacade.Dispose();
                m_PasswordPropertyAdapter = null;
                m_PasswordBoxFacade = null;
            }
        }

        void InitializeErrorProvider()
        {
            m_ErrorProvider = new ErrorProvider();
            // Registers the error provider for the password text box.
            ErrorProvider.RegisterErrorProvider(m_TextBoxPasswordOffline, m_ErrorProvider);
        }

        void InitializeGraphic()
        {
            // Loads the 16x16 key icon through the DPI helper and converts it to a bitmap;
            // DisposeGraphicsContainerProtection later disposes this bitmap.
            m_GraphicsContainerProtection.Image = DpiAwarenessHelper.GetIconFromImageResource(
                new Icon(Global.ICO_KEY, 16, 16)).ToBitmap();
        }

        /// <summary>
        /// Placeholder layout used outside the normal editor modes, with a different size than the
        /// full panel (740x137 against 476x264).
        /// </summary>
        void InitializeEmptyComponent()
        {
            SuspendLayout();
            BackColor = Color.FromArgb(0xEA, 0xEA, 0xEA);
            // PostInitialize can reach this on every activation while uninitialized; the check
            // keeps a single FailsafeEmptyLeaf instead of stacking one per call.
            if (!Controls.OfType<FailsafeEmptyLeaf>().Any())
                Controls.Add(new FailsafeEmptyLeaf());
            Margin = new Padding(0);
            Name = "ProtectionLeaf";
            Padding = new Padding(12);
            Size = new Size(740, 137);
            ResumeLayout(false);
        }

        /// <summary>
        /// Creates every child control in local functions, then nests them and resumes layout. The
        /// two group boxes suspend layout as they are created, and ResumeLayouts resumes them with
        /// the leaf. The initial Tags, Login and Define, are required by InitializeToolTips, which
        /// throws if a Tag is not a ProtectionButtonState. The login button starts disabled until
        /// UpdateControls decides.
        /// </summary>
        void InitializeComponent()
        {
            void InitializePasswordGroupBox()
            {
                m_GroupBoxPassword = new GroupBox();
                m_GroupBoxPassword.SuspendLayout();
                m_GroupBoxPassword.BackColor = Color.FromArgb(0xCC, 0xCC, 0xCC);
                m_GroupBoxPassword.Location = new Point(12, 30);
                m_GroupBoxPassword.Margin = new Padding(4);
                m_GroupBoxPassword.Name = "m_GroupBoxPassword";
                m_GroupBoxPassword.Size = new Size(452, 101);
                m_GroupBoxPassword.TabIndex = 0;
                m_GroupBoxPassword.TabStop = false;
            }

            void InitializePlcProtectionGroupBox()
            {
                m_GroupBoxPlcProtection = new GroupBox();
                m_GroupBoxPlcProtection.SuspendLayout();
                m_GroupBoxPlcProtection.BackColor = Color.FromArgb(0xCC, 0xCC, 0xCC);
                m_GroupBoxPlcProtection.Location = new Point(12, 161);
                m_GroupBoxPlcProtection.Name = "m_GroupBoxPlcProtection";
                m_GroupBoxPlcProtection.Size = new Size(452, 91);
                m_GroupBoxPlcProtection.TabIndex = 2;
                m_GroupBoxPlcProtection.TabStop = false;
            }

            void InitializeLoginLogoutButton()
            {
                m_ButtonLoginLogout = new Button();
                m_ButtonLoginLogout.Anchor = AnchorStyles.Top | AnchorStyles.Right;
                m_ButtonLoginLogout.Enabled = false;
                m_ButtonLoginLogout.Location = new Point(287, 67);
                m_ButtonLoginLogout.Margin = new Padding(3, 2, 3, 6);
                m_ButtonLoginLogout.MultiLanguageText = new MultiLanguageString("HeadingButtonLogin", typeof(FailsafeProtectionLeaf));
                m_ButtonLoginLogout.Name = "m_ButtonLoginLogout";
                m_ButtonLoginLogout.Size = new Size(73, 21);
                m_ButtonLoginLogout.TabIndex = 5;
                m_ButtonLoginLogout.Tag = ProtectionButtonState.Login;
                m_ButtonLoginLogout.UseVisualStyleBackColor = true;
                m_ButtonLoginLogout.Click += ButtonLoginLogoutOfflineClick;
            }

            void InitializeDefineChangeButton()
            {
                m_ButtonDefineChange = new Button();
                m_ButtonDefineChange.Anchor = AnchorStyles.Top | AnchorStyles.Right;
                m_ButtonDefineChange.Location = new Point(366, 67);
                m_ButtonDefineChange.Margin = new Padding(3, 2, 3, 6);
                m_ButtonDefineChange.MultiLanguageText = new MultiLanguageString("HeadingButtonDefine", typeof(FailsafeProtectionLeaf));
                m_ButtonDefineChange.Name = "m_ButtonDefineChange";
                m_ButtonDefineChange.Size = new Size(73, 21);
                m_ButtonDefineChange.TabIndex = 4;
                m_ButtonDefineChange.Tag = ProtectionButtonState.Define;
                m_ButtonDefineChange.UseVisualStyleBackColor = true;
                m_ButtonDefineChange.Click += ButtonDefineChangeOfflineClick;
            }

            void InitializePasswordLabel()
            {
                m_LabelPassword = new Label();
                m_LabelPassword.Location = new Point(13, 43);
                m_LabelPassword.MultiLanguageText = new MultiLanguageString("HeadingLabelPassword", typeof(FailsafeProtectionLeaf));
                m_LabelPassword.Name = "m_LabelPassword";
                m_LabelPassword.Size = new Size(114, 18);
                m_LabelPassword.TabIndex = 3;
                m_LabelPassword.TextAlign = ContentAlignment.MiddleRight;
            }

            void InitializePasswordOfflineLabel()
            {
                m_LabelPasswordOffline = new Label();
                m_LabelPasswordOffline.Location = new Point(36, 12);
                m_LabelPasswordOffline.MultiLanguageText = new MultiLanguageString("HeadingLabelDescription", typeof(FailsafeProtectionLeaf));
                m_LabelPasswordOffline.Name = "m_LabelPasswordOffline";
                m_LabelPasswordOffline.Size = new Size(392, 18);
                m_LabelPasswordOffline.TabIndex = 1;
            }

            void InitializePlcOnlineLabel()
            {
                m_LabelPlcOnline = new Label();
                m_LabelPlcOnline.LabelLines = LabelLine.None;
                m_LabelPlcOnline.Location = new Point(13, 12);
                m_LabelPlcOnline.MultiLanguageText = new MultiLanguageString("HeadingLabelProtection", typeof(FailsafeProtectionLeaf));
                m_LabelPlcOnline.Name = "m_LabelPlcOnline";
                m_LabelPlcOnline.Size = new Size(426, 42);
                m_LabelPlcOnline.TabIndex = 2;
                m_LabelPlcOnline.UseCompatibleTextRendering = true;
            }

            void InitializePlcPasswordLinkLabel()
            {
                m_LinkLabelPlcPassword = new LinkLabel();
                m_LinkLabelPlcPassword.Location = new Point(13, 60);
                m_LinkLabelPlcPassword.MultiLanguageText = new MultiLanguageString("HeadingLinkLabelPLC", typeof(FailsafeProtectionLeaf));
                m_LinkLabelPlcPassword.Name = "m_LinkLabelPlcPassword";
                m_LinkLabelPlcPassword.Size = new Size(426, 18);
                m_LinkLabelPlcPassword.TabIndex = 0;
                m_LinkLabelPlcPassword.TabStop = true;
                m_LinkLabelPlcPassword.TextAlign = ContentAlignment.MiddleLeft;
                m_LinkLabelPlcPassword.LinkClicked += LinkLabelPlcPasswordLinkClicked;
            }

            void InitializeOfflineHeaderLabel()
            {
                m_HeaderLabelOffline = new FailsafeHeaderLabel();
                m_HeaderLabelOffline.Font = Theme.Font.PVCHeadlineLV1;
                m_HeaderLabelOffline.Location = new Point(12, 7);
                m_HeaderLabelOffline.Margin = new Padding(0);
                m_HeaderLabelOffline.Name = "m_HeaderLabelOffline";
                m_HeaderLabelOffline.MultiLanguageText =
                    new MultiLanguageString("HeadingHeaderLabelProtection", typeof(FailsafeProtectionLeaf));
                m_HeaderLabelOffline.Size = new Size(452, 18);
                m_HeaderLabelOffline.TabIndex = 1;
            }

            void InitializeOnlineHeaderLabel()
            {
                m_HeaderLabelOnline = new FailsafeHeaderLabel();
                m_HeaderLabelOnline.Font = Theme.Font.PVCHeadlineLV1;
                m_HeaderLabelOnline.Location = new Point(12, 138);
                m_HeaderLabelOnline.Margin = new Padding(0);
                m_HeaderLabelOnline.Name = "m_HeaderLabelOnline";
                m_HeaderLabelOnline.MultiLanguageText =
                    new MultiLanguageString("HeadingHeaderLabelPLC", typeof(FailsafeProtectionLeaf));
                m_HeaderLabelOnline.Size = new Size(452, 18);
                m_HeaderLabelOnline.TabIndex = 3;
            }

            void InitializeProtectionGraphicsContainer()
            {
                m_GraphicsContainerProtection = new GraphicsContainer();
                m_GraphicsContainerProtection.CanDrawFocusLine = false;
                m_GraphicsContainerProtection.Location = new Point(14, 13);
                m_GraphicsContainerProtection.Name = "m_GraphicsContainerProtection";
                m_GraphicsContainerProtection.ResizeMode =
                    GraphicsContainerResizeModes.None;
                m_GraphicsContainerProtection.Size = new Size(16, 16);
                m_GraphicsContainerProtection.TabIndex = 0;
                m_GraphicsContainerProtection.UseVisualStyleBackColor = true;
            }

            void InitializePasswordOfflineTextBox()
            {
                m_TextBoxPasswordOffline = new SecureTextBox();
                m_TextBoxPasswordOffline.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                m_TextBoxPasswordOffline.DisplayContextMenu = true;
                m_TextBoxPasswordOffline.Location = new Point(133, 43);
                m_TextBoxPasswordOffline.Margin = new Padding(3, 3, 6, 3);
                m_TextBoxPasswordOffline.MaxLength = 30;
                m_TextBoxPasswordOffline.Name = "m_TextBoxPasswordOffline";
                m_TextBoxPasswordOffline.Size = new Size(306, 18);
                m_TextBoxPasswordOffline.TabIndex = 2;
                m_TextBoxPasswordOffline.Text = string.Empty; 

                m_TextBoxPasswordOffline.MaxLength = 255;
                m_TextBoxPasswordOffline.KeyPress += TextBoxPasswordOfflineKeyPress;
            }

            void AddControlsToPasswordGroupBox()
            {
                m_GroupBoxPassword.Controls.Add(m_ButtonLoginLogout);
                m_GroupBoxPassword.Controls.Add(m_ButtonDefineChange);
                m_GroupBoxPassword.Controls.Add(m_LabelPassword);
                m_GroupBoxPassword.Controls.Add(m_TextBoxPasswordOffline);
                m_GroupBoxPassword.Controls.Add(m_LabelPasswordOffline);
                m_GroupBoxPassword.Controls.Add(m_GraphicsContainerProtection);
            }

            void AddControlsToPlcProtectionGroupBox()
            {
                m_GroupBoxPlcProtection.Controls.Add(m_LabelPlcOnline);
                m_GroupBoxPlcProtection.Controls.Add(m_LinkLabelPlcPassword);
            }

            void AddControlsToFailsafeProtectionLeafControl()
            {
                Controls.Add(m_HeaderLabelOnline);
                Controls.Add(m_GroupBoxPlcProtection);
                Controls.Add(m_HeaderLabelOffline);
                Controls.Add(m_GroupBoxPassword);
            }

            void SetupFailsafeProtectionLeafControl()
            {
                BackColor = Color.FromArgb(0xEA, 0xEA, 0xEA);
                Margin = new Padding(0);
                Name = "ProtectionLeaf";
                Padding = new Padding(12);
                Size = new Size(476, 264);
            }

            void ResumeLayouts()
            {
                m_GroupBoxPassword.ResumeLayout(false);
                m_GroupBoxPlcProtection.ResumeLayout(false);
                ResumeLayout(false);
            }

            SuspendLayout();
            InitializePasswordGroupBox();
            InitializePlcProtectionGroupBox();
            InitializeLoginLogoutButton();
            InitializeDefineChangeButton();
            InitializePasswordLabel();
            InitializePasswordOfflineLabel();
            InitializePlcOnlineLabel();
            InitializePlcPasswordLinkLabel();
            InitializeOfflineHeaderLabel();
            InitializeOnlineHeaderLabel();
            InitializeProtectionGraphicsContainer();
            InitializePasswordOfflineTextBox();
            AddControlsToPasswordGroupBox();
            AddControlsToPlcProtectionGroupBox();
            AddControlsToFailsafeProtectionLeafControl();
            SetupFailsafeProtectionLeafControl();
            ResumeLayouts();
        }

        /// <summary>
        /// Asks the access control service for the current login state of this leaf's CPU.
        /// </summary>
        private AccessRight GetCurrentAccessRight()
        {
            return m_FailsafeAccessControl.GetLoginState(SafetyView.Cpu);
        }

        /// <summary>
        /// The password box tooltip is registered once; the two button tooltips are rebuilt from
        /// the current Tags.
        /// </summary>
        private void InitializeToolTips()
        {
            m_ToolTipInfoLoginBox.SetToolTip(m_TextBoxPasswordOffline);
            m_TipInfoProvider.Register(m_ToolTipInfoLoginBox);
            InitializeLoginLogoutButtonToolTip();
            InitializeChangeDefineButtonToolTip();
        }

        /// <summary>
        /// Unregisters the previous tooltip, then registers the one for the button's current Tag.
        /// The new ToolTipInfo assigned here is replaced inside RegisterButtonToolTip, so the
        /// instance actually registered is the shared per-state one.
        /// </summary>
        private void InitializeChangeDefineButtonToolTip()
        {
            if (m_ToolTipInfoDefineChangeButton != null)
            {
                m_TipInfoProvider.Unregister(m_ToolTipInfoDefineChangeButton);
            }

            m_ToolTipInfoDefineChangeButton = new ToolTipInfo();

            if (m_ButtonDefineChange.Tag is ProtectionButtonState state)
            {
                RegisterButtonToolTip(state);
                m_TipInfoProvider.Register(m_ToolTipInfoDefineChangeButton);
            }
            else
            {
                // Reached only if the Tag was cleared or set to a value of another type.
                throw new InvalidOperationException("m_toolTipDefineChangeButton Tag is null");
            }
        }

        /// <summary>
        /// Binds the tooltip instance for the given state to its button and stores it in the
        /// matching current-tooltip field; Define and Change affect the define/change button, Login
        /// and Logoff the login/logout button.
        /// </summary>
        private void RegisterButtonToolTip(ProtectionButtonState state)
        {
            switch (state)
            {
                case ProtectionButtonState.Change:
                    m_ToolTipInfoDefineChangeButton = m_ToolTipInfoChangeButton;
                    m_ToolTipInfoChangeButton.SetToolTip(m_ButtonDefineChange);
                    break;
                case ProtectionButtonState.Define:
                    m_ToolTipInfoDefineChangeButton = m_ToolTipInfoDefineButton;
                    m_ToolTipInfoDefineButton.SetToolTip(m_ButtonDefineChange);
                    break;
                case ProtectionButtonState.Login:
                    m_ToolTipInfoLoginLogoutButton = m_ToolTipInfoLoginButton;
                    m_ToolTipInfoLoginButton.SetToolTip(m_ButtonLoginLogout);
                    break;
                case ProtectionButtonState.Logoff:
                    m_ToolTipInfoLoginLogoutButton = m_ToolTipInfoLogoutButton;
                    m_ToolTipInfoLogoutButton.SetToolTip(m_ButtonLoginLogout);
                    break;
                default:
                    // Any enum value added later must be handled here, or this throws.
                    throw new ArgumentException("There is a new ButtonState which is not filtered");
            }
        }

        /// <summary>
        /// Mirrors InitializeChangeDefineButtonToolTip for the login/logout button and throws the
        /// same way if the Tag is not a ProtectionButtonState.
        /// </summary>
        private void InitializeLoginLogoutButtonToolTip()
        {
            if (m_ToolTipInfoLoginLogoutButton != null)
            {
                m_TipInfoProvider.Unregister(m_ToolTipInfoLoginLogoutButton);
            }

            m_ToolTipInfoLoginLogoutButton = new ToolTipInfo();

            if (m_ButtonLoginLogout.Tag is ProtectionButtonState state)
            {
                RegisterButtonToolTip(state);
                m_TipInfoProvider.Register(m_ToolTipInfoLoginLogoutButton);
            }
            else
            {
                throw new InvalidOperationException("m_ButtonLoginLogout.Tag");
            }
        }

        void InitializeToolTipInfo()
        {
            // The password box tooltip gets no help reference, unlike the button tooltips, which
            // all carry Constant.OnlineHelp.AccessPermission.
            m_ToolTipInfoLoginBox =
                new ToolTipInfo(
                    new MultiLanguageString("ToolTipPasswordBox",
                        typeof(FailsafeProtectionLeaf)), null, 0);
            m_ToolTipInfoLoginBox.ToolTipWidth = 0;

            m_ToolTipInfoDefineButton =
                new ToolTipInfo(
                    new MultiLanguageString("ToolTipDefineButton",
                        typeof(FailsafeProtectionLeaf)), Constant.OnlineHelp.AccessPermission);
            m_ToolTipInfoDefineButton.ToolTipWidth = 0;

            m_ToolTipInfoLoginButton =
                new ToolTipInfo(
                    new MultiLanguageString("ToolTipLoginButton",
                        typeof(FailsafeProtectionLeaf)), Constant.OnlineHelp.AccessPermission);
            m_ToolTipInfoLoginButton.ToolTipWidth = 0;

            m_ToolTipInfoLogoutButton =
                new ToolTipInfo(
                    new MultiLanguageString("ToolTipLogoutButton",
                        typeof(FailsafeProtectionLeaf)), Constant.OnlineHelp.AccessPermission);
            m_ToolTipInfoLogoutButton.ToolTipWidth = 0;

            m_ToolTipInfoChangeButton =
                new ToolTipInfo(
                    new MultiLanguageString("ToolTipChangeButton",
                        typeof(FailsafeProtectionLeaf)), Constant.OnlineHelp.AccessPermission);
            m_ToolTipInfoChangeButton.ToolTipWidth = 0;
        }

        /// <summary>
        /// Opens the CPU in the hardware configuration editor by executing an
        /// Application.EditObject command with DetailInfo set to ProtectionLevel.
        /// </summary>
        private void LinkLabelPlcPasswordLinkClicked(object sender, LinkEventArgs e)
        {
            var command = SafetyView.CommandProcessor.CreateCommand("Application.EditObject");
            // The as-cast yields null if the loaded object is not an ICommandTarget, which the
            // next check turns into an exception.
            command.CommandTarget = ((IDlc) SafetyView).WorkingContext.DlcManager.Load(Dlcs.HwConfigurationFrameGroup, true) as ICommandTarget;
            if (command.CommandTarget == null)
                throw new ArgumentNullException(nameof(sender),
                                                Dlcs.HwConfigurationFrameGroup + " could not ne loaded.");

            command.CommandObjects = new List<object> { SafetyView.Cpu };
            command.Arguments = new NameObjectCollection {{"DetailInfo", "ProtectionLevel"}};
            SafetyView.CommandProcessor.Execute(command);
        }

        /// <summary>
        /// Login validates the typed password and requests authorization; Logoff drops it. Neither
        /// case changes the buttons here; they change only when UpdateControls runs, for example
        /// from AuthorizationStateHasChanged. A Tag of any other type is ignored.
        /// </summary>
        private void ButtonLoginLogoutOfflineClick(object sender, EventArgs e)
        {
            if (m_ButtonLoginLogout.Tag is ProtectionButtonState state)
            {
                switch (state)
                {
                    case ProtectionButtonState.Login:
                        UpdateVerifyPasswordPropertyAdapter();
                        break;
                    case ProtectionButtonState.Logoff:
                        RemoveAuthorization();
                        break;
                    default:
                        throw new ArgumentException("There is a new ButtonState which is not filtered");
                }
            }
        }

        private void RemoveAuthorization()
        {
            m_ProtectionDialogManager.RemoveAuthorization(SafetyView.Cpu.Id);
        }

        /// <summary>
        /// Callback for the password adapter. On a classic PLC a password longer than 30 characters
        /// is rejected without calling the service: 31 characters give false, 30 go on to
        /// CheckPassword. Other PLCs have no length check here. FCpu.ValueOrThrow throws if there
        /// is no F-CPU.
        /// </summary>
        private bool VerifyPassword(ObjectId plcId, SecureString password)
        {
            var isClassic = IecplUtilitiesWrapper.GetInstance().IsClassicPLC(SafetyView.Cpu);
            if (isClassic)
            {
                return password.Length <= 30 && m_FailsafePassword.CheckPassword(SafetyView.FCpu.ValueOrThrow(), password);
            }

            return m_FailsafePassword.CheckPassword(SafetyView.FCpu.ValueOrThrow(), password);
        }

        /// <summary>
        /// Shared by the Login button and the Enter key. A valid password is passed to
        /// SetAuthorization; only if that returns true is input disabled through
        /// UpdateProgramPassword(Write) and the adapter state cleared. An invalid but empty box is
        /// also cleared, so pressing Login on an empty box leaves no error state behind.
        /// </summary>
        private void UpdateVerifyPasswordPropertyAdapter()
        {
            var validatable = (IPasswordPropertyAdapter) m_PasswordPropertyAdapter;
            validatable.Validate();

            if (validatable.IsValid)
            {
                if (m_ProtectionDialogManager.SetAuthorization(SafetyView.Cpu.Id,
                                                               (SecureString)m_PasswordPropertyAdapter.PropertyValue))
                {
                    UpdateProgramPassword(AccessRight.Write);
                    ((IPasswordPropertyAdapter) m_PasswordPropertyAdapter).ClearAdapterState();
                }
            }
            else if (m_TextBoxPasswordOffline.SecureText.Length < 1)
            {
                ((IPasswordPropertyAdapter) m_PasswordPropertyAdapter).ClearAdapterState();
            }
        }

        /// <summary>
        /// Read and Write disable the password label and the adapter; ReadWrite and
        /// ReadParameterize enable them. ReadOnly stays false in every case. Any other value
        /// changes nothing. Revalidate refreshes the adapter after each change.
        /// </summary>
        private void UpdateProgramPassword(AccessRight accessRight)
        {
            switch (accessRight)
            {
                case AccessRight.Read:
                case AccessRight.Write:
                    m_LabelPassword.Enabled = false;
                    ProgramPasswordAdapter.ReadOnly = false;
                    ProgramPasswordAdapter.Enable = false;
                    ProgramPasswordAdapter.Revalidate();
                    break;
                case AccessRight.ReadWrite:
                case AccessRight.ReadParameterize:
                    m_LabelPassword.Enabled = true;
                    ProgramPasswordAdapter.ReadOnly = false;
                    ProgramPasswordAdapter.Enable = true;
                    ProgramPasswordAdapter.Revalidate();
                    break;
            }
        }

        /// <summary>
        /// Lazily creates the facade and adapter on first access, so callers going through this
        /// property never see null.
        /// </summary>
        private ProgramPasswordAdapter ProgramPasswordAdapter
        {
            get
            {
                if (m_PasswordPropertyAdapter == null)
                    InitializePropertyAdapter();

                return (ProgramPasswordAdapter) m_PasswordPropertyAdapter;
            }
        }

        /// <summary>
        /// Define and Change each open the matching dialog from the dialog manager with the CPU id
        /// and working context; a Tag of another type is ignored.
        /// </summary>
        private void ButtonDefineChangeOfflineClick(object sender, EventArgs e)
        {
            if (m_ButtonDefineChange.Tag is ProtectionButtonState state)
            {
                switch (state)
                {
                    case ProtectionButtonState.Define:
                        OpenDefinePasswordDialog();
                        break;
                    case ProtectionButtonState.Change:
                        OpenChangePasswordDialog();
                        break;
                    default:
                        throw new ArgumentException("There is a ButtonState which is not filtered");
                }
            }
        }

        private void OpenDefinePasswordDialog()
        {
            m_ProtectionDialogManager.OpenDefineDialog(SafetyView.Cpu.Id, ((IDlc)SafetyView).WorkingContext);
        }

        private void OpenChangePasswordDialog()
        {
            m_ProtectionDialogManager.OpenChangeDialog(SafetyView.Cpu.Id, ((IDlc)SafetyView).WorkingContext);
        }

        /// <summary>
        /// Subscribed only in PostInitialize and removed in Dispose, so events are handled only
        /// while the full UI exists.
        /// </summary>
        private void SubscribeAuthorizationStateChangedEvent()
        {
            if (m_AuthorizationStateChanged != null)
            {
                m_AuthorizationStateChanged.AuthorizationStateChanged += AuthorizationStateHasChanged;
            }
        }

        private void UnsubscribeAuthorizationStateChangedEvent()
        {
            if (m_AuthorizationStateChanged != null)
            {
                m_AuthorizationStateChanged.AuthorizationStateChanged -= AuthorizationStateHasChanged;
            }
        }

        /// <summary>
        /// Applies the access right carried by the event instead of asking the service again.
        /// </summary>
        private void AuthorizationStateHasChanged(object sender, AuthorizationEventArgs args)
        {
            UpdateControls(args.AccessRight);
        }

        /// <summary>
        /// Login is enabled only when the define/change button shows Change, which means a password
        /// exists. For example, after SetButtonToDefine the Tag is Define, Define == Change is
        /// false, and Login is disabled. For that reason, callers set the define/change state
        /// first.
        /// </summary>
        private void SetButtonToLogin()
        {
            m_ButtonLoginLogout.MultiLanguageText =
                new MultiLanguageString("HeadingButtonLogin", typeof(FailsafeProtectionLeaf));
            m_ButtonLoginLogout.Tag = ProtectionButtonState.Login;

            m_ButtonLoginLogout.Enabled = ((ProtectionButtonState) m_ButtonDefineChange.Tag) ==
                                          ProtectionButtonState.Change;

            // The Tag was updated above, so the rebuilt tooltip matches the new state.
            InitializeLoginLogoutButtonToolTip();
        }

        /// <summary>
        /// Logout is always enabled, since a logged-in state always has something to drop.
        /// </summary>
        private void SetButtonToLogout()
        {
            m_ButtonLoginLogout.Tag = ProtectionButtonState.Logoff;
            m_ButtonLoginLogout.MultiLanguageText =
                new MultiLanguageString("HeadingButtonLogout", typeof(FailsafeProtectionLeaf));
            m_ButtonLoginLogout.Enabled = true;

            InitializeLoginLogoutButtonToolTip();
        }

        private void SetButtonToDefine()
        {
            m_ButtonDefineChange.Tag = ProtectionButtonState.Define;
            m_ButtonDefineChange.MultiLanguageText =
                new MultiLanguageString("HeadingButtonDefine", typeof(FailsafeProtectionLeaf));

            InitializeChangeDefineButtonToolTip();
        }

        private void SetButtonToChange()
        {
            m_ButtonDefineChange.Tag = ProtectionButtonState.Change;
            m_ButtonDefineChange.MultiLanguageText =
                new MultiLanguageString("HeadingButtonChange", typeof(FailsafeProtectionLeaf));

            InitializeChangeDefineButtonToolTip();
        }

        private void TextBoxPasswordOfflineKeyPress(object sender, KeyPressEventArgs e)
        {
            // Enter triggers the same path as the Login button; Handled keeps the text box from
            // processing the key itself.
            if (e.KeyChar == (char) Keys.Enter)
            {
                e.Handled = true;
                UpdateVerifyPasswordPropertyAdapter();
            }
        }

        /// <summary>
        /// Maps an access right to button states: Write gives Change with Logout; Read gives Define
        /// with a disabled Login; ReadWrite and ReadParameterize give Change with an enabled Login.
        /// The order of calls matters, because SetButtonToLogin reads the define/change Tag. An
        /// unknown value throws before m_AccessRight is stored.
        /// </summary>
        private void UpdateControls(AccessRight accessRight)
        {
            if (IsInitialized)
            {
                // Clears any leftover validation state from earlier input before the new state is
                // applied.
                if (m_PasswordPropertyAdapter != null)
                    ((IPasswordPropertyAdapter) m_PasswordPropertyAdapter).ClearAdapterState();

                switch (accessRight)
                {
                    case AccessRight.Write:
                        UpdateProgramPassword(AccessRight.Write);
                        SetButtonToChange();
                        SetButtonToLogout();
                        break;
                    case AccessRight.Read:
                        UpdateProgramPassword(AccessRight.Read);
                        SetButtonToDefine();
                        SetButtonToLogin();
                        break;
                    case AccessRight.ReadWrite:
                    case AccessRight.ReadParameterize:
                        UpdateProgramPassword(accessRight);
                        SetButtonToChange();
                        SetButtonToLogin();
                        break;
                    default:
                        throw new ArgumentException("There is a access right which is unknown.", nameof(accessRight));
                }
            }

            m_AccessRight = accessRight;
        }

        /// <summary>
        /// Re-reads the login state from the service and applies it; used when the editor state
        /// changes.
        /// </summary>
        private void UpdateControls()
        {
            m_AccessRight = GetCurrentAccessRight();
            UpdateControls(m_AccessRight);
        }

        /// <summary>
        /// Moves the PLC protection header and group into the hidden controls' positions: the
        /// header goes from (12,138) to (12,7) and the group from (12,161) to (12,30).
        /// </summary>
        private void HideOfflinePasswordControls()
        {
            SuspendLayout();
            m_HeaderLabelOffline.Visible = false;
            m_GroupBoxPassword.Visible = false;    
            m_HeaderLabelOnline.Location= m_HeaderLabelOffline.Location;
            m_GroupBoxPlcProtection.Location = m_GroupBoxPassword.Location;
            ResumeLayout();
        }

        /// <summary>
        /// Teardown runs only if the UI was built. The event is unsubscribed first so no update
        /// arrives while controls are being released. The adapter is disposed before the text box
        /// it wraps. base.Dispose runs in finally, even if a step throws.
        /// </summary>
        protected override void Dispose(Boolean disposing)
        {
            try
            {
                if (disposing && IsInitialized)
                {
                    UnsubscribeAuthorizationStateChangedEvent();
                    DisposeGroupeBoxes();
                    DisposeLabels();
                    DisposeButtons();
                    DisposePropertyAdapter();
                    DisposeTextBoxes();
                    DisposeGraphicsContainerProtection();
                    DisposeTipInfoProvider();
                    DisposeErrorProvider();
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        private void DisposeErrorProvider()
        {
            if (m_ErrorProvider != null)
            {
                ErrorProvider.UnRegisterErrorProvider(this);
                m_ErrorProvider.Dispose();
            }
        }

        /// <summary>
        /// Unregisters the instances currently held in the button fields and the password box field
        /// before disposing the provider; once the field is null, a second call does nothing.
        /// </summary>
        private void DisposeTipInfoProvider()
        {
            m_TipInfoProvider?.Unregister(m_ToolTipInfoDefineChangeButton);
            m_TipInfoProvider?.Unregister(m_ToolTipInfoLoginLogoutButton);
            m_TipInfoProvider?.Unregister(m_ToolTipInfoLoginBox);

            m_TipInfoProvider?.Dispose();
            m_TipInfoProvider = null;
        }

        private void DisposeGraphicsContainerProtection()
        {
            if (m_GraphicsContainerProtection != null)
            {
                m_GraphicsContainerProtection.Image.Dispose();
                m_GraphicsContainerProtection.Image = null;
                m_GraphicsContainerProtection.Dispose();
                m_GraphicsContainerProtection = null;
            }
        }

        /// <summary>
        /// Detaches the KeyPress handler before disposing so the disposed box no longer points back
        /// at this leaf.
        /// </summary>
        private void DisposeTextBoxes()
        {
            if (m_TextBoxPasswordOffline != null)
            {
                m_TextBoxPasswordOffline.KeyPress -= TextBoxPasswordOfflineKeyPress;
                m_TextBoxPasswordOffline.Dispose();
                m_TextBoxPasswordOffline = null;
            }
        }

        private void DisposeButtons()
        {
            if (m_ButtonDefineChange != null)
            {
                m_ButtonDefineChange.Click -= ButtonDefineChangeOfflineClick;
                m_ButtonDefineChange.Dispose();
                m_ButtonDefineChange = null;
            }

            if (m_ButtonLoginLogout != null)
            {
                m_ButtonLoginLogout.Click -= ButtonLoginLogoutOfflineClick;
                m_ButtonLoginLogout.Dispose();
                m_ButtonLoginLogout = null;
            }
        }

        private void DisposeLabels()
        {
            m_HeaderLabelOnline?.Dispose();
            m_HeaderLabelOnline = null;
            m_HeaderLabelOffline?.Dispose();
            m_HeaderLabelOffline = null;
            m_LabelPassword?.Dispose();
            m_LabelPassword = null;
            m_LabelPlcOnline?.Dispose();
            m_LabelPlcOnline = null;

            if (m_LinkLabelPlcPassword != null)
            {
                m_LinkLabelPlcPassword.LinkClicked -= LinkLabelPlcPasswordLinkClicked;
                m_LinkLabelPlcPassword.Dispose();
                m_LinkLabelPlcPassword = null;
            }
        }

        private void DisposeGroupeBoxes()
        {
            m_GroupBoxPassword?.Dispose();
            m_GroupBoxPassword = null;
            m_GroupBoxPlcProtection?.Dispose();
            m_GroupBoxPlcProtection = null;
        }

        /// <summary>
        /// Help requested on either password button opens topic 1106; every other child falls back
        /// to the general topic from HandleGeneralHelpRequest.
        /// </summary>
        protected override void OnHelpRequestedOfChild(object sender, HelpEventArgs helpEvent)
        {
            helpEvent.Handled = true;
            HelpTopicReference helpReference;
            if (sender.Equals(m_ButtonDefineChange) || sender.Equals(m_ButtonLoginLogout))
            {
                helpReference = new HelpTopicReference("ProgFail", 1106);
            }
            else
            {
                helpReference = this.HandleGeneralHelpRequest();
            }

            HelpProviderManager.ShowContextHelp(helpReference);
        }

        /// <summary>
        /// Only a switch to protected changes the layout here, and only once the controls exist;
        /// uninitialized controls get the same handling in PostInitialize through
        /// IsProjectProtected. A change back to unprotected leaves the layout as it is.
        /// </summary>
        protected override void OnProjectProtectionChanged(bool projectProtectionState)
        {
            if (IsInitialized && projectProtectionState)
            {
                HideOfflinePasswordControls();
            }
            
            base.OnProjectProtectionChanged(projectProtectionState);
        }


        #region Properties

        public override FailsafeLeaf FailsafeLeaf
        {
            get { return FailsafeLeaf.Protection; }
        }

        protected override string HeadingResourceId
        {
            get { return "HeadingNodeProtection"; }
        }

        #endregion

        protected override LeafActivationState CreateActivationState()
        {
            return new LeafActivationState(false, true, false, false);
        }

        /// <summary>
        /// The given state is not used; the leaf just refreshes from the current login state.
        /// </summary>
        protected override void UpdateEditorState(EditorState state)
        {
            UpdateControls();
        }

        #region IFailsafeLeaf implementation

        public override bool IsInitialized { get; set; }

        /// <summary>
        /// Builds the UI on first activation; later activations do nothing once IsInitialized is
        /// true.
        /// </summary>
        protected override void OnIsActiveControlChanged()
        {
            if (IsActiveControl && !IsInitialized)
                PostInitialize();
        }

        public override HelpTopicReference HandleGeneralHelpRequest()
        {
            return new HelpTopicReference("ProgFail", 1104);
        }

        #endregion

        #region IAuthorizationTarget

        /// <summary>
        /// Set only in the constructor, from the CPU's linked FailsafeInfo object.
        /// </summary>
        public ICoreObject FailsafeInfo { get; }
        #endregion IAuthorizationTarget
    }
}
