/*
 * A modal Windows Forms dialog in which the user chooses how a called block gets its instance
 * data. There are three options: a separate instance data block (the single-instance options,
 * reported as InstanceModeType.Multiple), a multi-instance in the caller's static section, or a
 * parameter instance in the caller's InOut section. The constructor hides and disables the mode
 * buttons the caller disallows, builds one options control per mode, each with its own check
 * object, and selects the first permitted mode. The click handlers swap which options control sits
 * in contentPanel, and InstanceMode, InstanceName, BlockNumber and NewBlock all derive their
 * answers from whichever control is there. When the dialog closes with OK, OnClosing keeps it open
 * if the active control reports an error; otherwise it sets IsClosing and captures the extension
 * session data.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainModel;
using Siemens.Automation.UI.Controls;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Automation.UI.Theming;
using Siemens.Automation.UI.Dpi;
using Siemens.Welrator.PlcLanguages.Services.AutoCompletion;
using Siemens.Welrator.Lang.BlockEditorFrame.UI.Services.CallHandling;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Resources;
using Siemens.Welrator.Lang.Platform.DOLInternal.Namespaces.NameConstraint;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.WorkingContexts;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.CallHandling
{
    internal partial class CallBlockDialog : DialogWindow, ICallBlockDialog
    {
        private readonly ICoreObject m_Caller;
        private readonly ICoreObject m_Callee;
        private readonly ICoreObject m_RequiredType;
        /// <summary>
        /// The three options controls live for the whole dialog, but only the one placed in
        /// contentPanel counts as the current mode.
        /// </summary>
        private readonly MultiInstanceOptions m_MultiInstanceOptions;
        private readonly SingleInstanceOptions m_SingleInstanceOptions;
        private readonly ParameterInstanceOptions m_ParameterInstanceOptions;
        private readonly IBlockService m_BlockService;
        private readonly IFeedbackContext m_FeedbackContext;
        private readonly IWorkingContext m_WorkingContext;
        private readonly Mnemonic m_Mnemonic;
        private readonly IParserUtilities m_ParserUtilities;
        /// <summary>
        /// Becomes true in OnClosing only once a close is allowed to proceed, and it is never
        /// reset.
        /// </summary>
        private bool m_IsClosing;
        /// <summary>
        /// Filled lazily by the CoreContext property on first access.
        /// </summary>
        private ICoreContext m_CoreContext;

        /// <summary>
        /// These resources are kept in fields after InitializeIconicButtons has taken their 48x48
        /// bitmaps.
        /// </summary>
        private ImageResource m_MultiInstanceResource;
        private ImageResource m_SingleInstanceResource;
        private ImageResource m_ParameterInstanceResource;

        private Siemens.Automation.UI.Controls.Panel footerPanel;
        private Siemens.Automation.UI.Controls.GroupBox buttonGroupBox;
        private Siemens.Automation.UI.Controls.Button okButton;
        private Siemens.Automation.UI.Controls.Button cancelButton;
        private Siemens.Automation.UI.Controls.IconicButton singleInstanceIconicButton;
        private Siemens.Automation.UI.Controls.IconicButton multiInstanceIconicButton;
        private Siemens.Automation.UI.Controls.IconicButton parameterInstanceIconicButton;
        private Siemens.Automation.UI.Controls.Panel contentPanel;

        /// <summary>
        /// Reads the name from the options control that matches the current mode.
        /// InstanceModeType.Multiple maps to the single-instance options.
        /// </summary>
        public string InstanceName
        {
            get
            {
                switch (InstanceMode)
                {
                    case InstanceModeType.Multiple:
                        return m_SingleInstanceOptions.InstanceName;
                    case InstanceModeType.Multi:
                        return m_MultiInstanceOptions.InstanceName;
                    case InstanceModeType.Parameter:
                        return m_ParameterInstanceOptions.InstanceName;
                    default:
                        return string.Empty;
                }
            }
        }

        /// <summary>
        /// Only the single-instance options carry a namespace, so the multi and parameter modes
        /// yield an empty string.
        /// </summary>
        public string Namespace
        {
            get
            {
                switch (InstanceMode)
                {
                    case InstanceModeType.Multiple:
                        return m_SingleInstanceOptions.Namespace;
                    default:
                        return string.Empty;
                }
            }
        }

        /// <summary>
        /// The mode is not stored anywhere; it is derived from which options control contentPanel
        /// currently contains.
        /// </summary>
        public InstanceModeType InstanceMode
        {
            get
            {
                // Multi is tested first, then Parameter; any other state, including an empty
                // panel, reads as Multiple.
                if (contentPanel.Controls.Contains(m_MultiInstanceOptions))
                {
                    return InstanceModeType.Multi;
                }
                else if (contentPanel.Controls.Contains(m_ParameterInstanceOptions))
                {
                    return InstanceModeType.Parameter;
                }
                else // m_SingleInstanceOptions
                {
                    return InstanceModeType.Multiple;
                }
            }
            // Setting the mode runs the matching button's click handler, which swaps the panel
            // content, moves the button highlight and sets focus.
            set
            {
                switch (value)
                {
                    case InstanceModeType.Multiple:
                        // Multiple falls back to the first enabled alternative, trying multi
                        // before parameter, when the single-instance button is disabled. If all
                        // three buttons are disabled, the single-instance options are still shown;
                        // the constructor relies on this in the must-be-new-block case.
                        if (!singleInstanceIconicButton.Enabled && multiInstanceIconicButton.Enabled)
                        {
                            multiInstanceIconicButton_Click(multiInstanceIconicButton, EventArgs.Empty);
                        }
                        else if (!singleInstanceIconicButton.Enabled && parameterInstanceIconicButton.Enabled)
                        {
                            parameterInstanceIconicButton_Click(parameterInstanceIconicButton, EventArgs.Empty);
                        }
                        else
                        {
                            singleInstanceIconicButton_Click(singleInstanceIconicButton, EventArgs.Empty);
                        }
                        break;
                    case InstanceModeType.Multi:
                        // A request for a disabled mode is ignored silently, so the current mode
                        // stays as it was.
                        if (multiInstanceIconicButton.Enabled)
                        {
                            multiInstanceIconicButton_Click(multiInstanceIconicButton, EventArgs.Empty);
                        }
                        break;
                    case InstanceModeType.Parameter:
                        if (parameterInstanceIconicButton.Enabled)
                        {
                            parameterInstanceIconicButton_Click(multiInstanceIconicButton, EventArgs.Empty);
                        }
                        break;
                    default:
                        // Any value outside the three handled modes is rejected.
                        throw new ArgumentOutOfRangeException("value");
                }
            }
        }

        /// <summary>
        /// Returns Undef unless the single-instance options are shown. The setter writes to those
        /// options regardless of the current mode.
        /// </summary>
        public BlockNumberModeType BlockNumberMode
        {
            get
            {
                if (contentPanel.Controls.Contains(m_SingleInstanceOptions))
                {
                    return m_SingleInstanceOptions.BlockNumberMode;
                }
                return BlockNumberModeType.Undef;
            }
            set
            {
                m_SingleInstanceOptions.BlockNumberMode = value;
            }
        }

        /// <summary>
        /// Returns -1 as a "no block number" value whenever the single-instance options are not
        /// shown.
        /// </summary>
        public int BlockNumber
        {
            get
            {
                if (contentPanel.Controls.Contains(m_SingleInstanceOptions))
                {
                    return m_SingleInstanceOptions.BlockNumber;
                }
                return -1;
            }
            set
            {
                m_SingleInstanceOptions.BlockNumber = value;
            }
        }

        /// <summary>
        /// Asks the active options control, so it throws InvalidOperationException if contentPanel
        /// holds none.
        /// </summary>
        public bool NewBlock
        {
            get
            {
                return GetActiveContentControl().IsNewBlock;
            }
        }

        public IBlockService BlockService
        {
            get
            {
                return m_BlockService;
            }
        }

        public ICoreObject Caller
        {
            get
            {
                return m_Caller;
            }
        }

        public ICoreObject Callee
        {
            get
            {
                return m_Callee;
            }
        }

        public ICoreObject RequiredType
        {
            get
            {
                return m_RequiredType;
            }
        }

        public bool IsClosing
        {
            get
            {
                return m_IsClosing;
            }
        }

        /// <summary>
        /// Loaded through the working context's DlcManager on first access and cached after that;
        /// GetMaximumLengthOfDataBlockName reads metadata through it.
        /// </summary>
        public ICoreContext CoreContext
        {
            get
            {
                if (m_CoreContext == null)
                {
                    m_CoreContext = (ICoreContext)m_WorkingContext.DlcManager.Load(DlcIds.Platform.ObjectFrame.CoreContext);
                }
                return m_CoreContext;
            }
        }

        /// <summary>
        /// Stays null until OnClosing lets a close proceed; then it holds whatever the active
        /// options control returns.
        /// </summary>
        public object SessionData
        {
            get
            {
                return m_SessionData;
            }
        }

        /// <summary>
        /// Every state of every mode button uses a bitmap of 48 by 48 pixels.
        /// </summary>
        private static readonly Size s_BitmapSize = new Size(48, 48);
        private object m_SessionData;

        /// <summary>
        /// Only caller is checked for null, and before InitializeComponent runs. The type argument
        /// becomes RequiredType, and callee may be null; GetImageResourceForIconicButton treats a
        /// null callee like a code block.
        /// </summary>
        public CallBlockDialog(
            ICoreObject caller,
            ICoreObject callee,
            ICoreObject type,
            IFeedbackContext feedbackContext,
            IWorkingContext workingContext,
            bool allowLocal,
            bool allowGlobal,
            bool allowParameter,
            ICallHandlingExtensionSession extensionSession)
        {
            if (caller == null)
            {
                throw new ArgumentNullException("caller");
            }

            // The controls must exist before the button Visible and Enabled flags are set below.
            InitializeComponent();

            m_Caller = caller;
            m_Callee = callee;
            m_RequiredType = type;
            m_FeedbackContext = feedbackContext;
            m_WorkingContext = workingContext;

            // The parser utilities supply the mnemonic captured below and back the instance
            // overload of GetCorrectInstanceName.
            m_ParserUtilities = m_WorkingContext.GetCommonService<IParserUtilities>();
            m_BlockService = m_WorkingContext.GetCommonService<IBlockService>();

            // The caller's business-logic block is needed for its block type and for the
            // auto-completion of the multi and parameter name boxes.
            IBlock caller_block = (IBlock)IecplUtilitiesFacade.Instance.GetBusinessLogicBlock(m_Caller);

            // Buttons are both hidden and disabled, and all later logic tests only Enabled.
            if (!allowGlobal)
            {
                singleInstanceIconicButton.Visible = false;
                singleInstanceIconicButton.Enabled = false;
            }

            // Multi-instances are unavailable when the caller block's class is OB, SDB or CBData,
            // or when allowLocal is false.
            if (caller_block.Blocktype == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.OB
                || caller_block.Blocktype == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.SDB
                || caller_block.Blocktype == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.CBData
                || allowLocal == false)
            {
                multiInstanceIconicButton.Visible = false;
                multiInstanceIconicButton.Enabled = false;
            }

            if (allowParameter == false)
            {
                parameterInstanceIconicButton.Visible = false;
                parameterInstanceIconicButton.Enabled = false;
            }

            // The mnemonic is captured once, and GetCorrectInstanceName uses it later when it
            // tests for absolute operands.
            m_Mnemonic = m_ParserUtilities.CurrentMnemonic;

            // This is true only when all three mode buttons are disabled. The single-instance
            // options are then told that a new block is required, and the OK button starts
            // disabled.
            bool must_be_new_block = ((!singleInstanceIconicButton.Enabled)
                                    && (!multiInstanceIconicButton.Enabled)
                                    && (!parameterInstanceIconicButton.Enabled));

            VELVOTROLibraryServiceInternal compilerService = this.m_WorkingContext.DlcManager.LoadByDlcId<VELVOTROLibraryServiceInternal>(DlcIds.Iecpl.BlockLogic.PlcLibraryService);
            IUniquenessValidator nameValidator = DlcExtensions.GetService<IUniquenessValidator>(IecplUtilities.GetIECPLObject(m_Caller));

            INameConstraintFactory factory = (INameConstraintFactory)m_WorkingContext.DlcManager.Load("Lang.Platform.Namespaces.NameConstraintFactory");
            // The single-instance options get a name-uniqueness validator and a name-constraint
            // factory for their check, a collector, and the extension session. The other two
            // options controls get neither.
            m_SingleInstanceOptions = new SingleInstanceOptions(this, must_be_new_block, compilerService, m_BlockService, new SingleInstanceCheck(m_Caller, m_Callee, m_RequiredType, m_BlockService, compilerService, nameValidator, factory), new SingleInstanceCollector(m_Caller, m_Callee, m_RequiredType), extensionSession);
            // The multi-instance name box completes from the caller's static section, and the
            // parameter-instance box completes from its InOut section.
            m_MultiInstanceOptions = new MultiInstanceOptions(this, compilerService, m_BlockService, new MultiInstanceCheck(m_Caller, m_Callee, m_RequiredType, m_BlockService, compilerService), CreateAutoCompletionSupport(caller_block, InterfaceSection.Static));
            m_ParameterInstanceOptions = new ParameterInstanceOptions(this, compilerService, m_BlockService, new ParameterInstanceCheck(m_Caller, m_Callee, m_RequiredType, m_BlockService, compilerService), CreateAutoCompletionSupport(caller_block, InterfaceSection.InOut));

            // The theme colour replaces the colour InitializeComponent gave the footer.
            footerPanel.BackColor = ThemeManager.Instance.GetTheme().Color.DialogDark;

            // Suspending layout lets the first options control be docked into contentPanel with a
            // single layout pass.
            this.SuspendLayout();

            // The modes are preferred in the order single, multi, parameter. For example,
            // allowGlobal=false and allowLocal=true with a caller that is not OB, SDB or CBData
            // selects Multi. When every button is disabled, the Multiple branch still runs through
            // must_be_new_block.
            if (singleInstanceIconicButton.Enabled | must_be_new_block)
            {
                InstanceMode = InstanceModeType.Multiple;
            }
            else if (multiInstanceIconicButton.Enabled)
            {
                InstanceMode = InstanceModeType.Multi;
            }
            else
            {
                InstanceMode = InstanceModeType.Parameter;
            }
            this.ResumeLayout();

            // Focus goes to whichever options control the selection above actually placed in the
            // panel.
            if (InstanceMode == InstanceModeType.Multiple)
            {
                this.ActiveControl = m_SingleInstanceOptions;
            }
            else if (InstanceMode == InstanceModeType.Multi)
            {
                this.ActiveControl = m_MultiInstanceOptions;
            }
            else
            {
                this.ActiveControl = m_ParameterInstanceOptions;
            }

            // The OK button starts disabled when a new block is mandatory.
            okButton.Enabled = !must_be_new_block;

            // The icons are loaded last, after the mode is chosen; their choice depends only on
            // the callee's type.
            this.InitializeIconicButtons();
        }


        /// <summary>
        /// For each button kind, this fetches a resource chosen by the callee's type and assigns
        /// one bitmap to all five visual states, so the icon does not change on hover, press or
        /// disable.
        /// </summary>
        private void InitializeIconicButtons()
        {
            // multiInstance icon button
            this.m_MultiInstanceResource = this.GetImageResourceForIconicButton(IconicButtonKinds.MultiInstance);
            Bitmap multiInstance_Bitmap = this.m_MultiInstanceResource.Bitmap(CallBlockDialog.s_BitmapSize);

            this.multiInstanceIconicButton.IconDefault = multiInstance_Bitmap;
            this.multiInstanceIconicButton.IconNormal = multiInstance_Bitmap;
            this.multiInstanceIconicButton.IconDisabled = multiInstance_Bitmap;
            this.multiInstanceIconicButton.IconDown = multiInstance_Bitmap;
            this.multiInstanceIconicButton.IconOver = multiInstance_Bitmap;

            // singleInstance icon button
            this.m_SingleInstanceResource = this.GetImageResourceForIconicButton(IconicButtonKinds.SingleInstance);
            Bitmap singleInstance_Bitmap = this.m_SingleInstanceResource.Bitmap(CallBlockDialog.s_BitmapSize);

            this.singleInstanceIconicButton.IconDefault = singleInstance_Bitmap;
            this.singleInstanceIconicButton.IconDisabled = singleInstance_Bitmap;
            this.singleInstanceIconicButton.IconDown = singleInstance_Bitmap;
            this.singleInstanceIconicButton.IconNormal = singleInstance_Bitmap;
            this.singleInstanceIconicButton.IconOver = singleInstance_Bitmap;

            // parameterInstance icon button
            this.m_ParameterInstanceResource = this.GetImageResourceForIconicButton(IconicButtonKinds.ParameterInstance);
            Bitmap parameterInstance_Bitmap = this.m_ParameterInstanceResource.Bitmap(CallBlockDialog.s_BitmapSize);

            this.parameterInstanceIconicButton.IconDefault = parameterInstance_Bitmap;
            this.parameterInstanceIconicButton.IconDisabled = parameterInstance_Bitmap;
            this.parameterInstanceIconicButton.IconDown = parameterInstance_Bitmap;
            this.parameterInstanceIconicButton.IconNormal = parameterInstance_Bitmap;
            this.parameterInstanceIconicButton.IconOver = parameterInstance_Bitmap;
        }

        /// <summary>
        /// The options controls are disposed explicitly because the ones not currently in
        /// contentPanel are not children of the form, so base.Dispose would not reach them.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.m_SingleInstanceOptions.Dispose();
                this.m_MultiInstanceOptions.Dispose();
                this.m_ParameterInstanceOptions.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Method returns maximum length of DataBlock name from metadata model.
        /// </summary>
        public int GetMaximumLengthOfDataBlockName()
        {
            // The length limit comes from the metadata model: the Length constraint on the Name
            // attribute of the DataBlockData core attribute set. int.Parse throws FormatException
            // if that value is not an integer.
            IObjectTypeInfo objectTypeInfo = this.CoreContext.Meta.GetObjectType(DataBlockData.FullName);
            IAttributeSetInfo attributeSetInfo = objectTypeInfo.AttributeSets[typeof(ICoreAttributes).FullName];
            IAttributeInfo attributeInfo = attributeSetInfo.Attributes["Name"];

            string maximumLength = attributeInfo.Constraints["Length"].Value;
            int maxNameLength = int.Parse(maximumLength);

            return maxNameLength;
        }

        /// <summary>
        /// Method sets instance names from fb instance declaration.
        /// </summary>
        /// <param name="singleInstanceName"></param>
        public void SetInstanceNamesAndNamespace(string singleInstanceName, string singleInstanceNamespace, string multiInstanceName, string parameterInstanceName)
        {
            // The single-instance options take the namespace before the name, the reverse of this
            // method's parameter order.
            this.m_SingleInstanceOptions.InitInstanceNameAndNamespace(singleInstanceNamespace, singleInstanceName);
            this.m_MultiInstanceOptions.InitInstanceName(multiInstanceName);
            this.m_ParameterInstanceOptions.InitInstanceName(parameterInstanceName);
        }

        public string GetCorrectInstanceName(string instanceName, out int absNumber)
        {
            // Delegates to the static overload with the parser utilities and mnemonic captured in
            // the constructor.
            return GetCorrectInstanceName(m_ParserUtilities, instanceName, m_Mnemonic, out absNumber);
        }

        /// <summary>
        /// Turns a typed instance name into a data-address string and returns an empty string when
        /// the input is not accepted. absNumber is set only for the percent-prefixed DB form and
        /// otherwise stays -1. A null instanceName or parserUtils throws ArgumentNullException.
        /// </summary>
        public static string GetCorrectInstanceName(IParserUtilities parserUtils, string instanceName, Mnemonic mnemonic, out int absNumber)
        {
            if (instanceName == null)
            {
                throw new ArgumentNullException("instanceName");
            }

            if (parserUtils == null)
            {
                throw new ArgumentNullException("parserUtils");
            }

            // These defaults are what the caller gets back from any branch that rejects the input.
            string dataAddress = string.Empty;
            absNumber = -1;

            bool ok;
            // Absolute operands are judged using the given mnemonic.
            if (parserUtils.IsAbsoluteOperand(mnemonic, instanceName))
            {
                string identString;
                ushort identNumber;
                // Example: for "%DB5", if ParseIdentNum on "DB5" yields the ident "DB" and the
                // number 5, the result is "DB5" and absNumber is 5. Any other ident after the
                // percent sign leaves the empty result.
                if ((instanceName[0] == '%') && parserUtils.ParseIdentNum(instanceName.Substring(1), out identString, out identNumber))
                {
                    if (string.Equals(identString, "DB", StringComparison.InvariantCultureIgnoreCase))
                    {
                        dataAddress = string.Format("DB{0}", identNumber);
                        // identNumber is a ushort, so absNumber is either -1 or in the range 0 to 65535.
                        absNumber = identNumber;
                    }
                }
                else
                {
                    // An absolute operand without a leading percent sign, or one whose ident part
                    // fails to parse, is returned unchanged, with absNumber left at -1.
                    dataAddress = instanceName;
                }
            }
            else if (parserUtils.IsStep7PlusIdent(instanceName))
            {
                // The parsed identifier replaces the input, and it is used only when parsing
                // succeeds.
                instanceName = parserUtils.ParseIdent(instanceName, out ok);
                if (ok)
                {
                    dataAddress = instanceName;
                }
            }
            else if (parserUtils.IsStep7PlusIdentOrSkz(instanceName))
            {
                bool bIsSkz;
                // Input that parses as an SKZ is rejected, leaving an empty result.
                instanceName = parserUtils.ParseSKZ(instanceName, out bIsSkz);
                if (!bIsSkz)
                {
                    dataAddress = instanceName;
                }
            }
            else
            {
                bool bSkz;
                // The fallback accepts a path only when it parses to exactly one element; a
                // multi-part path yields an empty string.
                string[] path = parserUtils.ParsePath(instanceName, out ok, out bSkz);
                if (ok && (path != null) && (path.Length == 1))
                {
                    dataAddress = path[0];
                }
            }

            return dataAddress;
        }

        /// <summary>
        /// Reports focus, not a click: this is true while the Cancel button holds keyboard focus.
        /// </summary>
        public bool CancelButtonPressed()
        {
            return cancelButton.Focused;
        }

        public IFeedbackContext FeedbackContext
        {
            get { return m_FeedbackContext; }
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // The base handler runs first, so the checks below see the DialogResult already in
            // effect.
            base.OnClosing(e);

            var currentContentControl = this.GetActiveContentControl();

            // Only an OK close is validated; Cancel, Escape or the window's close box close the
            // dialog even when the options contain errors.
            if (DialogResult == DialogResult.OK && currentContentControl.HasError())
            {
                //Focus first erroneous control and cancel closing
                currentContentControl.FocusFirstErroneousControl();
                e.Cancel = true;
            }
            else
            {
                // The session data is captured only on a close that proceeds, so SessionData stays
                // null after a vetoed OK.
                m_IsClosing = true;
                m_SessionData = currentContentControl.GetExtensionSessionData();
            }
        }

        protected override void OnHelpRequested(HelpEventArgs hevent)
        {
            // Help goes to the active options control first, and the dialog's own handling runs
            // only when that control leaves the request unhandled.
            var activeContentControl = this.GetActiveContentControl();

            // Let the content control handle the help request
            activeContentControl.HandleHelpRequest(hevent);

            // If no active content control handled the request let the dialog window handle it
            if (!hevent.Handled)
            {
                base.OnHelpRequested(hevent);
            }
        }

        /// <summary>
        /// Removes whichever other options control is present and carries its instance name across,
        /// then docks the single-instance options into contentPanel.
        /// </summary>
        private void singleInstanceIconicButton_Click(object sender, EventArgs e)
        {
            // The else is enough here because at most one other control can be in the panel.
            if (this.TryRemoveFromControlCollection(m_MultiInstanceOptions))
            {
                TransferInstanceNameIfChangedByUser(m_MultiInstanceOptions, m_SingleInstanceOptions);
            }
            else
            {
                if (this.TryRemoveFromControlCollection(m_ParameterInstanceOptions))
                {
                    TransferInstanceNameIfChangedByUser(m_ParameterInstanceOptions, m_SingleInstanceOptions);
                }
            }

            // Visible is restored because TryRemoveFromControlCollection hid the control when it
            // was last removed.
            m_SingleInstanceOptions.Visible = true;
            m_SingleInstanceOptions.Dock = DockStyle.Fill;
            contentPanel.Controls.Add(m_SingleInstanceOptions);

            this.SetActiveButton(singleInstanceIconicButton);
            this.ActiveControl = m_SingleInstanceOptions;
            // ActiveControl is set before SetInitialFocus so that the options control can place
            // focus on its own first field.
            m_SingleInstanceOptions.SetInitialFocus();
        }

        private void multiInstanceIconicButton_Click(object sender, EventArgs e)
        {
            // Same swap as the single-instance handler, with multi-instance options as the target.
            if (this.TryRemoveFromControlCollection(m_SingleInstanceOptions))
            {
                TransferInstanceNameIfChangedByUser(m_SingleInstanceOptions, m_MultiInstanceOptions);
            }
            else
            {
                if (this.TryRemoveFromControlCollection(m_ParameterInstanceOptions))
                {
                    TransferInstanceNameIfChangedByUser(m_ParameterInstanceOptions, m_MultiInstanceOptions);
                }
            }

            m_MultiInstanceOptions.Visible = true;
            m_MultiInstanceOptions.Dock = DockStyle.Fill;
            contentPanel.Controls.Add(m_MultiInstanceOptions);

            this.SetActiveButton(multiInstanceIconicButton);
            this.ActiveControl = m_MultiInstanceOptions;
            m_MultiInstanceOptions.SetInitialFocus();
        }

        /// <summary>
        /// Both possible sources are tried independently; the result matches the else form because
        /// only one of them can be present.
        /// </summary>
        private void parameterInstanceIconicButton_Click(object sender, EventArgs e)
        {
            if (this.TryRemoveFromControlCollection(m_SingleInstanceOptions))
            {
                TransferInstanceNameIfChangedByUser(m_SingleInstanceOptions, m_ParameterInstanceOptions);
            }

            if (this.TryRemoveFromControlCollection(m_MultiInstanceOptions))
            {
                TransferInstanceNameIfChangedByUser(m_MultiInstanceOptions, m_ParameterInstanceOptions);
            }

            m_ParameterInstanceOptions.Visible = true;
            m_ParameterInstanceOptions.Dock = DockStyle.Fill;
            contentPanel.Controls.Add(m_ParameterInstanceOptions);

            this.SetActiveButton(parameterInstanceIconicButton);
            this.ActiveControl = m_ParameterInstanceOptions;
            m_ParameterInstanceOptions.SetInitialFocus();
        }

        /// <summary>
        /// ValidateChildren fires the Validating events in the active options control, and Close
        /// then reaches OnClosing, which vetoes an OK close if the control still reports errors.
        /// </summary>
        private void okButton_Click(object sender, EventArgs e)
        {
            switch (InstanceMode)
            {
                case InstanceModeType.Multiple:
                    m_SingleInstanceOptions.ValidateChildren();
                    break;
                case InstanceModeType.Multi:
                    m_MultiInstanceOptions.ValidateChildren();
                    break;
                case InstanceModeType.Parameter:
                    m_ParameterInstanceOptions.ValidateChildren();
                    break;
            }

            this.DialogResult = DialogResult.OK;
            Close();
        }


        /// <summary>
        /// The checking order is single, multi, parameter, and an empty content panel throws
        /// InvalidOperationException.
        /// </summary>
        private InstanceOptionsControl GetActiveContentControl()
        {
            if (contentPanel.Controls.Contains(m_SingleInstanceOptions))
            {
                return m_SingleInstanceOptions;
            }
            else if (contentPanel.Controls.Contains(m_MultiInstanceOptions))
            {
                return m_MultiInstanceOptions;
            }
            else if (contentPanel.Controls.Contains(m_ParameterInstanceOptions))
            {
                return m_ParameterInstanceOptions;
            }
            else
            {
                throw new InvalidOperationException("Could not retrieve active content control.");
            }
        }

        /// <summary>
        /// Any button other than the multi or single button selects the parameter button. Each
        /// branch switches on exactly one button and switches the other two off.
        /// </summary>
        private void SetActiveButton(IconicButton pressedButton)
        {
            if (pressedButton == multiInstanceIconicButton)
            {
                multiInstanceIconicButton.SwitchMode = true;
                multiInstanceIconicButton.SwitchState = true;
                singleInstanceIconicButton.SwitchMode = false;
                singleInstanceIconicButton.SwitchState = false;
                parameterInstanceIconicButton.SwitchMode = false;
                parameterInstanceIconicButton.SwitchState = false;
            }
            else if (pressedButton == singleInstanceIconicButton)
            {
                multiInstanceIconicButton.SwitchMode = false;
                multiInstanceIconicButton.SwitchState = false;
                singleInstanceIconicButton.SwitchMode = true;
                singleInstanceIconicButton.SwitchState = true;
                parameterInstanceIconicButton.SwitchMode = false;
                parameterInstanceIconicButton.SwitchState = false;
            }
            else
            {
                multiInstanceIconicButton.SwitchMode = false;
                multiInstanceIconicButton.SwitchState = false;
                singleInstanceIconicButton.SwitchMode = false;
                singleInstanceIconicButton.SwitchState = false;
                parameterInstanceIconicButton.SwitchMode = true;
                parameterInstanceIconicButton.SwitchState = true;
            }
        }

        /// <summary>
        /// The control is hidden before removal; the returned flag tells the click handlers which
        /// control to take the instance name from.
        /// </summary>
        private bool TryRemoveFromControlCollection(Control optionsControl)
        {
            if (contentPanel.Controls.Contains(optionsControl))
            {
                optionsControl.Visible = false;
                contentPanel.Controls.Remove(optionsControl);
                return true;
            }

            return false;
        }

        private void TransferInstanceNameIfChangedByUser(InstanceOptionsControl sourceOptionsControl, InstanceOptionsControl targetOptionsControl)
        {
            // The target control decides whether, and how, the source control's name is taken
            // over.
            targetOptionsControl.TransferInstanceNameAfterControlChangedByUser(sourceOptionsControl);
        }

        /// <summary>
        /// The auto-completion of an instance name box: the caller block's, offering the members of the given
        /// section of its interface.
        /// </summary>
        private IAutoCompletionSupportInternal CreateAutoCompletionSupport(IBlock callerBlock, InterfaceSection localSection)
        {
            IAutoCompletionSupportInternal autoCompletionSupport = new AutoCompletion.AutoCompletionSupportFactory(m_WorkingContext).Create(callerBlock);
            // The section narrows the completion to the static or the InOut members of the
            // caller's interface.
            autoCompletionSupport.AdditionalOptions.LocalSection = localSection;
            return autoCompletionSupport;
        }

        /// <summary>
        /// Enter triggers okButton_Click because okButton is the AcceptButton. Escape closes with
        /// DialogResult.Cancel through cancelButton, which OnClosing does not validate. The footer
        /// colour set here is overridden by the theme in the constructor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CallBlockDialog));
            this.footerPanel = new Siemens.Automation.UI.Controls.Panel();
            this.okButton = new Siemens.Automation.UI.Controls.Button();
            this.cancelButton = new Siemens.Automation.UI.Controls.Button();
            this.buttonGroupBox = new Siemens.Automation.UI.Controls.GroupBox();
            this.multiInstanceIconicButton = new Siemens.Automation.UI.Controls.IconicButton();
            this.singleInstanceIconicButton = new Siemens.Automation.UI.Controls.IconicButton();
            this.parameterInstanceIconicButton = new Siemens.Automation.UI.Controls.IconicButton();
            this.contentPanel = new Siemens.Automation.UI.Controls.Panel();
            this.footerPanel.SuspendLayout();
            this.buttonGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // DpiAwarenessHelper
            //
            Siemens.Automation.UI.Dpi.DpiAwarenessHelper.ApplyAutoScaleDimension(this);
            Siemens.Automation.UI.Dpi.DpiAwarenessHelper.ApplyAutoScaleMode(this);

            // 
            // footerPanel
            // 
            resources.ApplyResources(this.footerPanel, "footerPanel");
            this.footerPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(150)))), ((int)(((byte)(160)))), ((int)(((byte)(220)))));
            this.footerPanel.Controls.Add(this.okButton);
            this.footerPanel.Controls.Add(this.cancelButton);
            this.footerPanel.Name = "footerPanel";
            // 
            // okButton
            // 
            resources.ApplyResources(this.okButton, "okButton");
            this.okButton.Name = "okButton";
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // cancelButton
            // 
            resources.ApplyResources(this.cancelButton, "cancelButton");
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Name = "cancelButton";
            // 
            // buttonGroupBox
            // 
            this.buttonGroupBox.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(204)))), ((int)(((byte)(204)))));
            this.buttonGroupBox.Controls.Add(this.multiInstanceIconicButton);
            this.buttonGroupBox.Controls.Add(this.singleInstanceIconicButton);
            this.buttonGroupBox.Controls.Add(this.parameterInstanceIconicButton);
            resources.ApplyResources(this.buttonGroupBox, "buttonGroupBox");
            this.buttonGroupBox.Name = "buttonGroupBox";
            this.buttonGroupBox.TabStop = false;
            // 
            // singleInstanceIconicButton
            // 
            resources.ApplyResources(this.singleInstanceIconicButton, "singleInstanceIconicButton");
            this.singleInstanceIconicButton.ButtonLayout = Siemens.Automation.UI.Controls.IconicButtonLayout.OnlyText;
            this.singleInstanceIconicButton.EnableAutoPreselect = true;
            this.singleInstanceIconicButton.Name = "singleInstanceIconicButton";
            this.singleInstanceIconicButton.SwitchMode = true;
            this.singleInstanceIconicButton.Click += new System.EventHandler(this.singleInstanceIconicButton_Click);
            // 
            // multiInstanceIconicButton
            // 
            resources.ApplyResources(this.multiInstanceIconicButton, "multiInstanceIconicButton");
            this.multiInstanceIconicButton.ButtonLayout = Siemens.Automation.UI.Controls.IconicButtonLayout.OnlyText;
            this.multiInstanceIconicButton.EnableAutoPreselect = true;
            this.multiInstanceIconicButton.Name = "multiInstanceIconicButton";
            this.multiInstanceIconicButton.SwitchMode = true;
            this.multiInstanceIconicButton.Click += new System.EventHandler(this.multiInstanceIconicButton_Click);
            // 
            // parameterInstanceIconicButton
            // 
            resources.ApplyResources(this.parameterInstanceIconicButton, "parameterInstanceIconicButton");
            this.parameterInstanceIconicButton.ButtonLayout = Siemens.Automation.UI.Controls.IconicButtonLayout.OnlyText;
            this.parameterInstanceIconicButton.EnableAutoPreselect = true;
            this.parameterInstanceIconicButton.Name = "parameterInstanceIconicButton";
            this.parameterInstanceIconicButton.SwitchMode = true;
            this.parameterInstanceIconicButton.Click += new System.EventHandler(this.parameterInstanceIconicButton_Click);
            // 
            // contentPanel
            // 
            resources.ApplyResources(this.contentPanel, "contentPanel");
            this.contentPanel.Name = "contentPanel";
            // 
            // CallBlockDialog
            //

            this.AcceptButton = this.okButton;
            this.CancelButton = this.cancelButton;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.contentPanel);
            this.Controls.Add(this.buttonGroupBox);
            this.Controls.Add(this.footerPanel);
            this.Name = "CallBlockDialog";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.footerPanel.ResumeLayout(false);
            this.buttonGroupBox.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// A null callee or a code block gets the FB/SFB icon set and a class gets the CB icon set.
        /// Any other callee type yields null.
        /// </summary>
        private ImageResource GetImageResourceForIconicButton(IconicButtonKinds kind)
        {
            ImageResource image_resource = null;

            if ((this.m_Callee == null) || (m_Callee.IsTypeOf(CodeBlockData.FullName)))
            {
                image_resource = this.GetImageResourceForIconicButton_FB_SFB(kind);
            }
            else if (m_Callee.IsTypeOf(Siemens.Welrator.Lang.Model.OOP.ClassData.FullName))
            {
                image_resource = this.GetImageResourceForIconicButton_CB(kind);
            }
            return image_resource;
        }

        /// <summary>
        /// Each kind maps to a GeneralResources image, and the resource name is formed from the
        /// GeneralResources type's full name plus the member name.
        /// </summary>
        private ImageResource GetImageResourceForIconicButton_FB_SFB(IconicButtonKinds kind)
        {
            ImageResource m_Resource = null;
            switch (kind)
            {
                case IconicButtonKinds.SingleInstance:
                    m_Resource = new ImageResource(GeneralResources.ICO_PE_ProgramBlockSFB_FB_DBInstance, typeof(GeneralResources).FullName + ".ICO_PE_ProgramBlockSFB_FB_DBInstance");
                    break;
                case IconicButtonKinds.MultiInstance:
                    m_Resource = new ImageResource(GeneralResources.ICO_PE_ProgramBlockSFB_FB_DBMultiInstance, typeof(GeneralResources).FullName + ".ICO_PE_ProgramBlockSFB_FB_DBMultiInstance");
                    break;
                case IconicButtonKinds.ParameterInstance:
                    m_Resource = new ImageResource(GeneralResources.ICO_PE_ProgramBlockSFB_FB_ParameterInstance, typeof(GeneralResources).FullName + ".ICO_PE_ProgramBlockSFB_FB_ParameterInstance");
                    break;
            }
            return m_Resource;
        }

        /// <summary>
        /// Maps each kind to a CB icon resource, named the same way as in the FB/SFB variant.
        /// </summary>
        private ImageResource GetImageResourceForIconicButton_CB(IconicButtonKinds kind)
        {
            ImageResource m_Resource = null;
            switch (kind)
            {
                case IconicButtonKinds.SingleInstance:
                    m_Resource = new ImageResource(GeneralResources.ICO_PE_ProgramBlockCB_DBInstance, typeof(GeneralResources).FullName + ".ICO_PE_ProgramBlockCB_DBInstance");
                    break;
                    case IconicButtonKinds.MultiInstance: 
                    m_Resource = new ImageResource(GeneralResources.ICO_PE_ProgramBlockCB_DBInstance, typeof(GeneralResources).FullName + ".ICO_PE_ProgramBlockCB_DBInstance");
                    break;
                case IconicButtonKinds.ParameterInstance:
                    m_Resource = new ImageResource(GeneralResources.ICO_PE_ProgramBlockCB_DBInstance, typeof(GeneralResources).FullName + ".ICO_PE_ProgramBlockCB_DBInstance");
                    break;
            }
            return m_Resource;
        }



        #region ICallBlockDialog Members

        /// <summary>
        /// Forwards the interface property to Form.StartPosition so that callers holding only
        /// ICallBlockDialog can place the dialog.
        /// </summary>
        System.Windows.Forms.FormStartPosition ICallBlockDialog.StartPosition
        {
            get
            {
                return this.StartPosition;
            }
            set
            {
                this.StartPosition = value;
            }
        }

        /// <summary>
        /// Shows the dialog modally; the result is OK only when okButton_Click ran and OnClosing
        /// did not veto the close.
        /// </summary>
        System.Windows.Forms.DialogResult ICallBlockDialog.ShowDialog()
        {
            return this.ShowDialog();
        }

        #endregion

        /// <summary>
        /// Selects the icon for a mode button in GetImageResourceForIconicButton.
        /// </summary>
        private enum IconicButtonKinds
        {
            SingleInstance,
            MultiInstance,
            ParameterInstance
        }

    }
}
