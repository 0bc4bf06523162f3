/*
 * Provides the panel of a call-block dialog where the user names a single instance data block,
 * optionally with a namespace, and picks automatic or manual DB numbering. The constructor works
 * out whether the caller sits in a non-default unit and whether a namespace row is shown before
 * the controls are built, because the layout code reads both. Edits to the name or namespace run
 * through CheckInstanceName and ValidateNamespace, which record errors in the shared
 * control-to-message map that HasError reads and switch the number controls between new and
 * existing instance. The arrow buttons and automatic mode ask the block service for free DB
 * numbers, wrapping within MinBlockNumber and MaxBlockNumber, and an optional extension session is
 * told of every name and namespace change.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Dpi;
using Siemens.Automation.UI.Theming;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using SplSwUnitCodeElement = Siemens.Welrator.Lang.ProgUnit.DOLInternal.ISplSwUnitCodeElement;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.CallHandling
{
    internal class SingleInstanceOptions : InstanceOptionsControl
    {
        #region Members

        private readonly bool m_ReadonlyMode;
        private readonly ICallHandlingExtensionSession m_ExtensionSession;
        private readonly NumberValidator m_NumberValidation;
        /// <summary>
        /// True only when the caller's unit exists and is not the default unit; it also forces the
        /// number controls off in EnableNumberAttributes.
        /// </summary>
        private readonly bool m_IsCallerInUnit;
        /// <summary>
        /// Read inside InitializeComponent to decide whether the namespace label and text box are
        /// created, so it must be set before that call.
        /// </summary>
        private readonly bool m_ShowNamespace;
        private readonly SingleInstanceCollector m_SingleInstanceCollector;
        private readonly SingleInstanceCheck m_SingleInstanceCheck;
        /// <summary>
        /// One reusable combo box entry for a name/namespace pair typed by the user that matches no
        /// listed entry; it is updated in place rather than added again.
        /// </summary>
        private SelectableSingleInstance m_UserDefinedSelectableInstance;
        /// <summary>
        /// Defaults used until SetRangeForDBBlockNumber replaces them with the target's DB range; a
        /// range of 0 to 0 keeps them.
        /// </summary>
        private int m_MaxBlockNumber = 65535;
        private int m_MinBlockNumber = 1;

        #endregion Members
        //--------------------------------------------------------------------------

        #region constructor

        public SingleInstanceOptions(CallBlockDialog parentDialog,
                                    bool readonlymode,
                                    VELVOTROLibraryServiceInternal plcLibraryService,
                                    Siemens.Welrator.PlcLanguages.BlockLogic.IBlockService blockService,
                                    SingleInstanceCheck check,
                                    SingleInstanceCollector instanceCollector,
                                    ICallHandlingExtensionSession extensionSession)
            : base(parentDialog, plcLibraryService, blockService, check, instanceCollector)
        {
            // A missing unit makes the null-conditional yield null, and null == false is false, so
            // a caller without a unit counts as not in a unit. IsNamespaceAllowed reads this flag,
            // so it has to be assigned first.
            m_IsCallerInUnit = ContainingUnit?.IsDefaultUnit == false;
            m_ShowNamespace = IsNamespaceAllowed();
            m_SingleInstanceCollector = instanceCollector;
            m_ExtensionSession = extensionSession;

            // InitializeComponent reads m_ShowNamespace and m_ExtensionSession, through
            // AddExtension and ExtensionSessionExtendedHeight, so both are assigned above it. The
            // namespace controls stay null when no namespace is shown, which is why the later
            // steps check them for null.
            InitializeComponent();

            m_ReadonlyMode = readonlymode;
            m_SingleInstanceCheck = check;

            moreLinkLabel.LinkLabelData = "oh-hlp:ProgPLCBasics/16";
            TipInfoProvider.Register(moreLinkLabel);

            // Name edits are validated on Validating and on TextChanged, and a drop-down opening
            // syncs the selected item with the typed name and namespace.
            m_InstanceNameComboBox.Validating += instanceNameComboBox_Validating;
            m_InstanceNameComboBox.Enter += InstanceNameComboBox_Enter;
            m_InstanceNameComboBox.Leave += control_Leave;
            m_InstanceNameComboBox.TextChanged += instanceNameComboBox_TextChanged;
            m_InstanceNameComboBox.SelectedIndexChanged += instanceNameComboBox_SelectedIndexChanged;
            m_InstanceNameComboBox.DropDown += InstanceNameComboBoxOnDropDown;
            m_InstanceNameComboBox.MaxLength = 125;

            if (m_ShowNamespace)
            {
                // With a namespace row the combo box offers completion only from its drop-down
                // list.
                m_InstanceNameComboBox.AutoCompleteOnlyOnDropdown = true;
            }

            if (m_NamespaceTextBox != null)
            {
                m_NamespaceTextBox.MaxLength = 125;
                m_NamespaceTextBox.TextChanged += NamespaceTextBoxOnTextChanged;
                m_NamespaceTextBox.Enter += control_Enter;
                m_NamespaceTextBox.Leave += control_Leave;
            }

            // A zero step size leaves the arrow steps to the callbacks registered below, which
            // jump between free DB numbers instead of moving by a fixed amount.
            blockNumberNumericUpDown.Increment = 0;
            blockNumberNumericUpDown.TextChanged += control_TextChanged;
            blockNumberNumericUpDown.Enter += control_Enter;
            blockNumberNumericUpDown.Leave += control_Leave;
            blockNumberNumericUpDown.Validating += blockNumberNumericUpDown_Validating;
            blockNumberNumericUpDown.AddUpDownCallbacks(blockNumberNumericUpDown_Increment, blockNumberNumericUpDown_Decrement);

            // Automatic numbering is the start state, so the number field is read-only until the
            // user picks manual.
            automaticRadioButton.Checked = true;
            blockNumberNumericUpDown.Enabled = false;

            descriptionRichTextBox.BackColor = ThemeManager.Instance.GetTheme().Color.Dialog;

            // The first free DB number counting up from 1 is shown as the start value. The range
            // from the target is only loaded at the end of the constructor, so this lookup does
            // not use it.
            int blockNumber = GetNextFreeDBBlockNumber(1);
            blockNumberNumericUpDown.Value = blockNumber;

            TipInfoProvider.Register(CreateTipInfo("nameLabel.Text", "oh-hlp:CTPLC/2002061", nameLabel, m_InstanceNameComboBox));
            if (m_NamespaceLabel != null && m_NamespaceTextBox != null)
            {
                TipInfoProvider.Register(CreateTipInfo("namespaceLabel.Text", "oh-hlp:CTPLC/1812005012", m_NamespaceLabel, m_NamespaceTextBox));
            }

            TipInfoProvider.Register(CreateTipInfo("blockNumberLabel.Text", "oh-hlp:CTPLC/2002063", blockNumberLabel, blockNumberNumericUpDown));
            TipInfoProvider.Register(CreateTipInfo("manualRadioButton.Text", "oh-hlp:CTPLC/2002077", manualRadioButton));
            TipInfoProvider.Register(CreateTipInfo("automaticRadioButton.Text", "oh-hlp:CTPLC/2002078", automaticRadioButton));

            AddInstances();
            ActiveControl = m_InstanceNameComboBox;

            // Read-only mode disables every input; EnableNumberAttributes also honours this flag,
            // so later validation cannot turn the number controls back on.
            if (readonlymode)
            {
                m_InstanceNameComboBox.Enabled = false;
                if (m_NamespaceTextBox != null)
                {
                    m_NamespaceTextBox.Enabled = false;
                }
                automaticRadioButton.Enabled = false;
                manualRadioButton.Enabled = false;
                blockNumberNumericUpDown.Enabled = false;
            }

            // The validator is built from the base class's Caller, Callee and BlockService and is
            // what ValidateNumber asks to judge a block number.
            m_NumberValidation = new NumberValidator(Caller, Callee, BlockService);
            SetRangeForDBBlockNumber();
        }
        #endregion constructor
        //--------------------------------------------------------------------------
        #region methods

        private void InstanceNameComboBoxOnDropDown(object sender, EventArgs e)
        {
            // Selecting or adding the matching entry before the list opens keeps the list in line
            // with text typed by hand.
            SelectOrCreateMatchingComboBoxItem();
        }

        /// <summary>
        /// The steps run in order: clear the error colour, the tip and the stored message for the
        /// namespace box, notify the extension, check the namespace, check the name again, then
        /// sync the combo box. The name is checked again because CheckEntityName takes the
        /// namespace as input, so a name that was valid may become invalid.
        /// </summary>
        private void NamespaceTextBoxOnTextChanged(object sender, EventArgs e)
        {
            ((Control)sender).ForeColor = ThemeManager.Instance.GetTheme().Color.Font;
            HideRolloutTip();
            RemoveMessage((Control)sender);
            m_ExtensionSession?.HandleInstanceNamespaceChanged(Namespace);
            ValidateNamespace();
            ValidateInstanceName(m_InstanceNameComboBox);
            SelectOrCreateMatchingComboBoxItem();
        }

        /// <summary>
        /// Queried again on each read, not cached; it yields null when no unit service exists for
        /// the caller.
        /// </summary>
        private ISplSwUnit ContainingUnit
        {
            get
            {
                SplSwUnitCodeElement unitService = CoreExtensionFacade.Instance.GetUnitService<SplSwUnitCodeElement>(Caller);
                return unitService?.Unit;
            }
        }

        /// <summary>
        /// A namespace is offered only for callers in a non-default unit. If the callee carries
        /// expando information and maps to a system block folder, the answer depends on whether
        /// that folder's unit is non-default. Otherwise the answer is true. ContainingUnit is
        /// non-null whenever m_IsCallerInUnit is true, so the CoreObject access is reached only
        /// then.
        /// </summary>
        private bool IsNamespaceAllowed()
        {
            if (!m_IsCallerInUnit)
            {
                return false;
            }

            if (Callee?.GetAttributeSet(typeof(IExpandoInformationData), false) != null)
            {
                string systemFolderName = PLCLibraryUtilities.GetDBSystemBlockFolderName(Callee);
                if (systemFolderName != null)
                {
                    var systemFolder = CoreExtensions.DlcLocater(Caller).GetCommonService<IIECPLSystemfolderService>().GetSystemfolder(ContainingUnit.CoreObject, systemFolderName);
                    var service = IecplUtilities.GetTargetInfo(Caller);
                    return !service.UnitManager.GetContainingUnit(systemFolder).IsDefaultUnit;
                }
            }

            return true;
        }

        /// <summary>
        /// The extension control is placed under the help link, has the width of the description
        /// box and is anchored to the bottom, left and right. InitializeComponent has already moved
        /// the link up and shrunk the description box by the control's height to make room.
        /// </summary>
        private void AddExtension(ICallHandlingExtensionSession extensionSession)
        {
            if (extensionSession == null)
            {
                return;
            }

            var ctrl = extensionSession.Control;
            if (ctrl == null)
            {
                return;
            }

            ctrl.Location = new Point(descriptionRichTextBox.Location.X, moreLinkLabel.Location.Y + moreLinkLabel.Height);
            ctrl.Width = descriptionRichTextBox.Width;
            ctrl.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            Controls.Add(ctrl);
        }
        //----------------------------------------------------------------------------

        public NumberValidator NumberValidation
        {
            get
            {
                return m_NumberValidation;
            }
        }
        //----------------------------------------------------------------------------

        /// <summary>
        /// Gets or sets the block number mode.
        /// </summary>
        public BlockNumberModeType BlockNumberMode
        {
            // Only the automatic button is tested; any other state counts as manual.
            get
            {
                if (automaticRadioButton.Checked)
                    return BlockNumberModeType.Automatic;
                return BlockNumberModeType.Manual;
            }
            set
            {
                // Both buttons are set explicitly, so the state holds even if they are not
                // grouped. Setting them raises automaticRadioButton_CheckedChanged, which
                // refreshes the number field's enabled state.
                switch (value)
                {
                    case BlockNumberModeType.Automatic:
                        {
                            manualRadioButton.Checked = false;
                            automaticRadioButton.Checked = true;
                            break;
                        }
                    case BlockNumberModeType.Manual:
                        {
                            manualRadioButton.Checked = true;
                            automaticRadioButton.Checked = false;
                            break;
                        }
                    default:
                        throw new ArgumentOutOfRangeException(nameof(value));
                }
            }
        }
        //----------------------------------------------------------------------------
        /// <summary>
        /// Gets or sets the block number.
        /// </summary>
        public int BlockNumber
        {
            get
            {
                return (int)blockNumberNumericUpDown.Value;
            }
            // A value of 0 means no number was given. It is replaced by the first free DB number
            // from 1, for example 5 when DB1 to DB4 are taken.
            set
            {
                int number = value;
                if (number == 0)
                {
                    number = GetNextFreeDBBlockNumber(1);
                }
                blockNumberNumericUpDown.Value = number;
            }
        }
        //----------------------------------------------------------------------------
        /// <summary>
        /// Gets or sets the maximum block number.
        /// </summary>
        public int MaxBlockNumber
        {
            get
            {
                return m_MaxBlockNumber;
            }
            set
            {
                m_MaxBlockNumber = value;
            }
        }
        //----------------------------------------------------------------------------
        /// <summary>
        /// Gets or sets the minimum block number.
        /// </summary>
        public int MinBlockNumber
        {
            get
            {
                return m_MinBlockNumber;
            }
            set
            {
                m_MinBlockNumber = value;
            }
        }

        /// <summary>
        /// The namespace label exists only when m_ShowNamespace is true, so the panel grows by 24
        /// pixels only in that case; FixLocationsForNamespaceExtension and the description height
        /// in InitializeComponent use this value.
        /// </summary>
        public int NamespaceExtendedHeight
        {
            get
            {
                return m_NamespaceLabel != null ? 24 : 0;
            }
        }

        /// <summary>
        /// The extension control's height, scaled for DPI, or 0 when there is no session or
        /// control; the help link and description box are moved and shrunk by this amount.
        /// </summary>
        public int ExtensionSessionExtendedHeight
        {
            get
            {
                if (m_ExtensionSession?.Control != null)
                {
                    return DpiAwarenessHelper.RelativeValue(m_ExtensionSession.Control.Height);
                }
                else
                {
                    return 0;
                }
            }
        }

        protected override Control InitialControl
            => m_InstanceNameComboBox;

        public override string InstanceName
            => m_InstanceNameComboBox.Text;

        /// <summary>
        /// Passing a null namespace leaves the combo box list and the namespace box unchanged and
        /// only sets and validates the name.
        /// </summary>
        internal override void InitInstanceName(string instanceName)
            => InitInstanceNameAndNamespace(null, instanceName);

        public string Namespace
        {
            // Empty when no namespace row exists, so callers never get null. The setter ignores
            // values in that case, which keeps writes away from the null text box.
            get => this.m_NamespaceTextBox?.Text ?? string.Empty;
            set
            {
                if (!m_ShowNamespace)
                {
                    return;
                }

                m_NamespaceTextBox.Text = value;
            }
        }

        /// <summary>
        /// GetCorrectInstanceName splits a name written as Namespace.EntityName when needed. A
        /// given namespace first adds the pair to the list, then the name text is set. The
        /// namespace box is written only when allowed and different, which avoids a needless
        /// TextChanged pass. InstanceNameUserChange is cleared last, because the text set above was
        /// made by code and not by the user.
        /// </summary>
        public void InitInstanceNameAndNamespace(string namespaceValue, string instanceName)
        {
            // if namespace on SIMATIC but entity name given like Namespace.EntityName - split to correct
            string correctInstanceName =
                ParentDialog.GetCorrectInstanceName(instanceName, out var dotIndex);

            if (namespaceValue != null)
            {
                AddInstanceNameToComboBox(namespaceValue, correctInstanceName);
            }

            m_InstanceNameComboBox.Text = correctInstanceName;

            if (namespaceValue != null && IsNamespaceAllowed() && !string.Equals(namespaceValue, Namespace))
            {
                Namespace = namespaceValue;
            }

            ValidateInstanceName(m_InstanceNameComboBox);
            InstanceNameUserChange = false;
        }

        /// <summary>
        /// Builds a name/namespace entry when the namespace is shown and a plain name entry
        /// otherwise. It compares the new entry to the list with Equals and adds it only when no
        /// equal entry exists. It returns the entry it added, or null when the name is null or
        /// empty or an equal entry is already listed.
        /// </summary>
        private ISelectableInstance AddInstanceNameToComboBox(string namespaceValue, string instanceName)
        {
            if (string.IsNullOrEmpty(instanceName))
                return null;

            bool exists = false;

            ISelectableInstance selectableInstance;
            if (m_ShowNamespace)
            {
                selectableInstance = new SelectableSingleInstance(namespaceValue, instanceName);
            }
            else
            {
                selectableInstance = new SelectableSimpleInstance(instanceName);
            }

            foreach (ISelectableInstance inst in m_InstanceNameComboBox.Items)
            {
                if (Equals(selectableInstance, inst))
                {
                    exists = true;
                    break;
                }
            }
            if (!exists)
            {
                m_InstanceNameComboBox.Items.Add(selectableInstance);
                return selectableInstance;
            }

            return null;
        }

        protected override bool CheckInstanceName(string instanceName, out string message)
        {
            // Cleared first so that only a NewInstance result marks the block as new;
            // ValidateNumber and the automatic button handler read this flag.
            this.IsNewBlock = false;

            message = null;

            InstanceCheckMessage checkMessage;
            InstanceCheckResult res;

            // With a namespace the name is checked together with the current namespace; without
            // one only the name is checked.
            if (m_ShowNamespace)
            {
                res = m_SingleInstanceCheck.CheckEntityName(instanceName, Namespace, out checkMessage);
            }
            else
            {
                res = this.InstanceCheck.CheckInstanceName(instanceName, out checkMessage);
            }

            switch (res)
            {
                // A new instance gets a fresh free DB number in automatic mode and may have its
                // number chosen by hand, subject to EnableNumberAttributes.
                case InstanceCheckResult.NewInstance:
                    {
                        if (this.BlockNumberMode == BlockNumberModeType.Automatic)
                        {
                            int blockNumber = GetNextFreeDBBlockNumber(1);
                            this.blockNumberNumericUpDown.Value = blockNumber;
                        }

                        this.EnableNumberAttributes(true);

                        this.IsNewBlock = true;

                        return true;
                    }

                // An existing instance keeps its number: the controls are locked, and if the block
                // resolves to a data block its number is shown with automatic mode selected.
                case InstanceCheckResult.ExistingInstance:
                    {
                        this.EnableNumberAttributes(false);

                        ICoreObject blockInstance = this.BlockService.FindBlockByName(Caller, Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.PLCInst, instanceName);

                        if (blockInstance != null)
                        {
                            IDataBlock dataBlock = IecplUtilitiesFacade.Instance.GetBusinessLogicBlock(blockInstance) as IDataBlock;

                            if (dataBlock != null)
                            {
                                this.BlockNumberMode = BlockNumberModeType.Automatic;
                                this.blockNumberNumericUpDown.Value = dataBlock.Number;
                            }
                        }

                        return true;
                    }

                // Any other result rejects the name and turns its check message, if there is one,
                // into display text for the caller.
                default:
                    if (checkMessage != null)
                    {
                        message = this.GetMessageText(checkMessage);
                    }

                    return false;
            }
        }
        //----------------------------------------------------------------------------

        /// <summary>
        /// get a value indicating whether this instance options control currently has an error or not.
        /// </summary>
        /// <returns>
        /// <see langword="true"/> if an error occured, otherwise <see langword="false"/>
        /// </returns>
        public override bool HasError()
        {
            // A lone message for the number field is ignored in automatic mode, because the number
            // is then chosen by the system. For example, an already-used number recorded by
            // ValidateNumber does not count as an error while automatic is checked. Any other
            // stored message makes the result true.
            if (!base.HasError())
                return false;

            if (ControlToMessage.Count == 1 && BlockNumberMode == BlockNumberModeType.Automatic)
            {
                string message = null;
                if (ControlToMessage.TryGetValue(blockNumberNumericUpDown, out message))
                    return false;
            }

            return ControlToMessage.Count != 0;
        }
        //----------------------------------------------------------------------------
        /// <summary>
        /// Get a value indicating the help link of the control.
        /// </summary>
        protected override Link HelpLink
        {
            get
            {
                return this.moreLinkLabel.LinkContent;
            }
        }

        protected override Siemens.Automation.UI.Controls.ComboBox InstanceComboBox
            => m_InstanceNameComboBox;

        /// <summary>
        /// The namespace check takes the instance name as input, so a name change checks the
        /// namespace again; this runs only when the namespace box exists.
        /// </summary>
        protected override void OnInstanceNameChanged()
        {
            m_ExtensionSession?.HandleInstanceNameChanged(InstanceName);
            if (m_ShowNamespace)
            {
                ValidateNamespace();
            }
        }

        /// <summary>
        /// Null when no extension session was given.
        /// </summary>
        public override object GetExtensionSessionData()
        {
            return m_ExtensionSession?.GetData();
        }

        #endregion methods
        //----------------------------------------------------------------------------
        #region GUI events

        /// <summary>
        /// trigger wen the user selects an item in the instance name combobox
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">events arguments</param>
        protected void instanceNameComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Picking a listed entry copies its namespace into the box. That raises
            // NamespaceTextBoxOnTextChanged, which checks both fields again and syncs the
            // selection.
            if (!m_ShowNamespace)
            {
                return;
            }

            if (m_InstanceNameComboBox.SelectedItem is SelectableSingleInstance si)
            {
                m_NamespaceTextBox.Text = si.Namespace;
            }
        }

        /// <summary>
        /// trigger when the auto numbering mode is changend
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">events arguments</param>
        protected void automaticRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            // Fires for both checking and unchecking, so the field is enabled exactly when manual
            // is selected. Only a new block gets a fresh number when switching back to automatic;
            // an existing instance keeps the number shown for it.
            this.blockNumberNumericUpDown.Enabled = !automaticRadioButton.Checked;

            if (automaticRadioButton.Checked && this.IsNewBlock)
            {
                this.blockNumberNumericUpDown.Value = GetNextFreeDBBlockNumber(1);
            }
        }
        //----------------------------------------------------------------------------

        #region Numeric validation
        /// <summary>
        /// triggers before the block number field loses the focus.
        /// When the dialog is cancelled it will immediately return.
        /// Try to parse the block number.
        /// For invalid values the field gets some colored and shows a rollout tip.
        /// </summary>
        /// <param name="sender">the sender of this event</param>
        /// <param name="e">the event arguments</param>
        private void blockNumberNumericUpDown_Validating(object sender, CancelEventArgs e)
        {
            // Skipping the check when Cancel is pressed lets the dialog close even with an invalid
            // number. Otherwise a true result cancels Validating and keeps the focus in the field.
            if (ParentDialog.CancelButtonPressed())
                return;

            e.Cancel = ValidateNumber();
        }
        //----------------------------------------------------------------------------
        /// <summary>
        /// increments the value of the data block number numeric up down
        /// </summary>
        /// <returns>the new text for the data block number numeric up down</returns>
        private string blockNumberNumericUpDown_Increment()
        {
            HideRolloutTip();

            // Steps up to the next free DB number and wraps past the maximum. For example, with
            // the range 1 to 65535 and the value 65535, the next try is 66536 reduced to 1, then
            // the first free number from 1. The loop runs again while the lookup yields -1, unless
            // the start value was -1 itself.
            int actualValue = (int)blockNumberNumericUpDown.Value;

            int newValue = actualValue;
            do
            {
                newValue++;
                if (newValue > this.MaxBlockNumber)
                    newValue = this.MinBlockNumber;

                newValue = GetNextFreeDBBlockNumber(newValue);
            }
            while (newValue == -1 && newValue != actualValue);

            blockNumberNumericUpDown.Value = newValue;
            return newValue.ToString();
        }
        //----------------------------------------------------------------------------
        /// <summary>
        /// decrements the value of the data block number numeric up down
        /// </summary>
        /// <returns>the new text for the data block number numeric up down</returns>
        private string blockNumberNumericUpDown_Decrement()
        {
            HideRolloutTip();

            // Mirror of the increment. Stepping below the minimum wraps to the maximum, for
            // example 1 becomes 0, then 65535, then the first free number counting down from
            // 65535.
            int actualValue = (int)blockNumberNumericUpDown.Value;

            int newValue = actualValue;
            do
            {
                newValue--;
                if (newValue < this.MinBlockNumber)
                    newValue = this.MaxBlockNumber;
                newValue = GetPreviousFreeDBBlockNumber(newValue);
            }
            while (newValue == -1 && newValue != actualValue);

            blockNumberNumericUpDown.Value = newValue;
            return newValue.ToString();
        }
        //----------------------------------------------------------------------------
        /// <summary>
        /// Selects the combobox item matching the entered name and namespace, or adds a user defined one.
        /// </summary>
        private void SelectOrCreateMatchingComboBoxItem()
        {
            if (!m_ShowNamespace)
            {
                return;
            }

            // Casts each entry to SelectableSingleInstance, so when the namespace is shown the
            // list must hold only such entries. An entry matches only when both the entity name
            // and the namespace are equal to the current text.
            foreach (var cbi in m_InstanceNameComboBox.Items)
            {
                var csi = (SelectableSingleInstance)cbi;
                if (csi.EntityName != InstanceName)
                {
                    continue;
                }

                if (csi.Namespace != Namespace)
                {
                    continue;
                }

                m_InstanceNameComboBox.SelectedItem = cbi;
                // Once a listed entry matches, the user-defined entry is dropped from the list but
                // kept in the field for later reuse.
                if (m_UserDefinedSelectableInstance != null && cbi != m_UserDefinedSelectableInstance)
                {
                    m_InstanceNameComboBox.Items.Remove(m_UserDefinedSelectableInstance);
                }

                return;
            }

            // Without a match, the single user-defined entry is created once or updated and added
            // back. It stays null if AddInstanceNameToComboBox returns null, for example for an
            // empty name, and the selection is then set to null.
            if (m_UserDefinedSelectableInstance == null)
            {
                m_UserDefinedSelectableInstance =
                    (SelectableSingleInstance)AddInstanceNameToComboBox(Namespace, InstanceName);
            }
            else
            {
                m_UserDefinedSelectableInstance.EntityName = InstanceName;
                m_UserDefinedSelectableInstance.Namespace = Namespace;
                if (!m_InstanceNameComboBox.Items.Contains(m_UserDefinedSelectableInstance))
                {
                    m_InstanceNameComboBox.Items.Add(m_UserDefinedSelectableInstance);
                }
            }

            m_InstanceNameComboBox.SelectedItem = m_UserDefinedSelectableInstance;
        }

        /// <summary>
        /// Sets the range for the blocknumber.
        /// </summary>
        private void SetRangeForDBBlockNumber()
        {
            // Runs last in the constructor. A range of 0 to 0, as read from the target, leaves the
            // defaults of 1 and 65535 in place.
            MDDMinMax minMaxMdd = GetMddMinMaxRangeForDB();
            if (0 == minMaxMdd.MinValue && 0 == minMaxMdd.MaxValue)
            {
                return;
            }

            this.MinBlockNumber = minMaxMdd.MinValue;
            this.MaxBlockNumber = minMaxMdd.MaxValue;
        }

        /// <summary>
        /// Gets the MDD min/max range for DB.
        /// </summary>
        /// <returns>MDD Editor range for DBs</returns>
        private MDDMinMax GetMddMinMaxRangeForDB()
        {
            // The list holds at most one range, the target's DB range, and it is read only when
            // the caller has a target.
            List<MDDMinMax> rval = new List<MDDMinMax>();
            if (Caller != null && Caller.GetTarget() != null)
            {
                var service = IecplUtilities.GetTargetInfo(Caller);
                rval.Add(service.MDD.EditAttributes.DBRange);
            }

            // get first or default
            return rval.FirstOrDefault();
        }
        /// <summary>
        /// Gets the next free data block number.
        /// </summary>
        /// <param name="number">number to check, search continues to next valid block number if unavailable</param>
        /// <returns>the next block number</returns>
        private int GetNextFreeDBBlockNumber(int number)
        {
            return this.BlockService.GetNextFreeBlockNumber(Caller, Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.DB, number);
        }
        //----------------------------------------------------------------------------
        /// <summary>
        /// Gets the previous free data block number.
        /// </summary>
        /// <param name="number">number to check, search continues to previous valid block number if unavailable</param>
        /// <returns>the previous block number</returns>
        private int GetPreviousFreeDBBlockNumber(int number)
        {
            return this.BlockService.GetPreviousFreeBlockNumber(Caller, Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.DB, number);
        }
        //----------------------------------------------------------------------------
        /// <summary>
        /// Enables the number attributes.
        /// </summary>
        /// <param name="enable">true to enable, else false.</param>
        private void EnableNumberAttributes(bool enable)
        {
            // Read-only mode or a caller inside a non-default unit always locks the number
            // controls, whatever the check result asks for.
            if (m_ReadonlyMode || m_IsCallerInUnit)
            {
                enable = false;
            }

            // The number field also needs manual mode, so enabling alone never unlocks it while
            // automatic is checked.
            this.blockNumberNumericUpDown.Enabled = !this.automaticRadioButton.Checked && enable;
            this.automaticRadioButton.Enabled = enable;
            this.manualRadioButton.Enabled = enable;
        }

        /// <summary>
        /// Validates the entered block number.
        /// </summary>
        /// <returns>true if invalid, otherwise false</returns>
        private bool ValidateNumber()
        {
            // The return value means invalid, matching e.Cancel in the Validating handler. Text
            // that does not parse as an int gets the invalid-number message with the current
            // minimum and maximum as arguments.
            bool result = false;

            int blockNumber = 0;
            result = !RemoveMessage(blockNumberNumericUpDown);

            //////////// block number check ////////////
            if (!TryParseNumericUpDown(blockNumberNumericUpDown, out blockNumber))
            {
                HandleErrorMessage(blockNumberNumericUpDown, "BL_INVALID_BLOCK_NUMBER",
                    new object[] { MinBlockNumber, MaxBlockNumber });
                return result;
            }

            InstanceCheckMessage checkMessage;
            string message;
            // The validator gets the number, the range and whether the block is new, and sets
            // checkMessage for the two error results. Only VALID resets the colour, writes the
            // parsed number back and returns false.
            switch (this.NumberValidation.ValidateBlockNumber(blockNumber, MinBlockNumber, MaxBlockNumber, IsNewBlock, out checkMessage))
            {
                case NumberValidationResult.BL_INVALID_BLOCK_NUMBER:
                    {
                        message = this.GetMessageText(checkMessage.Message, checkMessage.Arguments);
                        this.AddMessage(blockNumberNumericUpDown, message);
                        break;
                    }
                // This case stores its message directly in ControlToMessage and shows an empty
                // tip; HasError ignores this message when it is the only one and automatic mode is
                // selected.
                case NumberValidationResult.BL_OBJECT_ALREADY_EXIST:
                    {
                        message = this.GetMessageText(checkMessage.Message, checkMessage.Arguments);
                        this.ControlToMessage.Add(this.blockNumberNumericUpDown, message);
                        this.blockNumberNumericUpDown.ForeColor = ThemeManager.Instance.GetTheme().Color.Error;

                        this.ShowRolloutTip(blockNumberNumericUpDown, string.Empty);

                        break;
                    }
                case NumberValidationResult.VALID:
                    {
                        this.blockNumberNumericUpDown.ForeColor = ThemeManager.Instance.GetTheme().Color.Font;
                        this.blockNumberNumericUpDown.Value = blockNumber;
                        result = false;
                        break;
                    }
            }

            return result;
        }

        /// <summary>
        /// Handles the error message.
        /// </summary>
        /// <param name="numericUpDownNumber">The numeric up down number.</param>
        /// <param name="messageId">The message id.</param>
        /// <param name="parameter">The parameter.</param>
        private void HandleErrorMessage(Siemens.Automation.UI.Controls.NumericUpDown numericUpDownNumber, string messageId, params object[] parameter)
        {
            // The message text is stored for the field, which is then coloured and given an empty
            // rollout tip.
            string message = this.GetMessageText(messageId, parameter);
            AddMessage(numericUpDownNumber, message);
            numericUpDownNumber.ForeColor = ThemeManager.Instance.GetTheme().Color.Error;
            ShowRolloutTip(numericUpDownNumber, string.Empty);
        }

        /// <summary>
        /// Tries to parses the text of the numericUpDownNumber.
        /// </summary>
        /// <param name="numericUpDownNumber">The numeric up down which contains the number text.</param>
        /// <param name="numValue">The valid value.</param>
        /// <returns>true if successfully parsed, otherwise false.</returns>
        private bool TryParseNumericUpDown(Siemens.Automation.UI.Controls.NumericUpDown numericUpDownNumber, out int numValue)
        {
            // Parses the displayed text rather than Value, so typed text that has not yet been
            // committed is checked.
            return int.TryParse(numericUpDownNumber.Text, out numValue);
        }

        /// <summary>
        /// Dereferences m_NamespaceTextBox, so it must run only when the namespace row exists. Any
        /// earlier namespace message is removed first. The result is false whenever the check is
        /// not Error; on Error it is true only if no namespace message had been stored before.
        /// </summary>
        protected bool ValidateNamespace()
        {
            bool result = false;

            if (this.m_ControlToMessage.TryGetValue(m_NamespaceTextBox, out var message))
            {
                this.m_ControlToMessage.Remove(this.m_NamespaceTextBox);
            }
            else
            {
                result = true;
            }

            InstanceCheckMessage checkMessage;
            InstanceCheckResult res = this.m_SingleInstanceCheck.CheckNamespace(InstanceName, Namespace, out checkMessage);
            switch (res)
            {
                case InstanceCheckResult.Error:
                    {
                        this.m_NamespaceTextBox.ForeColor = ThemeManager.Instance.GetTheme().Color.Error;
                        AddMessage(m_NamespaceTextBox, checkMessage.Message);
                        break;
                    }

                default:
                    {
                        m_NamespaceTextBox.ForeColor = ThemeManager.Instance.GetTheme().Color.Font;
                        result = false;
                        break;
                    }
            }

            return result;
        }
        //----------------------------------------------------------------------------
        #endregion
        #endregion GUI events
        public void FixLocationsForNamespaceExtension()
        {
            // Moves the number controls and description down by the namespace row height so the
            // extra row fits; it does nothing when no namespace row exists. It is called from
            // InitializeComponent after the resources have placed the controls.
            if (NamespaceExtendedHeight == 0)
            {
                return;
            }

            automaticRadioButton.Location = new Point(automaticRadioButton.Location.X, automaticRadioButton.Location.Y + NamespaceExtendedHeight);
            manualRadioButton.Location = new Point(manualRadioButton.Location.X, manualRadioButton.Location.Y + NamespaceExtendedHeight);
            blockNumberNumericUpDown.Location = new Point(blockNumberNumericUpDown.Location.X, blockNumberNumericUpDown.Location.Y + NamespaceExtendedHeight);
            blockNumberLabel.Location = new Point(blockNumberLabel.Location.X, blockNumberLabel.Location.Y + NamespaceExtendedHeight);
            descriptionRichTextBox.Location = new Point(descriptionRichTextBox.Location.X, descriptionRichTextBox.Location.Y + NamespaceExtendedHeight);
        }

        #region bean
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Undoes the help-link tip registration made in the constructor.
                if (TipInfoProvider != null)
                    TipInfoProvider.Unregister(moreLinkLabel);

                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Code generated by the Windows Form Designer

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SingleInstanceOptions));
            this.automaticRadioButton = new Siemens.Automation.UI.Controls.RadioButton();
            this.manualRadioButton = new Siemens.Automation.UI.Controls.RadioButton();
            this.blockNumberNumericUpDown = new Siemens.Automation.UI.Controls.NumericUpDown();
            this.blockNumberLabel = new Siemens.Automation.UI.Controls.Label();
            this.m_InstanceNameComboBox = new Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.CallHandling.InstanceNameCombobox();
            this.headerLabel = new Siemens.Automation.UI.Controls.Label();
            this.nameLabel = new Siemens.Automation.UI.Controls.Label();
            if (m_ShowNamespace)
            {
                this.m_NamespaceTextBox = new Siemens.Automation.UI.Controls.TextBox();
                this.m_NamespaceLabel = new Siemens.Automation.UI.Controls.Label();
            }

            this.moreLinkLabel = new Siemens.Automation.UI.Controls.LinkLabel();
            this.descriptionRichTextBox = new Siemens.Automation.UI.Controls.TextBox();
            ((System.ComponentModel.ISupportInitialize)(this.blockNumberNumericUpDown)).BeginInit();

            this.SuspendLayout();
            DpiAwarenessHelper.ApplyAutoScaleDimension(this);
            DpiAwarenessHelper.ApplyAutoScaleMode(this);

            // 
            // automaticRadioButton
            //
            this.automaticRadioButton.Checked = true;
            resources.ApplyResources(this.automaticRadioButton, "automaticRadioButton");
            this.automaticRadioButton.Name = "automaticRadioButton";
            this.automaticRadioButton.TabStop = true;
            this.automaticRadioButton.CheckedChanged += new System.EventHandler(this.automaticRadioButton_CheckedChanged);
            // 
            // manualRadioButton
            // 
            resources.ApplyResources(this.manualRadioButton, "manualRadioButton");
            this.manualRadioButton.Name = "manualRadioButton";
            // 
            // blockNumberNumericUpDown
            //
            this.blockNumberNumericUpDown.DisplayContextMenu = false;
            resources.ApplyResources(this.blockNumberNumericUpDown, "blockNumberNumericUpDown");
            this.blockNumberNumericUpDown.Maximum = new decimal(new int[] {
                                                                              System.Int32.MaxValue,
                                                                              0,
                                                                              0,
                                                                              0});
            this.blockNumberNumericUpDown.Minimum = new decimal(new int[] {
                                                                              System.Int32.MinValue,
                                                                              0,
                                                                              0,
                                                                              System.Int32.MinValue});
            this.blockNumberNumericUpDown.Modified = false;
            this.blockNumberNumericUpDown.Name = "blockNumberNumericUpDown";
            this.blockNumberNumericUpDown.ShouldValidateValue = true;
            this.blockNumberNumericUpDown.Value = new decimal(new int[] {
                                                                            1,
                                                                            0,
                                                                            0,
                                                                            0});
            // 
            // blockNumberLabel
            // 
            resources.ApplyResources(this.blockNumberLabel, "blockNumberLabel");
            this.blockNumberLabel.Name = "blockNumberLabel";
            // 
            // instanceNameTextBox
            // 
            this.m_InstanceNameComboBox.AllowDrop = true;
            resources.ApplyResources(this.m_InstanceNameComboBox, "m_InstanceNameComboBox");
            this.m_InstanceNameComboBox.DisplayContextMenu = false;
            this.m_InstanceNameComboBox.ImageList = null;
            this.m_InstanceNameComboBox.MultiLanguageText = null;
            this.m_InstanceNameComboBox.Name = "instanceNameTextBox";

            // 
            // namespaceTextBox
            // 
            if (m_ShowNamespace)
            {
                this.m_NamespaceTextBox.AllowDrop = true;
                resources.ApplyResources(this.m_NamespaceTextBox, "namespaceTextBox");
                this.m_NamespaceTextBox.DisplayContextMenu = false;
                this.m_NamespaceTextBox.Name = "namespaceTextBox";
            }

            // 
            // headerLabel
            // 
            resources.ApplyResources(this.headerLabel, "headerLabel");
            this.headerLabel.Name = "headerLabel";
            // 
            // nameLabel
            // 
            resources.ApplyResources(this.nameLabel, "nameLabel");
            this.nameLabel.Name = "nameLabel";

            if (m_ShowNamespace)
            {
                // 
                // namespaceLabel
                // 
                resources.ApplyResources(this.m_NamespaceLabel, "namespaceLabel");
                this.m_NamespaceLabel.Name = "namespaceLabel";
            }

            //
            // moreLinkLabel
            //
            resources.ApplyResources(this.moreLinkLabel, "moreLinkLabel");
            this.moreLinkLabel.Name = "moreLinkLabel";
            this.moreLinkLabel.TabStop = true;

            // the extension control below the link label needs room, so the link label moves up by its height.
            this.moreLinkLabel.Location = new Point(this.moreLinkLabel.Location.X, this.moreLinkLabel.Location.Y - this.ExtensionSessionExtendedHeight);

            // 
            // descriptionRichTextBox
            // 
            resources.ApplyResources(this.descriptionRichTextBox, "descriptionRichTextBox");
            this.descriptionRichTextBox.BorderWidth = new Siemens.Automation.UI.Controls.NCPaintSupport.BorderWidth(0, 0, 0, 0);
            this.descriptionRichTextBox.Multiline = true;
            this.descriptionRichTextBox.WordWrap = true;
            this.descriptionRichTextBox.DisplayContextMenu = false;
            this.descriptionRichTextBox.Name = "descriptionRichTextBox";
            this.descriptionRichTextBox.ReadOnly = true;
            this.descriptionRichTextBox.TabStop = false;
            this.descriptionRichTextBox.Height =
                this.descriptionRichTextBox.Height - (this.NamespaceExtendedHeight + this.ExtensionSessionExtendedHeight);

            this.FixLocationsForNamespaceExtension();

            resources.ApplyResources(this, "$this");
            AddExtension(m_ExtensionSession);

            this.Controls.Add(this.moreLinkLabel);
            this.Controls.Add(this.descriptionRichTextBox);
            this.Controls.Add(this.automaticRadioButton);
            this.Controls.Add(this.nameLabel);
            if (m_ShowNamespace)
            {
                this.Controls.Add(this.m_NamespaceLabel);
            }

            this.Controls.Add(this.manualRadioButton);
            this.Controls.Add(this.blockNumberNumericUpDown);
            this.Controls.Add(this.blockNumberLabel);
            this.Controls.Add(this.m_InstanceNameComboBox);
            if (m_ShowNamespace)
            {
                this.Controls.Add(this.m_NamespaceTextBox);
            }

            this.Controls.Add(this.headerLabel);
            this.Name = "SingleInstanceOptions";
            ((System.ComponentModel.ISupportInitialize)(this.blockNumberNumericUpDown)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        #region member variables
        /// <summary>
        /// Required designer variable.
        /// </summary>
        /// 
        private System.ComponentModel.IContainer components;

        private Siemens.Automation.UI.Controls.RadioButton automaticRadioButton;
        private Siemens.Automation.UI.Controls.RadioButton manualRadioButton;
        private Siemens.Automation.UI.Controls.NumericUpDown blockNumberNumericUpDown;
        private Siemens.Automation.UI.Controls.Label blockNumberLabel;
        private InstanceNameCombobox m_InstanceNameComboBox;
        /// <summary>
        /// Null when no namespace is shown, like m_NamespaceLabel; code that touches either checks
        /// for null or m_ShowNamespace first.
        /// </summary>
        private Siemens.Automation.UI.Controls.TextBox m_NamespaceTextBox;
        private Siemens.Automation.UI.Controls.Label headerLabel;
        private Siemens.Automation.UI.Controls.Label nameLabel;
        private Siemens.Automation.UI.Controls.Label m_NamespaceLabel;
        private Siemens.Automation.UI.Controls.LinkLabel moreLinkLabel;
        private Siemens.Automation.UI.Controls.TextBox descriptionRichTextBox;
        #endregion member variables

        #endregion bean
    }
}
