/*
 * Base of the dialog view that collects a new runtime group's name, caller, main safety block and
 * instance DB, and turns them into the argument collection of the create command. OnSetPayload
 * takes the CPU and services, then builds the controls, tool tips, stored type, caller name, first
 * values and event handlers in that order, and runs one soft validation pass. Control events
 * refill dependent lists, propose free block numbers in automatic mode and recheck the fields they
 * affect, with errors shown through the shared TipProvider. Derived views supply the caller
 * details through the abstract hooks.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.SettingsService;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.NameService;
using Siemens.Automation.UI.Controls;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using ComboBox = Siemens.Automation.UI.Controls.ComboBox;
using GroupBox = Siemens.Automation.UI.Controls.GroupBox;
using Label = Siemens.Automation.UI.Controls.Label;
using NumericUpDown = Siemens.Automation.UI.Controls.NumericUpDown;
using RadioButton = Siemens.Automation.UI.Controls.RadioButton;
using TextBox = Siemens.Automation.UI.Controls.TextBox;

namespace Siemens.Welrator.Safety.UI.Controls
{
    /// <summary>
    /// Common view of the dialog that creates a runtime group: the runtime group name, the caller
    /// group (filled by the derived views), the main safety block and its instance DB. The derived
    /// views add the caller controls and hand the values to the create command.
    /// </summary>
    internal abstract class RuntimegroupBaseView : ViewService
    {
        #region Controls

        /// <summary>
        /// Its trimmed Text is the runtime group name; MaxLength is set from the CPU's runtime
        /// group values in InitializeGuiViews.
        /// </summary>
        private TextBox m_RtgNameTextBox;
        private Label m_RtgNameLabel;

        /// <summary>
        /// The base creates these caller controls and wires the number field and the manual button;
        /// selection changes of the caller type combo are passed on to
        /// CallerTypeSelectedIndexChanged.
        /// </summary>
        protected GroupBox m_CallerGroup;
        protected GraphicsContainer m_CallerGc;
        protected Label m_CallerTypeLabel;
        protected ComboBox m_CallerTypeCombo;
        /// <summary>
        /// Editable only while the caller's Manual radio button is checked
        /// (SetNumbersEnabledState).
        /// </summary>
        protected NumericUpDown m_CallerNumberNumeric;
        protected RadioButton m_CallerManualRadioButton;
        protected RadioButton m_CallerAutomaticRadioButton;

        protected GroupBox m_MsGroup;
        /// <summary>
        /// Two combos share one place: the editable one lets a new block name be typed, the
        /// list-only one starts hidden; every read and error mark goes to whichever is visible, and
        /// the editable one wins when both are.
        /// </summary>
        protected ComboBox m_MsNameCombo_Edit;
        protected ComboBox m_MsNameCombo_NotEdit;
        /// <summary>
        /// Its selected index drives BlockTypeMainSafety, and with it the number ranges, the listed
        /// blocks and whether an instance DB is needed.
        /// </summary>
        protected ComboBox m_MsTypeControl;
        protected NumericUpDown m_MsNumberNumeric;
        protected RadioButton m_MainSafetyManualRadioButton;
        protected RadioButton m_MainSafetyAutomaticRadioButton;

        protected GroupBox m_IdbGroup;
        /// <summary>
        /// Enabled only for an FB; an entry picked from the list is an existing instance DB, while
        /// typed text names a new one.
        /// </summary>
        private ComboBox m_IdbNameCombo;
        private NumericUpDown m_IdbNumberNumeric;

        protected Label m_DescriptionHeaderLabel;
        /// <summary>
        /// Carries the help link taken from GetHelpLinkIdTextResourceId.
        /// </summary>
        protected MultiLineLinkLabel m_DescriptionLabel;
        protected Label m_LabelIdbDescription;

        #endregion

        /// <summary>Height of the caller and the main safety group.</summary>
        protected const int CallerGroupSize = 240;

        /// <summary>The runtime group values of the CPU the group is created on.</summary>
        protected IRuntimegroupValues m_RtgValues;

        /// <summary>
        /// Set only once the controls exist, the values are filled and the handlers are wired;
        /// OnClose checks it before reading the type combo, so a view closed before its payload
        /// arrived writes no settings.
        /// </summary>
        private bool m_Initialized;

        #region Payload

        /// <summary>
        /// Taken from the payload; the block ranges and the block number checks are read from its
        /// FProgramSettings and FailsafeProgram.
        /// </summary>
        protected IFCpu FCpu { get; private set; }

        /// <summary>
        /// The core object wrapped by FCpu; every RuntimegroupLogic lookup and the command's
        /// ControllerTarget argument use it.
        /// </summary>
        protected ICoreObject ControllerTarget { get; private set; }

        protected IGenericBrowser GenericBrowser { get; private set; }

        protected ISettingsService SettingsService { get; private set; }

        protected IFailsafeObjectFactory FailsafeObjectFactory { get; private set; }

        protected IRuntimegroupLogic RuntimegroupLogic { get; private set; }

        protected TipProvider TipProvider { get; private set; }

        /// <summary>
        /// Looked up again on every access; the "as" cast gives null when the service is missing or
        /// of another type, and this value goes to each GetBlockNumbersFinder call.
        /// </summary>
        protected IBlockService BlockService => GetShortcutService(typeof(IBlockService)) as IBlockService;

        /// <summary>
        /// Takes the CPU, services and logic from the <see cref="RuntimegroupViewPayload"/> and
        /// builds the view on them.
        /// </summary>
        protected override void OnSetPayload(object payload)
        {
            // A payload of another type throws InvalidCastException here; a null payload becomes
            // null and fails on the next line.
            var rtgPayload = (RuntimegroupViewPayload)payload;
            FCpu = rtgPayload.FCpu;
            ControllerTarget = ((IFObject)FCpu).ExtractEncapsulatedCoreObject();
            GenericBrowser = rtgPayload.GenericBrowser;
            SettingsService = rtgPayload.SettingsService;
            FailsafeObjectFactory = rtgPayload.FailsafeObjectFactory;
            RuntimegroupLogic = rtgPayload.RuntimegroupLogic;
            // Per-CPU values that supply the runtime group name length limit and the time factor
            // used at the end of the class.
            m_RtgValues = new Siemens.Welrator.Safety.Core.RuntimegroupValues(FCpu);
            // Created for the concrete derived type (GetType), not for this base class.
            TipProvider = new TipProvider(GetType());

            // Order matters: tool tips need the controls, the lists filled in InitializeGuiViews
            // depend on the type chosen in InitializeBlViews, and handlers are wired only
            // afterwards so setting first values triggers no validation before
            // StartFirtsValidationViews runs it once.
            InitializeComponentViews();
            InitializeToolTipViews();
            InitializeBlViews();
            InitCallerName();
            InitializeGuiViews();
            InitializeEventingViews();
            m_Initialized = true;
            StartFirtsValidationViews();
        }

        /// <summary>The settings are written when the view closes.</summary>
        protected override void OnClose()
        {
            if (m_Initialized && SettingsService != null)
            {
                // The stored type is overwritten only when the setting already exists; otherwise
                // the chosen type is not persisted here.
                if (SettingsService.SettingExists(Constant.Settings.RuntimegroupView.MainSafety.Type))
                    SettingsService.SetValue<string>(Constant.Settings.RuntimegroupView.MainSafety.Type, BlockTypeMainSafety.ToString());
                // Hook for the derived views' own settings, run under the same guard.
                SaveUserSettingsViews();
            }
            base.OnClose();
        }

        #endregion

        #region Values

        /// <summary>The caller name as the view proposes or the user has chosen it.</summary>
        protected string NewCallerName { get; set; }

        protected int NumberInterrupt
        {
            // Value is cast to int; the range 0 to 65535 set in NewNumberNumeric fits int.
            get { return (int)m_CallerNumberNumeric.Value; }
            set { RtgViewController.SetIntToNumeric(m_CallerNumberNumeric, value); }
        }

        protected int NumberMainSafety
        {
            get { return (int)m_MsNumberNumeric.Value; }
            set { RtgViewController.SetIntToNumeric(m_MsNumberNumeric, value); }
        }

        private int NumberIdb
        {
            get { return (int)m_IdbNumberNumeric.Value; }
            set { RtgViewController.SetIntToNumeric(m_IdbNumberNumeric, value); }
        }

        /// <summary>
        /// Maps the type combo's selected index to FC or FB through RtgViewController.
        /// </summary>
        protected BlockClass BlockTypeMainSafety => RtgViewController.GetMainSafetyBlockType(m_MsTypeControl.SelectedIndex);

        /// <summary>
        /// A null Text stays null through ?.Trim(), which the name validation treats as empty.
        /// </summary>
        private string RuntimegroupName => m_RtgNameTextBox.Text?.Trim();

        /// <summary>
        /// Reads whichever name combo is visible; both hold the same items.
        /// </summary>
        private string NameMainSafety => RtgViewController.GetTextFromCombobox(m_MsNameCombo_Edit.Visible ? m_MsNameCombo_Edit : m_MsNameCombo_NotEdit)?.Trim();

        /// <summary>
        /// Non-null when the visible combo holds one of the existing blocks listed by
        /// FillMainSafetyName; this decides throughout whether numbers are proposed and checked or
        /// taken from the block.
        /// </summary>
        private IBlock IBlockMainSafety => RtgViewController.GetBlockFromCombobox(m_MsNameCombo_Edit.Visible ? m_MsNameCombo_Edit : m_MsNameCombo_NotEdit);

        private string NameIdb => RtgViewController.GetTextFromCombobox(m_IdbNameCombo)?.Trim();

        /// <summary>An instance DB is only needed for a main safety FB.</summary>
        private bool HasIdb => BlockTypeMainSafety == BlockClass.FB;

        /// <summary>
        /// FC picks the user function ranges, any other type (FB) the user function block ranges.
        /// </summary>
        protected IEnumerable<BlockRange> MainSafetyNumberRanges =>
            BlockTypeMainSafety == BlockClass.FC ? FCpu.FProgramSettings.BlockRanges.UserFunctions : FCpu.FProgramSettings.BlockRanges.UserFunctionBlocks;

        /// <summary>True when the CPU has no runtime group yet.</summary>
        protected bool IsForFirstRtg => !RuntimegroupLogic.GetRuntimegroups(ControllerTarget).Any();

        /// <summary>True when the first runtime group of the CPU still has its caller.</summary>
        protected bool IsCallerForFirtsRtgValid
        {
            get
            {
                // Only the first runtime group counts; with none the property is false.
                var first = RuntimegroupLogic.GetRuntimegroups(ControllerTarget).FirstOrDefault();
                // The caller counts as present when the group has at least one cyclic interrupt.
                return first != null && RuntimegroupLogic.GetCyclicInterrupt(first).Count > 0;
            }
        }

        #endregion

        #region Hooks of the derived views

        /// <summary>
        /// The caller name as the derived view holds it; it may be null and is trimmed wherever it
        /// is compared or passed to the command.
        /// </summary>
        protected abstract string NameInterrupt { get; }

        protected abstract BlockClass BlockTypeInterrupt { get; }

        /// <summary>
        /// Ranges a new caller's number must lie in (ValidateCallerNumber).
        /// </summary>
        protected abstract IEnumerable<BlockRange> CallerNumberRanges { get; }

        /// <summary>True when the chosen caller is a block that already exists.</summary>
        protected virtual bool ExistsSelectedCaller => false;

        /// <summary>
        /// Resource id, looked up against the derived type, whose text becomes the description's
        /// help link.
        /// </summary>
        protected abstract string GetHelpLinkIdTextResourceId { get; }

        /// <summary>
        /// Proposes the caller number when automatic mode is chosen for a new caller.
        /// </summary>
        protected abstract int CalculateFreeCallerNumber();

        /// <summary>
        /// Proposes the main safety number at start, on a type change and in automatic mode for a
        /// new block.
        /// </summary>
        protected abstract int CalculateFreeMainSafetyNumber();

        /// <summary>
        /// Called once from OnSetPayload, after the stored type is set and before the lists and
        /// numbers are filled.
        /// </summary>
        protected abstract void InitCallerName();

        /// <summary>
        /// Rechecked whenever the main safety name changes, as the two names must differ.
        /// </summary>
        protected abstract bool ValidateCallerName(bool instantRollout);

        /// <summary>
        /// Receives every selection change of the caller type combo.
        /// </summary>
        protected abstract void CallerTypeSelectedIndexChanged();

        /// <summary>Marks the caller control for an error the base found (by id).</summary>
        protected virtual void IndicateErrorSpecifical(string id, bool instantRollout)
        {
        }

        /// <summary>Checks the caller number against the main safety number; the base has no collision.</summary>
        protected virtual bool ValidateCallerNumberLocalCollision(bool instantRollout)
        {
            // Overriding views compare the numbers and return false to stop ValidateCallerNumber
            // before it clears the number's mark.
            return true;
        }

        /// <summary>
        /// Called from OnClose only after full initialization and when a settings service exists.
        /// </summary>
        protected virtual void SaveUserSettingsViews()
        {
        }

        /// <summary>Creates and lays out the common controls.</summary>
        protected virtual void InitializeComponentViews()
        {
            // Layout of the view, and below of each group, is suspended while the controls are
            // created and added.
            SuspendLayout();

            m_RtgNameLabel = new Label { Location = new Point(12, 15), Size = new Size(150, 18), Name = "m_RtgNameLabel", TabStop = false, MultiLanguageText = new MultiLanguageString("RuntimegroupName", typeof(RuntimegroupBaseView)) };
            m_RtgNameTextBox = new TextBox { Location = new Point(170, 15), Size = new Size(300, 18), Name = "m_RtgNameTextBox", AccessibleName = "m_Acc_RtgNameTextBox", DisplayContextMenu = true, TabIndex = 0 };

            // caller group: the derived views add the name control and the subtype fields
            m_CallerGroup = new GroupBox { Location = new Point(12, 169), Name = "m_CallerGroup" };
            m_CallerGroup.SuspendLayout();
            m_CallerGc = new GraphicsContainer { Location = new Point(13, 19), Size = new Size(16, 16), Name = "m_CallerGc" };
            // No resource id, so this label starts without text.
            m_CallerTypeLabel = NewRowLabel("m_CallerTypeLabel", 67);
            // Carries an empty ImageList for item images.
            m_CallerTypeCombo = new ComboBox { Location = new Point(106, 67), Size = new Size(192, 18), Name = "m_CallerTypeCombo", DropDownStyle = ComboBoxStyle.DropDownList, ImageList = new ImageList() };
            m_CallerNumberNumeric = NewNumberNumeric("m_CallerNumberNumeric", 91);
            m_CallerManualRadioButton = new RadioButton { Location = new Point(106, 115), Size = new Size(192, 18), Name = "m_CallerManualRadioButton", MultiLanguageText = new MultiLanguageString("Manual", typeof(RuntimegroupBaseView)) };
            // Automatic is preselected for both numbers, so both number fields start disabled.
            m_CallerAutomaticRadioButton = new RadioButton { Location = new Point(106, 139), Size = new Size(192, 18), Name = "m_CallerAutomaticRadioButton", Checked = true, MultiLanguageText = new MultiLanguageString("Automatic", typeof(RuntimegroupBaseView)) };
            m_CallerGroup.Controls.Add(m_CallerGc);
            m_CallerGroup.Controls.Add(m_CallerTypeLabel);
            m_CallerGroup.Controls.Add(m_CallerTypeCombo);
            m_CallerGroup.Controls.Add(NewRowLabel("m_CallerNumberLabel", 91, "Number"));
            m_CallerGroup.Controls.Add(m_CallerNumberNumeric);
            m_CallerGroup.Controls.Add(m_CallerManualRadioButton);
            m_CallerGroup.Controls.Add(m_CallerAutomaticRadioButton);

            // main safety group
            m_MsGroup = new GroupBox { Location = new Point(330, 169), Size = new Size(312, CallerGroupSize), Name = "m_MsGroup", MultiLanguageText = new MultiLanguageString("MainSafetyBlock", typeof(RuntimegroupBaseView)) };
            m_MsGroup.SuspendLayout();
            // Same location and Name as the list-only combo below; its MaxLength of 256 exceeds
            // the 125 characters the name validation accepts, so longer names can be typed and are
            // then flagged.
            m_MsNameCombo_Edit = new ComboBox { Location = new Point(106, 43), Size = new Size(192, 18), Name = "m_MsNameCombo", AccessibleName = "m_Acc_MsNameCombo", MaxLength = 256, DropDownStyle = ComboBoxStyle.DropDown, DisplayContextMenu = true };
            m_MsNameCombo_NotEdit = new ComboBox { Location = new Point(106, 43), Size = new Size(192, 18), Name = "m_MsNameCombo", AccessibleName = "m_Acc_MsNameCombo", DropDownStyle = ComboBoxStyle.DropDownList, DisplayContextMenu = true, Visible = false };
            m_MsTypeControl = new ComboBox { Location = new Point(106, 67), Size = new Size(192, 18), Name = "m_MsTypeControl", DropDownStyle = ComboBoxStyle.DropDownList };
            // index 0 is FC, index 1 FB (RtgViewController.GetMainSafetyBlockType)
            m_MsTypeControl.Items.Add(new ComboBoxItem<BlockClass>(BlockClass.FC, new MultiLanguageString("FC", typeof(RuntimegroupBaseView))));
            m_MsTypeControl.Items.Add(new ComboBoxItem<BlockClass>(BlockClass.FB, new MultiLanguageString("FB", typeof(RuntimegroupBaseView))));
            m_MsNumberNumeric = NewNumberNumeric("m_MsNumberNumeric", 91);
            m_MainSafetyManualRadioButton = new RadioButton { Location = new Point(106, 115), Size = new Size(192, 18), Name = "m_MainSafetyManualRadioButton", MultiLanguageText = new MultiLanguageString("Manual", typeof(RuntimegroupBaseView)) };
            m_MainSafetyAutomaticRadioButton = new RadioButton { Location = new Point(106, 139), Size = new Size(192, 18), Name = "m_MainSafetyAutomaticRadioButton", Checked = true, MultiLanguageText = new MultiLanguageString("Automatic", typeof(RuntimegroupBaseView)) };
            m_MsGroup.Controls.Add(NewRowLabel("m_MsNameLabel", 43, "Name"));
            m_MsGroup.Controls.Add(m_MsNameCombo_Edit);
            m_MsGroup.Controls.Add(m_MsNameCombo_NotEdit);
            m_MsGroup.Controls.Add(NewRowLabel("m_MsTypeLabel", 67, "Type"));
            m_MsGroup.Controls.Add(m_MsTypeControl);
            m_MsGroup.Controls.Add(NewRowLabel("m_MsNumberLabel", 91, "Number"));
            m_MsGroup.Controls.Add(m_MsNumberNumeric);
            m_MsGroup.Controls.Add(m_MainSafetyManualRadioButton);
            m_MsGroup.Controls.Add(m_MainSafetyAutomaticRadioButton);

            // instance DB of the main safety FB
            m_IdbGroup = new GroupBox { Location = new Point(330, 415), Size = new Size(312, 80), Name = "m_IdbGroup", MultiLanguageText = new MultiLanguageString("InstanceDataBlock", typeof(RuntimegroupBaseView)) };
            m_IdbGroup.SuspendLayout();
            m_IdbNameCombo = new ComboBox { Location = new Point(106, 19), Size = new Size(192, 18), Name = "m_IdbNameCombo", MaxLength = 256, DropDownStyle = ComboBoxStyle.DropDown, DisplayContextMenu = true, TabIndex = 14 };
            m_IdbNumberNumeric = NewNumberNumeric("m_IdbNumberNumeric", 43);
            m_IdbNumberNumeric.TabIndex = 15;
            m_IdbGroup.Controls.Add(NewRowLabel("m_IdbNameLabel", 19, "Name"));
            m_IdbGroup.Controls.Add(m_IdbNameCombo);
            m_IdbGroup.Controls.Add(NewRowLabel("m_IdbNumberLabel", 43, "Number"));
            m_IdbGroup.Controls.Add(m_IdbNumberNumeric);

            m_DescriptionHeaderLabel = new Label { Location = new Point(12, 415), Size = new Size(312, 18), Name = "m_DescriptionHeaderLabel", TabStop = false, MultiLanguageText = new MultiLanguageString("Description", typeof(RuntimegroupBaseView)) };
            m_DescriptionLabel = new MultiLineLinkLabel { Location = new Point(12, 435), Size = new Size(312, 120), Name = "m_DescriptionLabel", TabStop = false };
            // No location is set for this label here.
            m_LabelIdbDescription = new Label { Size = new Size(312, 40), Name = "m_LabelIdbDescription", TabStop = false, MultiLanguageText = new MultiLanguageString("IdbDescription", typeof(RuntimegroupBaseView)) };

            // The top-level controls are added after each group is filled.
            Controls.Add(m_RtgNameLabel);
            Controls.Add(m_RtgNameTextBox);
            Controls.Add(m_CallerGroup);
            Controls.Add(m_MsGroup);
            Controls.Add(m_IdbGroup);
            Controls.Add(m_DescriptionHeaderLabel);
            Controls.Add(m_DescriptionLabel);
            Controls.Add(m_LabelIdbDescription);
        }

        private static Label NewRowLabel(string name, int y, string resourceId = null)
        {
            // Labels span x 13 to 100 and are right aligned, so their text ends just left of the
            // controls at x 106.
            var label = new Label { Location = new Point(13, y), Size = new Size(87, 18), Name = name, TabStop = false, TextAlign = ContentAlignment.MiddleRight };
            // Without a resource id the label keeps no text, as for the caller type label.
            if (resourceId != null)
                label.MultiLanguageText = new MultiLanguageString(resourceId, typeof(RuntimegroupBaseView));
            return label;
        }

        private static NumericUpDown NewNumberNumeric(string name, int y)
        {
            // Minimum and Maximum bound each number to 0..65535, and MaxLength 5 matches the
            // digits of 65535.
            return new NumericUpDown { Location = new Point(106, y), Size = new Size(192, 18), Name = name, MaxLength = 5, Minimum = 0, Maximum = 65535, DisplayContextMenu = true };
        }

        /// <summary>Registers the tool tips of the common controls.</summary>
        protected virtual void InitializeToolTipViews()
        {
            TipProvider.Register(m_RtgNameTextBox, "DefineRuntimegroupName");
            TipProvider.Register(m_CallerNumberNumeric, "DefineCallerNumber");
            // Both name combos get the same tip, as only one is visible at a time.
            TipProvider.Register(m_MsNameCombo_Edit, "DefineMainSafetyName");
            TipProvider.Register(m_MsNameCombo_NotEdit, "DefineMainSafetyName");
            TipProvider.Register(m_MsTypeControl, "DefineMainSafetyBlockType");
            TipProvider.Register(m_MsNumberNumeric, "DefineMainSafetyNumber");
            TipProvider.Register(m_IdbNameCombo, "DefineIdbName");
            TipProvider.Register(m_IdbNumberNumeric, "DefineIdbNumber");
        }

        /// <summary>Reads the stored main safety type; without the setting FB stays.</summary>
        protected virtual void InitializeBlViews()
        {
            // FB is the fallback both without the setting and when the stored text does not parse.
            var msType = BlockClass.FB;
            if (SettingsService.SettingExists(Constant.Settings.RuntimegroupView.MainSafety.Type))
                msType = RtgViewController.BlockTypeParse(SettingsService.GetValue<string>(Constant.Settings.RuntimegroupView.MainSafety.Type), BlockClass.FB);
            // Set before the handlers are wired, so OnMainSafetyTypeChanged does not fire for the
            // stored value.
            m_MsTypeControl.SelectedIndex = RtgViewController.GetMainSafetyItemIndex(msType);
        }

        /// <summary>Fills the common controls with their first values.</summary>
        protected virtual void InitializeGuiViews()
        {
            // ValidateRuntimegroupName checks the same limit on the trimmed text.
            m_RtgNameTextBox.MaxLength = m_RtgValues.RtgNameMaximumLength;
            m_DescriptionLabel.SetHelpLinkId(new MultiLanguageString(GetHelpLinkIdTextResourceId, GetType()).ToString());
            // With the preset Automatic buttons both number fields start disabled.
            SetNumbersEnabledState();
            // Must come before the number proposal and FillIdbName, which read the chosen block
            // and type.
            FillMainSafetyName();
            NumberMainSafety = CalculateFreeMainSafetyNumber();
            FillIdbName();
        }

        protected virtual void InitializeEventingViews()
        {
            // Only the Manual buttons are hooked; switching to Automatic unchecks Manual, which
            // raises the same event.
            m_RtgNameTextBox.TextChanged += OnRtgNameTextChanged;
            m_CallerTypeCombo.SelectedIndexChanged += OnCallerTypeSelectedIndexChanged;
            m_CallerNumberNumeric.ValueChanged += OnCallerNumberChanged;
            m_CallerManualRadioButton.CheckedChanged += OnNumberModeChanged;
            m_MsNameCombo_Edit.TextChanged += OnMainSafetyNameChanged;
            // The editable combo reports typing through TextChanged, the list-only one a pick
            // through SelectedIndexChanged; both lead to OnMainSafetyNameChanged.
            m_MsNameCombo_NotEdit.SelectedIndexChanged += OnMainSafetyNameChanged;
            m_MsTypeControl.SelectedIndexChanged += OnMainSafetyTypeChanged;
            m_MsNumberNumeric.ValueChanged += OnMainSafetyNumberChanged;
            m_MainSafetyManualRadioButton.CheckedChanged += OnNumberModeChanged;
            m_IdbNameCombo.TextChanged += OnIdbChanged;
            m_IdbNumberNumeric.ValueChanged += OnIdbChanged;
        }

        /// <summary>The first check of the common fields when the view opens (no rollout).</summary>
        protected virtual void StartFirtsValidationViews()
        {
            // False gives only soft marks without rollouts on a fresh dialog; the caller name is
            // not checked here.
            ValidateRuntimegroupName(false);
            ValidateCallerNumber(false);
            ValidateMainSafetyName(false);
            ValidateMainSafetyNumber(false);
            ValidateMainSafetyIdbName(false);
            ValidateIdbNumber(false);
        }

        protected override void Dispose(bool disposing)
        {
            // TipProvider is nulled so a second Dispose call skips it.
            if (disposing && TipProvider != null)
            {
                TipProvider.Dispose();
                TipProvider = null;
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Lists

        /// <summary>Lists the F-blocks of the main safety type; an existing block is taken as is.</summary>
        private void FillMainSafetyName()
        {
            // Both combos are cleared and refilled with the same items, so either shows the same
            // choices.
            m_MsNameCombo_Edit.Items.Clear();
            m_MsNameCombo_NotEdit.Items.Clear();
            // Existing F-blocks of the current type; a null result leaves both lists empty.
            var blocks = RuntimegroupLogic.FindFailsafeBlocksByType(ControllerTarget, BlockTypeMainSafety, null);
            if (blocks == null)
                return;
            foreach (var block in blocks)
            {
                // Each item carries the block and shows its extended name from GenericBrowser.
                var item = new ComboBoxItem<IBlock>(block.Value, RtgViewController.BlockToExtendedName(GenericBrowser, block.Value));
                m_MsNameCombo_Edit.Items.Add(item);
                m_MsNameCombo_NotEdit.Items.Add(item);
            }
        }

        /// <summary>Lists the instance DBs valid for the chosen main safety FB.</summary>
        private void FillIdbName()
        {
            m_IdbNameCombo.Items.Clear();
            // The group is disabled for an FC, which needs no instance DB.
            m_IdbGroup.Enabled = HasIdb;
            var msBlock = IBlockMainSafety;
            if (!HasIdb || msBlock == null)
            {
                // For an FC or a new FB the list stays empty and a free DB number is proposed,
                // searched from the lower bound of the first user data block range.
                NumberIdb = RuntimegroupLogic.GetNextFreeBlockNumber(ControllerTarget, BlockClass.DB, FCpu.FProgramSettings.BlockRanges.UserDataBlocks.First().LowerBound);
                return;
            }
            // For an existing FB only the instance DBs valid for it are listed, and the first is
            // selected.
            var blocks = RuntimegroupLogic.FindValidIDBBlocks(ControllerTarget, msBlock, null);
            // A null result leaves the list empty and keeps the previous number.
            if (blocks == null)
                return;
            foreach (var block in blocks)
                m_IdbNameCombo.Items.Add(new ComboBoxItem<IBlock>(block.Value, RtgViewController.BlockToExtendedName(GenericBrowser, block.Value)));
            if (m_IdbNameCombo.Items.Count > 0)
                m_IdbNameCombo.SelectedIndex = 0;
        }

        private void SetNumbersEnabledState()
        {
            m_CallerNumberNumeric.Enabled = m_CallerManualRadioButton.Checked;
            // An existing main safety block keeps its own number, so its field stays disabled even
            // in manual mode.
            m_MsNumberNumeric.Enabled = m_MainSafetyManualRadioButton.Checked && IBlockMainSafety == null;
        }

        #endregion

        #region Events

        private void OnRtgNameTextChanged(object sender, EventArgs e) => ValidateRuntimegroupName(false);

        private void OnCallerTypeSelectedIndexChanged(object sender, EventArgs e) => CallerTypeSelectedIndexChanged();

        private void OnCallerNumberChanged(object sender, EventArgs e)
        {
            // Both numbers are rechecked, as a derived collision check compares caller and main
            // safety number.
            ValidateCallerNumber(false);
            ValidateMainSafetyNumber(false);
        }

        private void OnNumberModeChanged(object sender, EventArgs e)
        {
            SetNumbersEnabledState();
            // An existing caller or main safety block keeps its number; only new ones get a free
            // number proposed when Automatic is checked.
            if (m_CallerAutomaticRadioButton.Checked && !ExistsSelectedCaller)
                NumberInterrupt = CalculateFreeCallerNumber();
            if (m_MainSafetyAutomaticRadioButton.Checked && IBlockMainSafety == null)
                NumberMainSafety = CalculateFreeMainSafetyNumber();
        }

        private void OnMainSafetyNameChanged(object sender, EventArgs e)
        {
            var msBlock = IBlockMainSafety;
            // Picking an existing block shows its number in the field.
            if (msBlock != null)
                NumberMainSafety = RuntimegroupLogic.GetBlockNumber(msBlock);
            SetNumbersEnabledState();
            // The instance DB list depends on the chosen block, so it is refilled.
            FillIdbName();
            // The caller name is rechecked, as it must differ from the main safety name.
            ValidateCallerName(false);
            ValidateMainSafetyName(false);
            ValidateMainSafetyNumber(false);
        }

        private void OnMainSafetyTypeChanged(object sender, EventArgs e)
        {
            // A type change replaces the listed blocks, proposes a free number in the new type's
            // ranges and enables or disables the instance DB group through FillIdbName.
            FillMainSafetyName();
            NumberMainSafety = CalculateFreeMainSafetyNumber();
            FillIdbName();
            ValidateMainSafetyName(false);
            ValidateMainSafetyNumber(false);
            // The caller number comes last, so a derived collision check sees the new main safety
            // number.
            ValidateCallerNumber(false);
        }

        private void OnMainSafetyNumberChanged(object sender, EventArgs e)
        {
            ValidateMainSafetyNumber(false);
            ValidateCallerNumber(false);
        }

        private void OnIdbChanged(object sender, EventArgs e)
        {
            ValidateMainSafetyIdbName(false);
            ValidateIdbNumber(false);
        }

        #endregion

        #region Validation

        /// <summary>
        /// Rollout texts come from the TipProvider of the concrete view.
        /// </summary>
        protected RolloutInfo CreateRolloutInfo(string resourceId) => TipProvider.CreateRolloutInfo(resourceId);

        /// <summary>
        /// Marks a control as erroneous: with <paramref name="instantRollout"/> the rollout shows at
        /// once, else only the control is coloured.
        /// </summary>
        protected void IndicateError(Control control, RolloutInfo rolloutInfo, bool instantRollout)
        {
            // The change handlers and the first validation pass false and get only the soft
            // colour.
            if (instantRollout)
                TipProvider.ShowHardErrorIndication(control, rolloutInfo);
            else
                TipProvider.ShowSoftErrorIndication(control);
        }

        protected void IndicateError(Control control, MultiLanguageString message, bool instantRollout)
        {
            // A ready message, such as the one from ContainsInvalidChars, is wrapped as a
            // hard-error rollout.
            IndicateError(control, new RolloutInfo(message, Siemens.Automation.Basics.DataBinding.ErrorState.Hard), instantRollout);
        }

        protected bool ValidateRuntimegroupName(bool instantRollout)
        {
            // Checks run in order and the first failure wins: empty, longer than the CPU limit,
            // not unique on the controller; e.g. "  Rtg1  " is checked as "Rtg1".
            var name = RuntimegroupName;
            if (string.IsNullOrEmpty(name))
            {
                IndicateError(m_RtgNameTextBox, CreateRolloutInfo("RtgNameMustNotBeEmpty"), instantRollout);
                return false;
            }
            if (name.Length > m_RtgValues.RtgNameMaximumLength)
            {
                IndicateError(m_RtgNameTextBox, new MultiLanguageString("RtgNameMustNotContainMoreThanXChars", typeof(RuntimegroupBaseView), m_RtgValues.RtgNameMaximumLength), instantRollout);
                return false;
            }
            if (!RuntimegroupLogic.IsUniqueRuntimegroupName(ControllerTarget, name))
            {
                IndicateError(m_RtgNameTextBox, CreateRolloutInfo("RtgNameMustBeUnique"), instantRollout);
                return false;
            }
            // Only a name passing every check clears both the hard and the soft mark.
            TipProvider.HideHardAndSoftErrorIndication(m_RtgNameTextBox);
            return true;
        }

        /// <summary>An existing caller keeps its number; a new one must be free and in range.</summary>
        protected bool ValidateCallerNumber(bool instantRollout)
        {
            // A new caller's number must pass SafetyCheck against the derived view's caller
            // ranges; an existing caller skips this.
            if (!ExistsSelectedCaller &&
                !FCpu.FailsafeProgram.GetBlockNumbersFinder(BlockService).SafetyCheck(NumberInterrupt, CallerNumberRanges))
            {
                IndicateError(m_CallerNumberNumeric, CreateRolloutInfo("MsgBlockNumberIsUsedByAnotherBlock"), instantRollout);
                return false;
            }
            // The derived check marks its own error and stops here without clearing the number's
            // mark.
            if (!ValidateCallerNumberLocalCollision(instantRollout))
                return false;
            TipProvider.HideHardAndSoftErrorIndication(m_CallerNumberNumeric);
            return true;
        }

        protected bool ValidateMainSafetyName(bool instantRollout)
        {
            // Errors go to whichever name combo is visible.
            var control = m_MsNameCombo_Edit.Visible ? m_MsNameCombo_Edit : m_MsNameCombo_NotEdit;
            var name = NameMainSafety;
            if (string.IsNullOrEmpty(name))
            {
                IndicateError(control, CreateRolloutInfo("MainSafetyNameIsEmpty"), instantRollout);
                return false;
            }
            // A double quote is rejected before the length check, so a 130-character name with a
            // quote reports the quote.
            if (name.Contains("\""))
            {
                IndicateError(control, CreateRolloutInfo("MainSafetyNameContainsForbiddenSigns"), instantRollout);
                return false;
            }
            // 125 is stricter than the editable combo's MaxLength of 256.
            if (name.Length > 125)
            {
                IndicateError(control, CreateRolloutInfo("MainSafetyNameIsTooLong"), instantRollout);
                return false;
            }
            MultiLanguageString message;
            if (Siemens.Automation.Basics.DataBinding.Utilities.ContainsInvalidChars(name, out message))
            {
                IndicateError(control, message, instantRollout);
                return false;
            }
            // a new main safety block needs a name no block has
            if (IBlockMainSafety == null &&
                !RuntimegroupLogic.BlocksFinder.IsBlockNameUnique(FCpu, name, default(BlockClass), TRefBehaviour.IgnoreDatabaseAssignments))
            {
                IndicateError(control, CreateRolloutInfo("MainSafetyNameMustBeUnique"), instantRollout);
                return false;
            }
            // Compared with the trimmed caller name; a null caller name never matches the
            // non-empty name.
            if (name == NameInterrupt?.Trim())
            {
                IndicateError(control, CreateRolloutInfo("MainSafetyNameMustDifferFromCallerName"), instantRollout);
                // Lets the derived view mark its caller name control as well.
                IndicateErrorSpecifical("MainsafetyNameEqualCallerName", instantRollout);
                return false;
            }
            TipProvider.HideHardAndSoftErrorIndication(control);
            return true;
        }

        protected bool ValidateMainSafetyNumber(bool instantRollout)
        {
            // Only a new main safety block needs a free number in the FC or FB ranges; an existing
            // one is accepted as is.
            if (IBlockMainSafety == null &&
                !FCpu.FailsafeProgram.GetBlockNumbersFinder(BlockService).SafetyCheck(NumberMainSafety, MainSafetyNumberRanges))
            {
                IndicateError(m_MsNumberNumeric, CreateRolloutInfo("MsgBlockNumberIsUsedByAnotherBlock"), instantRollout);
                return false;
            }
            TipProvider.HideHardAndSoftErrorIndication(m_MsNumberNumeric);
            return true;
        }

        /// <summary>Only a main safety FB has an instance DB to check.</summary>
        protected bool ValidateMainSafetyIdbName(bool instantRollout)
        {
            // Checked only for an FB whose typed name matches no listed instance DB; an FC or a
            // listed DB passes and clears the mark.
            if (HasIdb && RtgViewController.GetBlockFromCombobox(m_IdbNameCombo) == null)
            {
                var name = NameIdb;
                if (string.IsNullOrEmpty(name))
                {
                    IndicateError(m_IdbNameCombo, CreateRolloutInfo("IdbNameIsEmpty"), instantRollout);
                    return false;
                }
                // A new instance DB name must be unique among blocks and differ from the main
                // safety and caller names, all compared trimmed.
                if (!RuntimegroupLogic.BlocksFinder.IsBlockNameUnique(FCpu, name, default(BlockClass), TRefBehaviour.IgnoreDatabaseAssignments) ||
                    name == NameMainSafety || name == NameInterrupt?.Trim())
                {
                    IndicateError(m_IdbNameCombo, CreateRolloutInfo("IdbNameMustBeUnique"), instantRollout);
                    return false;
                }
            }
            TipProvider.HideHardAndSoftErrorIndication(m_IdbNameCombo);
            return true;
        }

        protected bool ValidateIdbNumber(bool instantRollout)
        {
            // Same condition as the name check: a new instance DB's number must pass SafetyCheck
            // in the user data block ranges.
            if (HasIdb && RtgViewController.GetBlockFromCombobox(m_IdbNameCombo) == null &&
                !FCpu.FailsafeProgram.GetBlockNumbersFinder(BlockService).SafetyCheck(NumberIdb, FCpu.FProgramSettings.BlockRanges.UserDataBlocks))
            {
                IndicateError(m_IdbNumberNumeric, CreateRolloutInfo("MsgBlockNumberIsUsedByAnotherBlock"), instantRollout);
                return false;
            }
            TipProvider.HideHardAndSoftErrorIndication(m_IdbNumberNumeric);
            return true;
        }

        #endregion

        #region Command

        /// <summary>
        /// The arguments of S7FP.CreateRuntimegroup that the runtime group managers read for the
        /// name, the caller and the main safety block with its instance DB.
        /// </summary>
        protected NameObjectCollection NewRtgCommandArguments()
        {
            // Every key is added each time; IBlockMainSafety and IBlockIDB are null for blocks
            // still to be created, while the name and number entries are filled either way, and
            // nothing is validated here.
            var args = new NameObjectCollection();
            args.Add("ControllerTarget", ControllerTarget);
            args.Add("RuntimegroupName", RuntimegroupName);
            args.Add("NameInterrupt", NameInterrupt?.Trim());
            args.Add("NumberInterrupt", NumberInterrupt);
            args.Add("IBlockMainSafety", IBlockMainSafety);
            args.Add("BlockTypeMainSafety", BlockTypeMainSafety);
            args.Add("NameMainSafety", NameMainSafety);
            args.Add("NumberMainSafety", NumberMainSafety);
            // For an FC the instance DB entries are still added, from the disabled group.
            args.Add("IBlockIDB", RtgViewController.GetBlockFromCombobox(m_IdbNameCombo));
            args.Add("NameIDB", NameIdb);
            args.Add("NumberIDB", NumberIdb);
            return args;
        }

        #endregion

        #region Time units

        /// <summary>The time fields show the CPU's time unit; the command takes microseconds.</summary>
        protected int ConvertToMicrosecond(int value) => value * m_RtgValues.TimeFactor;

        /// <summary>
        /// Inverse of ConvertToMicrosecond by integer division, so remainders drop: with a factor
        /// of 1000, 1500 becomes 1 and 5 becomes 0.
        /// </summary>
        protected int ConvertToMillisecond(int value) => value / m_RtgValues.TimeFactor;

        #endregion
    }
}
