/*
 * Provides the data-block page of a new-block dialog. On this page the user chooses how the block
 * number is assigned (automatic or manual), what the block is based on (a global DB, an array DB,
 * an FB, SFB, UDT, system or library type, or an interface outside the standard context), the
 * programming language and its group, and the unit access. Initialize fills the language and type
 * combo boxes from the parent control's PLC and services. From then on, selection handlers keep
 * the name-to-object map m_DataTypeOfBlocks, the parent's header fields and an optional
 * object-picker session in step. At the end, CanCreate validates, FillNewBlockCommand copies the
 * choices into named command arguments, SaveSettings remembers language and group, and Closed
 * detaches the parent handlers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.Basics.FormattedText.Model;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.SettingsService;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainObject.Extensions.ObjectFrameAccess;
using Siemens.Automation.DomainServices.ProgUnit;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.OnlineHelp;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Dpi;
using Siemens.Automation.UI.Theming;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.Blocks.DOLExternal.BlockLogic;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockHandling.UI.NewBlock.Provider;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal.PlcLib;
using Siemens.Welrator.Lang.ProgUnit.DOLExternal;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes;
using Siemens.Welrator.PlcLanguages.BlockLogic._Resource;
using Siemens.Welrator.PlcLanguages.LibraryTypes;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Resource;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Safety.Interfaces;
using ProdDict = Siemens.Automation.Basics.Collections.Generic.PEDictionary<string, Siemens.Automation.ObjectFrame.ICoreObject>;
using CheckBox = Siemens.Automation.UI.Controls.CheckBox;
using ComboBox = Siemens.Automation.UI.Controls.ComboBox;
using Label = Siemens.Automation.UI.Controls.Label;
using LinkLabel = Siemens.Automation.UI.Controls.LinkLabel;
using NumericUpDown = Siemens.Automation.UI.Controls.NumericUpDown;
using RadioButton = Siemens.Automation.UI.Controls.RadioButton;
using TextBox = Siemens.Automation.UI.Controls.TextBox;
using Panel = System.Windows.Forms.Panel;
using PictureBox = System.Windows.Forms.PictureBox;
using Control = System.Windows.Forms.Control;
using ImageList = System.Windows.Forms.ImageList;
using ProgrammingLanguage = Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Every ITypeDetailsControl member is implemented explicitly, so the host reaches them only
    /// through the interface. All PLC, settings and language-service access goes through
    /// m_ParentControl, which therefore must stay set until Dispose.
    /// </summary>
    internal class TypeDetailsDB : Siemens.Automation.UI.Controls.UserControl, ITypeDetailsControl
    {
        /// <summary>
        /// Maps the exact display text of each type entry to its core object. For FBs and SFBs that
        /// text includes the bracketed suffix. FillNewBlockCommand and the selection handlers look
        /// values up by comboBoxDBType.Text, so every key must match its item text exactly.
        /// </summary>
        private readonly ProdDict m_DataTypeOfBlocks = new ProdDict();
        /// <summary>
        /// Set once in the constructor from the feature set. When false, the ArrayDB entry is never
        /// offered and the array panel stays hidden.
        /// </summary>
        private readonly bool m_ArrayDBSupported;
        private readonly bool m_IsStandardBlockContext;
        /// <summary>
        /// The software unit that contains the parent object. It is null when there is no unit
        /// manager or when the object is in no unit.
        /// </summary>
        private readonly ISplSwUnit m_Unit;
        private readonly ICallHandlingExtension m_CallHandlingExtension;
        /// <summary>
        /// True only for a real, non-default unit. In that case numbering is forced to automatic
        /// and the access panel is shown.
        /// </summary>
        private readonly bool m_SwUnitSupported;
        /// <summary>
        /// True when there is no unit or the unit is a safety host. Only then can the second
        /// language group be offered.
        /// </summary>
        private readonly bool m_ConsiderSafetySupport;

        private IParentControl m_ParentControl;
        private int m_Number;
        /// <summary>
        /// Item count of comboBoxDBType at the time of the last separator. ElementsAreAdded
        /// compares against it so that a separator is placed only when a group actually added
        /// items.
        /// </summary>
        private int m_ComboBoxDbTypeItemsCount;
        /// <summary>
        /// Set in Initialize only when the second group reports both a non-empty name and a
        /// non-empty info text. It controls whether panelSafety is shown and enabled.
        /// </summary>
        private bool m_SafetySupported;
        /// <summary>
        /// Language text last shown while the standard group was active. It is restored when the
        /// second-group checkbox is cleared again.
        /// </summary>
        private MultiLanguageString m_LastStandardLanguage;
        /// <summary>
        /// The counterpart of m_LastStandardLanguage for the second group, restored when the
        /// checkbox is checked again.
        /// </summary>
        private MultiLanguageString m_LastSecondGroupLanguage;
        private const string m_StandardGroupName = "Standard";
        /// <summary>
        /// Lowest allowed DB number, read from the edit attributes. It is the starting point for
        /// the first free-number search in Initialize.
        /// </summary>
        private readonly int m_MinimumBlockNumber;
        /// <summary>
        /// Created only when the selected type supports the call handling extension. If present,
        /// its data is passed to the command as "SessionData".
        /// </summary>
        private ICallHandlingExtensionSession m_CallHandlingExtensionSession;
        /// <summary>
        /// The control supplied by the current session, hosted directly in this control's Controls
        /// collection.
        /// </summary>
        private Control DbDialogExtensionControl;
        /// <summary>
        /// Filled lazily by FClassifier on first use.
        /// </summary>
        private IClassifier m_FailsafeClassifier;
        /// <summary>
        /// The block name this page last proposed. OnVisibleChanged compares the parent's name
        /// against it to detect that the user typed a name of their own.
        /// </summary>
        private string m_LastProposedName = "";

        internal ITipInfoProvider m_TipInfoProvider = TipInfoProviderFactory.Create();

        /// <summary>
        /// Source of the icons shown in comboBoxDBType. It is cleared on every refill of the type
        /// list.
        /// </summary>
        private ImageList m_ImageList = new ImageList { ImageSize = new Size(16, 16) };
        /// <summary>
        /// Replaced in Initialize by the non-standard group name reported by the language service.
        /// The literal value here is used only if no second group is reported.
        /// </summary>
        private string m_SecondGroupName = "Failsafe";
        /// <summary>
        /// While true, the next AdaptHeaderAttributes call with a type object first snapshots the
        /// parent's header fields and then clears this flag. This keeps the user's own values from
        /// being overwritten by type values when the user switches between several types. Restoring
        /// later brings the snapshot back.
        /// </summary>
        private bool m_SaveHeaderAttributes = true;

        /// <summary>
        /// Backing fields for the explicit interface events AddError and RemoveError.
        /// </summary>
        private event AddErrorHandler m_AddErrorHandler;
        private event RemoveErrorHanlder m_RemoveErrorHandler;

        private IContainer components;
        private RadioButton radioButtonAutomatic;
        private RadioButton radioButtonManual;
        private NumericUpDown numericUpDownNumber;
        private Label labelDescription;
        private ComboBox comboBoxLanguage;
        private ComboBox comboBoxDBType;
        private Label labelNumber;
        private Label labelType;
        private Label labelLanguage;
        private TextBox richTextBoxContent;
        private LinkLabel moreLinkLabel;
        private Panel panelArrayDB;
        private Label labelArrayDBExample;
        private Label labelArrayDBStart;
        private Label labelArrayDBSize;
        private Label labelArrayDBType;
        private Panel panelSafety;
        private PictureBox pictureBoxSecondGroup;
        private Label labelSecondGroup;
        private CheckBox checkBoxSecondGroup;
        private TextBox textBoxArrayDBUpperBound;
        private ComboBox comboBoxArrayDBTypes;
        private Panel panelUnitAccessibility;
        private Label labelAccess;
        private CheckBox checkBoxPublished;

        /// <summary>
        /// m_ParentControl must be assigned before m_Unit is computed, because CoreParent reads
        /// m_ParentControl.Parent. InitializeComponent must run before any control is touched. The
        /// combo box selection handlers are attached last, once all controls are configured.
        /// </summary>
        public TypeDetailsDB(IParentControl parentControl, ICallHandlingExtension extension, bool isStandardBlockContext = true)
        {
            // Subscribes through the parameter. The subscription is removed in Closed and again in
            // Dispose.
            parentControl.LanguageChanged += ParentControl_LanguageChanged;
            m_IsStandardBlockContext = isStandardBlockContext;

            m_ImageList.ColorDepth = ColorDepth.Depth32Bit;
            m_ImageList.ImageSize = new Size(16, 16);

            m_ParentControl = parentControl;
            // The null-conditional means a PLC without a unit manager yields a null unit, which
            // the two flags below treat as "no unit".
            m_Unit = (ISplSwUnit)PLC.UnitManager?.GetContainingUnit(CoreParent);

            m_SwUnitSupported = m_Unit != null && !m_Unit.IsDefaultUnit;
            m_ConsiderSafetySupport = m_Unit == null || m_Unit.IsSafetyHost();

            // Creates all child controls. Every line after this one depends on them existing.
            InitializeComponent();
            UIHelper.ApplyFix(Controls);
            // The type combo box draws icons from m_ImageList. InitializeLists clears that list
            // together with the items.
            comboBoxDBType.ImageList = m_ImageList;
            comboBoxDBType.DisplayIcons = true;
            labelNumber.MultiLanguageText = new MultiLanguageString("labelNumber.Text", GetType());

            // Definition of the Number group

            radioButtonAutomatic.MultiLanguageText = new MultiLanguageString("radioButtonAutomatic.Text", GetType());
            radioButtonManual.MultiLanguageText = new MultiLanguageString("radioButtonManual.Text", GetType());

            // Each ToolTipInfo is given a help ID and attached to its control, then registered
            // with m_TipInfoProvider further down.
            ToolTipInfo radioButtonAutomaticTTInfo = new ToolTipInfo(new MultiLanguageString("radioButtonAutomaticTT", "Siemens.Simatic.Lang.BlockLogic", "Siemens.Simatic.PlcLanguages.BlockLogic.MenuService"), new MultiLanguageString(""));
            radioButtonAutomaticTTInfo.ToolTipDrawPosition = ToolTipCursorRelativePosition.Bottom;
            radioButtonAutomaticTTInfo.ToolTipWidth = 0;
            radioButtonAutomaticTTInfo.HelpID = "oh-hlp:CTPLC/4002";
            radioButtonAutomaticTTInfo.SetToolTip(radioButtonAutomatic);
            ToolTipInfo radioButtonManualTTInfo = new ToolTipInfo(new MultiLanguageString("radioButtonManualTT", "Siemens.Simatic.Lang.BlockLogic", "Siemens.Simatic.PlcLanguages.BlockLogic.MenuService"), new MultiLanguageString(""));
            radioButtonManualTTInfo.ToolTipDrawPosition = ToolTipCursorRelativePosition.Bottom;
            radioButtonManualTTInfo.ToolTipWidth = 0;
            radioButtonManualTTInfo.HelpID = "oh-hlp:CTPLC/4001";
            radioButtonManualTTInfo.SetToolTip(radioButtonManual);

            ToolTipInfo comboBoxArrayDBTypesTTInfo = new ToolTipInfo(new MultiLanguageString("TooltipArrayDatatype", typeof(PropertiesNames)), new MultiLanguageString(""));
            comboBoxArrayDBTypesTTInfo.ToolTipDrawPosition = ToolTipCursorRelativePosition.Bottom;
            comboBoxArrayDBTypesTTInfo.ToolTipWidth = 0;
            comboBoxArrayDBTypesTTInfo.HelpID = "oh-hlp:CTPLC/2002068";
            comboBoxArrayDBTypesTTInfo.SetToolTip(comboBoxArrayDBTypes);

            ToolTipInfo comboBoxArrayDBUpperBoundTTInfo = new ToolTipInfo(new MultiLanguageString("TooltipArrayLimitUpperBoundary", typeof(PropertiesNames)), new MultiLanguageString(""));
            comboBoxArrayDBUpperBoundTTInfo.ToolTipDrawPosition = ToolTipCursorRelativePosition.Bottom;
            comboBoxArrayDBUpperBoundTTInfo.ToolTipWidth = 0;
            comboBoxArrayDBUpperBoundTTInfo.HelpID = "oh-hlp:CTPLC/2002069";
            comboBoxArrayDBUpperBoundTTInfo.SetToolTip(textBoxArrayDBUpperBound);
            ToolTipInfo checkBoxPublishedTTInfo = new ToolTipInfo(new MultiLanguageString("UnitAccess", "Siemens.Simatic.Lang.BlockLogic", "Siemens.Simatic.PlcLanguages.BlockLogic.MenuService"), new MultiLanguageString(""));
            checkBoxPublishedTTInfo.ToolTipDrawPosition = ToolTipCursorRelativePosition.Bottom;
            checkBoxPublishedTTInfo.ToolTipWidth = 0;
            checkBoxPublishedTTInfo.HelpID = "oh-hlp:CTUnits/2";
            checkBoxPublishedTTInfo.SetToolTip(checkBoxPublished);

            // Registration with the provider lets it manage these tips. The provider itself is
            // disposed in Dispose.
            m_TipInfoProvider.Register(radioButtonAutomaticTTInfo);
            m_TipInfoProvider.Register(radioButtonManualTTInfo);
            m_TipInfoProvider.Register(comboBoxArrayDBTypesTTInfo);
            m_TipInfoProvider.Register(comboBoxArrayDBUpperBoundTTInfo);
            m_TipInfoProvider.Register(checkBoxPublishedTTInfo);

            // Definition of the Type group

            labelDescription.MultiLanguageText = new MultiLanguageString("labelDescription.Text", GetType());
            labelType.MultiLanguageText = new MultiLanguageString("labelType.Text", GetType());
            labelLanguage.MultiLanguageText = new MultiLanguageString("labelLanguage.Text", GetType());

            // Outside the standard block context a different description text is used. The help
            // link set below also differs, and the type list is filled with interfaces instead of
            // DB types.
            if (m_IsStandardBlockContext)
            {
                richTextBoxContent.MultiLanguageText = new MultiLanguageString("richTextBoxContent.Text", GetType());
            }
            else
            {
                richTextBoxContent.MultiLanguageText = new MultiLanguageString("richTextBoxContent_OOP.Text", GetType());
            }

            moreLinkLabel.MultiLanguageText = new MultiLanguageString("moreLinkLabel.Text", GetType());

            // Taken from the DB range of the target, so the first proposed number is never below
            // the allowed minimum.
            m_MinimumBlockNumber = PLC.MDD.EditAttributes.DBRange.MinValue;

            // Without array DB support the panel is hidden and m_ArrayDBSupported stays false.
            // IsArrayDBSelected and AddGlobalAndArrayDb then never produce the ArrayDB choice.
            var ft = PLC.GetFeatureSet<IInternalFeatureSet>();
            if (ft.IsArrayDBSupported())
            {
                m_ArrayDBSupported = true;
            }
            else
            {
                panelArrayDB.Visible = false;
            }

            // Definition of the Number group
            // should be done after the creation of the NumericUpDown elements

            numericUpDownNumber.Increment = 0;
            // An increment of 0 disables built-in stepping; AddUpDownCallbacks in Initialize
            // routes up and down to free-number searches instead. The range is left open and only
            // the text length is capped at nine characters. The real range check is done by the
            // parent's ValidateNumber.
            numericUpDownNumber.MultipleIncrementValue = false;
            numericUpDownNumber.Minimum = int.MinValue;
            numericUpDownNumber.Maximum = int.MaxValue;
            numericUpDownNumber.MaxLength = 9;

            // Definition of the Type group

            if (m_IsStandardBlockContext)
            {
                moreLinkLabel.LinkLabelData = "oh-hlp:ProgPLCDatablock/11";
            }
            else
            {
                moreLinkLabel.LinkLabelData = "oh-hlp:ProgOOP/2";
            }
            // The "more" link is registered so it can show help. Dispose unregisters it before
            // disposing the provider.
            m_TipInfoProvider.Register(moreLinkLabel);

            // Definition of the Safety group

            pictureBoxSecondGroup.Visible = false;

            // Other definitions

            comboBoxDBType.SelectedIndexChanged += ComboBoxDBType_SelectedIndexChanged;
            comboBoxArrayDBTypes.SelectedIndexChanged += ComboBoxArrayDBTypes_SelectedIndexChanged;
            // The extension is only read when a type selection changes. AddSupervisionObjectPicker
            // returns early when it is null, so a page without an extension simply never shows a
            // picker.
            m_CallHandlingExtension = extension;
        }

        /// <summary>
        /// The host must call this once after construction. It wires the spin callbacks and sets
        /// automatic numbering as the default. If the PLC has a controller target, it also resolves
        /// the language groups, restores the last language and group from settings, sets up the
        /// safety panel, fills the language, type and array-type lists, lays out the panels and
        /// proposes the next free number. Without a controller target the language list stays
        /// empty, so EnableOK is false.
        /// </summary>
        void ITypeDetailsControl.Initialize()
        {
            numericUpDownNumber.AddUpDownCallbacks(NumericUpDownNumber_Increment, NumericUpDownNumber_Decrement);

            // Definition of the Number group

            radioButtonAutomatic.Checked = true;    // Default

            // Definition of the Type group
            var controllerTarget = ControllerTarget;

            if (controllerTarget != null)
            {
                ProgrammingLanguage language = 0;
                string groupName = m_StandardGroupName;

                // More than two groups is rejected with BlockLogicException, because the page has
                // only a standard group and one checkbox for a second group.
                string[] names = IProgrammingLanguages.GetProgrammingLanguageGroupNames(controllerTarget, BlockClass.Datablock);

                if (names.Length > 2)
                {
                    throw new BlockLogicException("Error in type details DB: To many groups in compiler description. Currently are only two supported.");
                }

                // The finally block runs whether the settings were read or not. On
                // SettingsServiceException the catch has already reset language to 0 and the group
                // to standard. Any other exception still runs the finally block and then
                // propagates.
                try
                {
                    // The language is stored as the integer value of the enum, as written by
                    // SaveSettings. The group is stored as its name.
                    language = (ProgrammingLanguage)ISettingsService.GetValue<int>("BlockLogic/Language/Simatic-PlcLanguages-LastDBLanguage");
                    groupName = ISettingsService.GetValue<string>("BlockLogic/Language/Simatic-PlcLanguages-LastDBGroup").ToString();
                }
                catch (SettingsServiceException)
                {
                    language = 0;
                    groupName = m_StandardGroupName;
                }
                finally
                {
                    bool containsNonStandardGroup = false;
                    // With exactly two groups, the loop picks the first non-standard name as
                    // m_SecondGroupName. A stored group that is neither standard nor that name
                    // falls back to standard. For example, with names {Standard, X}, a stored "Y"
                    // becomes Standard and a stored "X" is kept. If X is not visible, the loop
                    // breaks with containsNonStandardGroup false and the else branch below forces
                    // standard.
                    if (names.Length == 2)
                    {
                        foreach (string n in names)
                        {
                            if (n == m_StandardGroupName)
                                continue;

                            m_SecondGroupName = n;
                            if (groupName != m_StandardGroupName)
                            {
                                if (!(groupName == n))
                                    groupName = m_StandardGroupName;
                            }
                            if (!IProgrammingLanguages.IsGroupVisible(controllerTarget, BlockClass.Datablock, n))
                                break;
                            containsNonStandardGroup = true;
                            break;
                        }
                    }

                    // Offering the second group requires a visible second group and a context
                    // where safety is considered (no unit, or a safety-host unit).
                    if (containsNonStandardGroup && m_ConsiderSafetySupport)
                    {
                        GroupInfoData info = IProgrammingLanguages.GetGroupInfos(controllerTarget, BlockClass.Datablock, m_SecondGroupName);

                        // Both the name and the info text must be non-empty. Otherwise
                        // m_SafetySupported stays false and panelSafety is hidden below.
                        if (info.Name != null && info.Info != null && !string.IsNullOrEmpty(info.Name.ToString()) && !string.IsNullOrEmpty(info.Info.ToString()))
                        {
                            m_SafetySupported = true;

                            checkBoxSecondGroup.Enabled = true;
                            labelSecondGroup.MultiLanguageText = info.Name;
                            checkBoxSecondGroup.MultiLanguageText = info.Info;

                            // Without a cascaded tooltip a plain tip is attached. With one, a
                            // two-level tip is built instead. With no tooltip text at all, the
                            // checkbox gets no tip.
                            if (info.Tooltip != null && !string.IsNullOrEmpty(info.Tooltip.ToString()))
                            {
                                if (info.CascadedTooltip == null || string.IsNullOrEmpty(info.CascadedTooltip.ToString()))
                                {
                                    ToolTipInfo checkBoxSafetyTTInfo = new ToolTipInfo(info.Tooltip, (TipInfo)null, 0);
                                    checkBoxSafetyTTInfo.ToolTipDrawPosition = ToolTipCursorRelativePosition.Bottom;
                                    checkBoxSafetyTTInfo.SetToolTip(checkBoxSecondGroup);
                                }
                                else
                                {
                                    ToolTipInfo checkBoxSafetyTTInfo = new ToolTipInfo(info.Tooltip, info.CascadedTooltip);
                                    checkBoxSafetyTTInfo.ToolTipDrawPosition = ToolTipCursorRelativePosition.Bottom;
                                    checkBoxSafetyTTInfo.ToolTipWidth = 0;
                                    checkBoxSafetyTTInfo.SetToolTip(checkBoxSecondGroup);
                                }
                            }

                            // The picture box was hidden in the constructor and is shown only when
                            // the group supplies an icon.
                            if (info.GroupIcon != null)
                            {
                                pictureBoxSecondGroup.Visible = true;
                                pictureBoxSecondGroup.Image = info.GroupIcon.ToBitmap();
                            }
                        }
                    }
                    else
                    {
                        groupName = m_StandardGroupName;    // only standard supported
                    }

                    // Lists only the languages of the resolved group, so a stored second-group
                    // language is found only when that group survived the checks above.
                    Siemens.Automation.Basics.MultiLanguageString[] languages = IProgrammingLanguages.GetProgrammingLanguagesByGroup(controllerTarget, BlockClass.Datablock, groupName, true);

                    comboBoxLanguage.Items.Clear();
                    comboBoxLanguage.Items.AddRange(languages);

                    // A language of 0 means none was stored (or the settings read failed), and the
                    // first language is chosen. Setting checkBoxSecondGroup.Checked can raise
                    // CheckBoxSecondGroup_CheckedChanged, which refills the type and language
                    // lists. That is why the stored language is selected only after the checkbox
                    // is set.
                    if (language != 0)
                    {
                        checkBoxSecondGroup.Checked = groupName != m_StandardGroupName;
                        // If the stored language's display string is not among the items,
                        // SelectedItem stays null and the fallback below picks the first entry.
                        comboBoxLanguage.SelectedItem = IProgrammingLanguages.GetProgrammingLanguageString(controllerTarget, language, groupName);

                        if (comboBoxLanguage.SelectedItem == null && comboBoxLanguage.Items.Count > 0)
                        {
                            // This can happen if a type library, which supports the last DB language, is available,
                            // but has currently no DB enabled language.

                            comboBoxLanguage.SelectedIndex = 0;
                        }
                    }
                    else if (comboBoxLanguage.Items.Count > 0)
                    {
                        comboBoxLanguage.SelectedIndex = 0;
                    }

                    // Definition of the Safety group
                    if (m_SafetySupported)
                    {
                        // The safety panel is shown only when m_SafetySupported was established
                        // above.
                        panelSafety.Visible = true;
                    }
                    else
                    {
                        panelSafety.Visible = false;
                    }

                    // Definition of the Type group
                    if (m_IsStandardBlockContext)
                    {
                        // The standard context lists DB types. Other contexts list interfaces
                        // only.
                        FillComboBoxDbTypes();
                    }
                    else
                    {
                        FillOopComboBoxDBTypes();
                    }

                    // Runs after the type list is filled, because the layout depends on whether
                    // the array DB is the selected type.
                    SetControlLocationAndSizes();

                    // Definition of the ArrayDB type group

                    if (m_ArrayDBSupported)
                    {
                        // Filled after the type list so the array element types are ready before
                        // the user can pick the ArrayDB entry.
                        FillComboBoxArrayDBTypes();
                    }

                    // Definition of the Number group
                    numericUpDownNumber.Text = PLC.Factory.GetNextFreeBlockNumber(BlockClass.Datablock, m_MinimumBlockNumber).ToString();
                    // Keeps m_Number equal to the proposed number, so FillNewBlockCommand has a
                    // valid value even if the number box is never validated.
                    m_Number = int.Parse(numericUpDownNumber.Text);
                }

                // Inside a non-default unit, numbering cannot be chosen. The radio buttons and the
                // number box are disabled while radioButtonAutomatic stays checked, so the command
                // always receives Number -1.
                if (m_SwUnitSupported)
                {
                    radioButtonAutomatic.Enabled = false;
                    radioButtonManual.Enabled = false;
                    numericUpDownNumber.Enabled = false;
                }

                panelUnitAccessibility.Visible = m_SwUnitSupported;
            }
        }

        /// <summary>
        /// Undoes the language subscription and the spin callbacks registered in Initialize.
        /// Dispose removes the language handler again, so calling both is harmless.
        /// </summary>
        void ITypeDetailsControl.Closed()
        {
            m_ParentControl.LanguageChanged -= ParentControl_LanguageChanged;
            numericUpDownNumber.RemoveUpDownCallbacks();
        }

        /// <summary>
        /// ValidateChildren runs the Validating handlers of the number box, the array type box and
        /// the upper bound box. Each of those sets e.Cancel when its value is invalid, and any
        /// cancel makes creation fail.
        /// </summary>
        bool ITypeDetailsControl.CanCreate()
        {
            if (ParentForm.ValidateChildren() == false)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Nothing is stored when no language is selected. Otherwise the enum value and group name
        /// are written under the same keys that Initialize reads back on the next opening.
        /// </summary>
        void ITypeDetailsControl.SaveSettings()
        {
            if (comboBoxLanguage.SelectedItem == null)
                return;

            var langText = (MultiLanguageString)comboBoxLanguage.SelectedItem;

            string group = m_StandardGroupName;
            if (checkBoxSecondGroup.Checked)
                group = m_SecondGroupName;

            var language = (int)IProgrammingLanguages.GetProgrammingLanguage(ControllerTarget, langText, group);
            ISettingsService.SetValue<int>("BlockLogic/Language/Simatic-PlcLanguages-LastDBLanguage", language);
            ISettingsService.SetValue<string>("BlockLogic/Language/Simatic-PlcLanguages-LastDBGroup", value: group);
        }

        /// <summary>
        /// Always adds Type, DatablockType, Number, Language and TypePostfix. It adds the array
        /// arguments only for an array DB, Published only inside a unit, and SessionData only when
        /// a picker session exists. DatablockType is null for a global DB, the string "ArrayDB" for
        /// an array DB, and otherwise the core object mapped to the displayed type text. The method
        /// always returns true.
        /// </summary>
        bool ITypeDetailsControl.FillNewBlockCommand(ICommand cmdNewBlock)
        {
            // Definition of the Type group
            // adding Type
            cmdNewBlock.Arguments.Add("Type", BlockClass.Datablock);

            // In the standard context, index 0 is always the global DB entry added first by
            // AddGlobalAndArrayDb.
            if (m_IsStandardBlockContext && comboBoxDBType.SelectedIndex == 0)
            {
                cmdNewBlock.Arguments.Add("DatablockType", null);
            }
            else if (IsArrayDBSelected())
            {
                ArrayDBTypeInfo arrayTypeInfo = (ArrayDBTypeInfo)comboBoxArrayDBTypes.SelectedItem;
                cmdNewBlock.Arguments.Add("DatablockType", "ArrayDB");
                cmdNewBlock.Arguments.Add("ArrayDBType", arrayTypeInfo.InternalName);
                // The lower bound is fixed at 0 and the upper bound comes from the text box. For
                // example, "9" gives an array of ten elements, 0 to 9. If the text does not parse,
                // TryParse leaves upperBound at 0.
                cmdNewBlock.Arguments.Add("ArrayDBLowerBound", 0);
                Int32.TryParse(textBoxArrayDBUpperBound.Text, out var upperBound);
                cmdNewBlock.Arguments.Add("ArrayDBUpperBound", upperBound);
                // The HMI flags come from user settings. A missing setting raises
                // SettingsServiceException, and false is sent instead.
                try
                {
                    bool hmiReadonly = ISettingsService.GetValue<bool>("Simatic/Lang/Interface/SetHMIAccessible");
                    cmdNewBlock.Arguments.Add("SetHMIAccessible", hmiReadonly);
                }
                catch (SettingsServiceException)
                {
                    cmdNewBlock.Arguments.Add("SetHMIAccessible", false);
                }
                try
                {
                    bool hmiWritable = ISettingsService.GetValue<bool>("Simatic/Lang/Interface/SetHMIWritable");
                    cmdNewBlock.Arguments.Add("SetHMIWritable", hmiWritable);
                }
                catch (SettingsServiceException)
                {
                    cmdNewBlock.Arguments.Add("SetHMIWritable", false);
                }
            }
            else
            {
                // The lookup uses the displayed text, so the key must exist in m_DataTypeOfBlocks.
                // That holds as long as the list was filled through this class's Add methods.
                cmdNewBlock.Arguments.Add("DatablockType", m_DataTypeOfBlocks[comboBoxDBType.Text]);
            }

            if (radioButtonAutomatic.Checked)
            {
                // -1 tells the command to pick the number automatically. Otherwise the last
                // validated manual number is sent.
                cmdNewBlock.Arguments.Add("Number", -1);
            }
            else
            {
                cmdNewBlock.Arguments.Add("Number", m_Number);
            }

            if (m_SwUnitSupported)
            {
                cmdNewBlock.Arguments.Add("Published", checkBoxPublished.Checked ? UnitElementAccess.Public : UnitElementAccess.Private);
            }

            // A selected language is assumed here. EnableOK only allows OK when the language list
            // has items, and every fill path selects an item when items exist.
            var multiText = (MultiLanguageString)comboBoxLanguage.SelectedItem;

            string group = m_StandardGroupName;
            if (checkBoxSecondGroup.Checked)
                group = m_SecondGroupName;

            cmdNewBlock.Arguments.Add("Language", IProgrammingLanguages.GetProgrammingLanguage(ControllerTarget, multiText, group));
            cmdNewBlock.Arguments.Add("TypePostfix", IProgrammingLanguages.GetBlockTypePostfix(ControllerTarget, BlockClass.Datablock, multiText, group));

            // Definition of the object picker group
            if (CallHandlingExtensionSession != null)
            {
                // The session's data is included only while a picker is active for the selected
                // type.
                cmdNewBlock.Arguments.Add("SessionData", CallHandlingExtensionSession.GetData());
            }

            return true;
        }

        /// <summary>
        /// Re-applies the header state for the current selection, following the same three cases as
        /// ComboBoxDBType_SelectedIndexChanged. Before adapting to a type object it re-arms
        /// m_SaveHeaderAttributes, so the parent's current header values are snapshotted again.
        /// </summary>
        void ITypeDetailsControl.UpdateHeaderAttributes()
        {
            if (m_IsStandardBlockContext && comboBoxDBType.SelectedIndex == 0)
            {
                AdaptHeaderAttributes(null);
            }
            else if (IsArrayDBSelected())
            {
                if (comboBoxArrayDBTypes.SelectedItem != null && ((ArrayDBTypeInfo)comboBoxArrayDBTypes.SelectedItem).LibraryHeader != null)
                {
                    m_SaveHeaderAttributes = true;
                    AdaptHeaderAttributes(comboBoxArrayDBTypes.SelectedItem);
                }
                else
                {
                    AdaptHeaderAttributes(null);
                }
            }
            else
            {
                m_SaveHeaderAttributes = true;

                // The map can be empty, for example in the interface context when no interfaces
                // exist. In that case the header is restored instead of attempting a lookup.
                if (m_DataTypeOfBlocks.Count > 0)
                {
                    var coreObject = m_DataTypeOfBlocks[comboBoxDBType.Text];

                    AdaptHeaderAttributes(coreObject);
                }
                else
                {
                    AdaptHeaderAttributes(null);
                }
            }
        }

        /// <summary>
        /// A null argument restores the header fields the parent saved earlier. Any other argument
        /// fills author, family, version and user ID, and decides whether those fields stay
        /// editable. There are three sources. An ArrayDBTypeInfo with a library header gives fixed,
        /// read-only values. A core object gives its header attribute values, editable only when it
        /// has no type or version ID and no protection. Any other object gives version "0.1" with
        /// editable fields.
        /// </summary>
        void AdaptHeaderAttributes(object typeObject)
        {
            if (typeObject == null)
            {
                m_ParentControl.RestoreHeaderAttributes(true);
            }
            else
            {
                // Snapshots the parent's fields once before the first overwrite, so a later
                // restore brings back what the user had entered.
                if (m_SaveHeaderAttributes)
                {
                    m_ParentControl.SaveHeaderAttributes();
                    m_SaveHeaderAttributes = false;
                }

                bool inputEnabled = false;
                string author = string.Empty;
                string family = string.Empty;
                string version = string.Empty;
                string userId = string.Empty;

                // At most one of the two casts succeeds, which selects one of the three branches
                // below.
                var coreObject = typeObject as ICoreObject;
                var alreadyAccepted = typeObject as ArrayDBTypeInfo;

                if (alreadyAccepted != null)
                {
                    var header = alreadyAccepted.LibraryHeader;

                    if (header != null)
                    {
                        author = header.Author;
                        family = header.Family;
                        version = header.Version;
                        userId = header.HeaderName;
                    }
                    else
                    {
                        // An array type without a library header leaves every field empty and
                        // editable.
                        inputEnabled = true;
                    }
                }
                else if (coreObject != null)
                {
                    var headerData = coreObject.GetAttributeSet<VelvoTroHeaderData>();
                    author = headerData.HeaderAuthor;
                    family = headerData.HeaderFamily;
                    version = headerData.HeaderVersion;
                    userId = headerData.HeaderName;

                    var ct = coreObject.GetAttributeSet<ICoreTypeObjectAttributes>();
                    var ca = coreObject.GetCoreAttributes();

                    // An empty version ID or type object ID is treated as "no active instance". In
                    // that case the fields become editable only when the object carries no
                    // protection.
                    if (ct.VersionId.Equals(Guid.Empty) || ct.TypeObjectId.Equals(Guid.Empty))
                    {
                        //no active instance
                        if (ca.Protection == ProtectionMode.None)
                        {
                            // no tlib offline object or cannot delete by missing rights
                            inputEnabled = true;
                        }
                    }
                }
                else
                {
                    // Values for an object that is neither an array type nor a core object.
                    version = "0.1";
                    inputEnabled = true;
                }

                // All four header fields receive the same enabled state.
                m_ParentControl.EnableTextboxAuthor(inputEnabled, author);
                m_ParentControl.EnableTextboxFamily(inputEnabled, family);
                m_ParentControl.EnableTextboxVersion(inputEnabled, version);
                m_ParentControl.EnableTextboxUserId(inputEnabled, userId);
            }
        }

        /// <summary>
        /// OK is possible only when the selected group offers at least one language for data
        /// blocks.
        /// </summary>
        bool ITypeDetailsControl.EnableOK
        {
            get { return comboBoxLanguage.Items.Count > 0; }
        }

        /// <summary>
        /// Forwards subscriptions to the private event. NumericUpDownNumber_TextChanged raises
        /// RemoveError, and the remove accessor ignores unsubscriptions while the event has no
        /// handlers.
        /// </summary>
        event AddErrorHandler ITypeDetailsControl.AddError
        {
            add { m_AddErrorHandler += value; }
            remove
            {
                if (m_AddErrorHandler != null)
                {
                    m_AddErrorHandler -= value;
                }
            }
        }

        event RemoveErrorHanlder ITypeDetailsControl.RemoveError
        {
            add { m_RemoveErrorHandler += value; }
            remove
            {
                if (m_RemoveErrorHandler != null)
                {
                    m_RemoveErrorHandler -= value;
                }
            }
        }

        /// <summary>
        /// During disposal the base handler and the child access are skipped. Otherwise the
        /// read-only description box follows this control's background color.
        /// </summary>
        protected override void OnBackColorChanged(EventArgs e)
        {
            // Return early if we are disposing
            if (Disposing) return;

            base.OnBackColorChanged(e);
            richTextBoxContent.BackColor = BackColor;
        }

        /// <summary>
        /// Visibility changes mark wizard steps: hidden means the user went to the next page,
        /// visible means the page was opened or the user came back. The handler returns before the
        /// base call while disposing or when the parent's core object is deleted. Hiding disables
        /// the number box and flags a user-typed name. For example, if "Motor" was entered over the
        /// proposed "Data_block_1", the next show keeps "Motor" instead of proposing again.
        /// </summary>
        protected override void OnVisibleChanged(EventArgs e)
        {
            if (Disposing)
                return;

            if (m_ParentControl.IsCoreParentDeleted)
                return;

            base.OnVisibleChanged(e);

            if (!Visible) // when click next
            {
                // Definition of the Number group
                numericUpDownNumber.Enabled = false;
                // Block name
                string text = ((NewBlockControl)m_ParentControl).WantedBlockName;

                // Only a non-blank name that differs from this page's last proposal counts as a
                // manual change. The flag is then set on the parent.
                if (!string.IsNullOrWhiteSpace(text) && text != m_LastProposedName)
                {
                    ((NewBlockControl)m_ParentControl).NameManuallyChanged = true;
                }
            }
            else  // when dialog is initialized or click back
            {
                // Definition of the Number group
                if (!radioButtonAutomatic.Checked)
                {
                    // Returning to the page re-enables the number box only in manual mode. It was
                    // disabled when the page was hidden.
                    numericUpDownNumber.Enabled = true;
                }

                // Definition of the Type group
                // Block name
                if (!((NewBlockControl)m_ParentControl).NameManuallyChanged)
                {
                    ((NewBlockControl)m_ParentControl).WantedBlockName = ((NewBlockControl)m_ParentControl).OldDataBlockName;
                }

                // Remembering the name proposed now lets the next hide tell a user edit from this
                // page's own proposal.
                m_LastProposedName = ((NewBlockControl)m_ParentControl).WantedBlockName;

                if (((NewBlockControl)m_ParentControl).IsPortalView && !((NewBlockControl)m_ParentControl).PreventDBTypeUpdate)
                {
                    // In portal view the type list is rebuilt on each show, so types created
                    // meanwhile appear, unless the parent asks to keep the list.
                    FillComboBoxDbTypes();
                }
            }
        }

        /// <summary>
        /// Clears everything, then adds the groups in a fixed order, each group sorted within
        /// itself and separated from the previous one. The order is global/array DB, FBs (user,
        /// user library, system library), SFBs, then UDTs. With the second group checked, the
        /// method stops after the UDTs, leaving out system data types, FB types, and basic and
        /// additional types. Returning inside the using block still disposes the helper.
        /// </summary>
        private void FillComboBoxDbTypes()
        {
            InitializeLists();
            using (ComboBoxHelper.EnableResourceCaching(comboBoxDBType, out var comboBoxHelper))
            {
                AddGlobalAndArrayDb(comboBoxHelper);
                AddFbs(comboBoxHelper);
                AddSfbs(comboBoxHelper);
                AddUdts(comboBoxHelper);

                if (checkBoxSecondGroup.Checked)
                {
                    return;
                }
                AddSdts(comboBoxHelper);
                AddFbts(comboBoxHelper);
                AddBasicAndAdditionalTypes(comboBoxHelper);
            }
        }

        /// <summary>
        /// Basic types and additional types are merged into one sorted group behind a single
        /// separator. Both helpers skip names already in the map, so a name listed earlier is not
        /// shown twice.
        /// </summary>
        private void AddBasicAndAdditionalTypes(ComboBoxHelper comboBoxHelper)
        {
            var tupleList = new TupleList<string, ImageResource>();

            tupleList.AddRange(GetBasicTypes());
            tupleList.AddRange(GetAdditionalTypes());

            AddSeparator();
            comboBoxHelper.AddSortedRange(tupleList);
        }

        /// <summary>
        /// Must run before any Add method, because the map keys are the item texts and the
        /// separator bookkeeping starts from zero.
        /// </summary>
        private void InitializeLists()
        {
            m_ImageList.Images.Clear();
            m_DataTypeOfBlocks.Clear();
            comboBoxDBType.Items.Clear();
            comboBoxDBType.SeparatorsList.Clear();
            m_ComboBoxDbTypeItemsCount = 0;
        }

        /// <summary>
        /// Places a separator after the current last item, but only when items were added since the
        /// previous separator. For example, with two DB entries and count 0, a separator goes at
        /// index 1 and the count becomes 2. If the next group adds nothing, the count stays 2, no
        /// separator is added, and no two separators end up next to each other.
        /// </summary>
        private void AddSeparator()
        {
            if (!ElementsAreAdded)
            {
                return;
            }

            comboBoxDBType.SeparatorsList.Add(comboBoxDBType.Items.Count - 1);
            m_ComboBoxDbTypeItemsCount = comboBoxDBType.Items.Count;
        }

        /// <summary>
        /// Collects the instancable basic UDTs, system data types and FB types from the PLC library
        /// meta data, all with the same UDT icon. Names already in the map are skipped, which also
        /// removes duplicates across the three block classes.
        /// </summary>
        private TupleList<string, ImageResource> GetBasicTypes()
        {
            var imageList = new TupleList<string, ImageResource>();
            var plcLib = PLC.PlcLibrary.Meta;
            var iecplObjects = plcLib.GetInstancableBasicTypes(BlockClass.UserDataType);
            iecplObjects.AddRange(plcLib.GetInstancableBasicTypes(BlockClass.SystemDataType));
            iecplObjects.AddRange(plcLib.GetInstancableBasicTypes(BlockClass.FunctionBlockType));

            foreach (IIECPLObject iecplObject in iecplObjects)
            {
                var imageResource = new ImageResource(typeof(UserTypeData), "$this.Icon");

                string text = iecplObject.Name;

                if (!m_DataTypeOfBlocks.ContainsKey(text))
                {
                    imageList.Add(text, imageResource);
                    m_DataTypeOfBlocks.Add(text, iecplObject.CoreObject);
                }
            }

            return imageList;
        }

        /// <summary>
        /// FB types from the lookup. Library elements and the one named type excluded by
        /// GetRelevantFbts are left out, and a fixed icon is used.
        /// </summary>
        private void AddFbts(ComboBoxHelper comboBoxHelper)
        {

            var iecplObjList = PLC.Lookup.FindBlocksByAddress(BlockClass.FunctionBlockType);
            var relevantFbts = GetRelevantFbts(iecplObjList);

            var tupleList = GetTypeInfoFromBlocks(relevantFbts);

            AddTypeInfoToComboBox(comboBoxHelper, tupleList);
        }

        /// <summary>
        /// System data types that are not PLC library elements, shown with the generic type icon.
        /// </summary>
        private void AddSdts(ComboBoxHelper comboBoxHelper)
        {
            var iecplObjList = PLC.Lookup.FindBlocksByAddress(BlockClass.SystemDataType);
            var relevantSdts = GetRelevantSdts(iecplObjList);

            var tupleList = GetTypeInfoFromBlocks(relevantSdts);

            AddTypeInfoToComboBox(comboBoxHelper, tupleList);
        }

        /// <summary>
        /// System FBs pass through the same safety and global-instance filter as FBs.
        /// </summary>
        private void AddSfbs(ComboBoxHelper comboBoxHelper)
        {
            var iecplObjList = PLC.Lookup.FindBlocksByAddress(BlockClass.SystemFunctionBlock);

            var relevantFbs = GetAllowedBlocks(iecplObjList);

            var tupleList = GetTypeInfoFromSFbBlocks(relevantFbs);

            AddTypeInfoToComboBox(comboBoxHelper, tupleList);
        }

        /// <summary>
        /// UDTs form two groups: first the user's own, then user-library types. Both are filtered
        /// for accessibility, safety, library elements and forward declarations.
        /// </summary>
        private void AddUdts(ComboBoxHelper comboBoxHelper)
        {
            var iecplObjList = PLC.Lookup.FindBlocksByAddress(BlockClass.UserDataType);

            AddRelevantUdts(GetUserIecplObjects(iecplObjList), comboBoxHelper);
            AddRelevantUdts(GetUserLibraryTypes(iecplObjList), comboBoxHelper);
        }

        /// <summary>
        /// FBs form three groups: the user's own, user-library types and system-library elements.
        /// Each group is filtered by GetAllowedBlocks and gets its own separator.
        /// </summary>
        private void AddFbs(ComboBoxHelper comboBoxHelper)
        {
            var iecplObjList = PLC.Lookup.FindBlocksByAddress(BlockClass.FunctionBlock);

            AddRelevantFbs(GetUserIecplObjects(iecplObjList), comboBoxHelper);
            AddRelevantFbs(GetUserLibraryTypes(iecplObjList), comboBoxHelper);
            AddRelevantFbs(GetSystemLibraryTypes(iecplObjList), comboBoxHelper);
        }

        private void AddRelevantFbs(List<IIECPLObject> blocks, ComboBoxHelper comboBoxHelper)
        {
            var relevantFbs = GetAllowedBlocks(blocks);

            var tupleList = GetTypeInfoFromFbBlocks(relevantFbs);

            AddTypeInfoToComboBox(comboBoxHelper, tupleList);
        }

        /// <summary>
        /// Lazy filter. It runs only when GetTypeInfoFromBlocks enumerates it, and it skips null
        /// entries, PLC library elements and the FB type with the literal name shown.
        /// </summary>
        private IEnumerable<IIECPLObject> GetRelevantFbts(IEnumerable<IIECPLObject> iecplObjects)
        {
            foreach (IIECPLObject iecplObject in iecplObjects)
            {
                if (iecplObject != null && !IsPlcLibElement(iecplObject) && iecplObject.Name != "TO_AXIS_PTO")
                {
                    yield return iecplObject;
                }
            }
        }

        /// <summary>
        /// Same lazy filtering as GetRelevantFbts, but without a name exclusion.
        /// </summary>
        private IEnumerable<IIECPLObject> GetRelevantSdts(IEnumerable<IIECPLObject> iecplObjects)
        {
            foreach (IIECPLObject iecplObject in iecplObjects)
            {
                if (iecplObject != null && !IsPlcLibElement(iecplObject))
                {
                    yield return iecplObject;
                }
            }
        }

        private bool IsPlcLibElement(IIECPLObject iecplObject)
        {
            return iecplObject.Kind == BlockKind.PlcLibElement;
        }

        /// <summary>
        /// Asks every IAdditionalTypeProvider server for type names and resolves each one among the
        /// released elements of the system library. A name that cannot be found throws
        /// NotSupportedException and aborts the whole fill. The mapped core object is null when the
        /// element's concrete part is not a business-logic object.
        /// </summary>
        private TupleList<string, ImageResource> GetAdditionalTypes()
        {
            var imageList = new TupleList<string, ImageResource>();

            var serverList = CoreParent.DlcLocater().GetAllServer<IAdditionalTypeProvider>();
            foreach (var server in serverList)
            {
                var libraryTypes = new List<string>();
                libraryTypes.AddRange(server.GetAdditionalLibraryTypes(PLC));

                foreach (string text in libraryTypes)
                {
                    if (m_DataTypeOfBlocks.ContainsKey(text))
                        continue;

                    var libElement = PLC.PlcLibrary.LookupInLibrary(
                        criteria: new LookupByTypeName(text), context: new LookupContext(LookupOption.Released));

                    if (libElement == null)
                    {
                        throw new NotSupportedException($"The Lib element '{text}' can not be found in the system library");
                    }

                    var imageResource = new ImageResource(typeof(UserTypeData), "$this.Icon");

                    imageList.Add(text, imageResource);
                    m_DataTypeOfBlocks.Add(text, (libElement.ConcretePart as IBusinessLogicObject)?.CoreObject);
                }
            }

            return imageList;
        }

        /// <summary>
        /// The filter, icon lookup and combo box insertion are chained, so the filter runs when
        /// GetTypeInfoOfUdts enumerates it.
        /// </summary>
        private void AddRelevantUdts(IEnumerable<IIECPLObject> iecplObjList, ComboBoxHelper comboBoxHelper)
        {
            var relevantUdts = GetRelevantUdts(iecplObjList);

            var tupleList = GetTypeInfoOfUdts(relevantUdts);

            AddTypeInfoToComboBox(comboBoxHelper, tupleList);
        }

        /// <summary>
        /// The checkbox state is read when enumeration starts and then used for every element.
        /// </summary>
        private IEnumerable<IIECPLObject> GetRelevantUdts(IEnumerable<IIECPLObject> iecplObjects)
        {
            bool isSafetyBoxChecked = checkBoxSecondGroup.Checked;

            foreach (IIECPLObject iecplObject in iecplObjects)
            {
                if (IsRelevantUdt(iecplObject, isSafetyBoxChecked))
                {
                    yield return iecplObject;
                }
            }
        }

        /// <summary>
        /// Icons come from each object's FinalIcon property adapter, and a missing adapter throws
        /// InvalidOperationException. The key is the bare name, which matches the displayed text.
        /// </summary>
        private TupleList<string, ImageResource> GetTypeInfoOfUdts(IEnumerable<IIECPLObject> iecplObjects)
        {
            var imageList = new TupleList<string, ImageResource>();

            foreach (IIECPLObject iecplObject in iecplObjects)
            {
                var adapter = ((IBusinessLogicObject)iecplObject).CoreObject.TryGetPropertyAdapter("FinalIcon");

                if (adapter == null)
                {
                    throw new InvalidOperationException("Property adapter for final icon is null!");
                }

                var imageResource = (ImageResource)adapter.PropertyValue;

                string text = iecplObject.Name;

                imageList.Add(text, imageResource);
                m_DataTypeOfBlocks.Add(text, ((IBusinessLogicObject)iecplObject).CoreObject);
            }

            return imageList;
        }

        /// <summary>
        /// The safety state is read once per enumeration and applied to each block through
        /// IsForbiddenBlock.
        /// </summary>
        private IEnumerable<IIECPLObject> GetAllowedBlocks(IEnumerable<IIECPLObject> iecplObjList)
        {
            bool isSafetyEnabledAndChecked = IsSafetyEnabledAndChecked();

            foreach (var iecplObject in iecplObjList)
            {
                bool isForbidden = IsForbiddenBlock(iecplObject, isSafetyEnabledAndChecked);

                if (!isForbidden)
                    yield return iecplObject;
            }
        }

        /// <summary>
        /// The display text and the map key are "&lt;name&gt;  [&lt;type string&gt;&lt;number&gt;]"
        /// with two spaces. For example, if the type string is "FB", FB 5 named Motor appears as
        /// "Motor  [FB5]". Keeping text and key identical is what makes the lookups by
        /// comboBoxDBType.Text work.
        /// </summary>
        private TupleList<string, ImageResource> GetTypeInfoFromFbBlocks(IEnumerable<IIECPLObject> iecplObjects)
        {
            var imageList = new TupleList<string, ImageResource>();

            foreach (IIECPLObject iecplObject in iecplObjects)
            {
                string text = iecplObject.Name + "  [" + iecplObject.Blocktype.AsString() + iecplObject.Number + "]";

                var adapter = ((IBusinessLogicObject)iecplObject).CoreObject.TryGetPropertyAdapter("FinalIcon");

                if (adapter == null)
                {
                    throw new InvalidOperationException("Property adapter for final icon is null!");
                }

                var imageResource = (ImageResource)adapter.PropertyValue;

                imageList.Add(text, imageResource);
                m_DataTypeOfBlocks.Add(text, ((IBusinessLogicObject)iecplObject).CoreObject);
            }

            return imageList;
        }

        /// <summary>
        /// Same text format as FBs, but with a fixed SFB icon instead of the FinalIcon property.
        /// </summary>
        private TupleList<string, ImageResource> GetTypeInfoFromSFbBlocks(IEnumerable<IIECPLObject> iecplObjects)
        {
            var imageList = new TupleList<string, ImageResource>();

            foreach (IIECPLObject iecplObject in iecplObjects)
            {
                string text = iecplObject.Name + "  [" + iecplObject.Blocktype.AsString() + iecplObject.Number + "]";
                var imageResource = GetImageResource(typeof(CodeBlockData), "$this.SFB.Icon");

                imageList.Add(text, imageResource);
                m_DataTypeOfBlocks.Add(text, ((IBusinessLogicObject)iecplObject).CoreObject);
            }

            return imageList;
        }

        /// <summary>
        /// The fixed type icon and bare names are used for system data types and FB types. The name
        /// serves both as item text and as map key.
        /// </summary>
        private TupleList<string, ImageResource> GetTypeInfoFromBlocks(IEnumerable<IIECPLObject> iecplObjects)
        {
            var imageList = new TupleList<string, ImageResource>();

            foreach (IIECPLObject iecplObject in iecplObjects)
            {
                var imageResource = new ImageResource(typeof(UserTypeData), "$this.Icon");

                string text = iecplObject.Name;

                imageList.Add(text, imageResource);
                m_DataTypeOfBlocks.Add(iecplObject.Name, ((IBusinessLogicObject)iecplObject).CoreObject);
            }

            return imageList;
        }

        private static ImageResource GetImageResource(Type type, string resourceName)
        {
            return new ImageResource(type, resourceName);
        }

        /// <summary>
        /// The separator goes in before the group is added, so it ends up after the previous
        /// group's last item.
        /// </summary>
        private void AddTypeInfoToComboBox(ComboBoxHelper comboBoxHelper, TupleList<string, ImageResource> tupleList)
        {
            AddSeparator();
            comboBoxHelper.AddSortedRange(tupleList);
        }

        /// <summary>
        /// With the second group checked, only UDTs whose "FailsafeCompliant" domain property is
        /// true pass. PLC library elements never pass. A forward declaration is rejected only when
        /// the attribute is a bool set to true; a missing or non-bool attribute counts as not a
        /// forward declaration.
        /// </summary>
        private bool IsRelevantUdt(IIECPLObject iecplObject, bool isSafetyBoxChecked)
        {
            if (isSafetyBoxChecked && !IsSafetySubtype(((IBusinessLogicObject)iecplObject).CoreObject, "FailsafeCompliant"))
            {
                return false;
            }

            if (iecplObject.Kind == BlockKind.PlcLibElement)
            {
                return false;
            }

            bool? isForwardDeclaration = iecplObject.GetExpandoBlockAttribute(BlockAttribute.IsForwardDeclaration.AsString()) as bool?;

            return !(isForwardDeclaration.HasValue && isForwardDeclaration.Value);
        }

        /// <summary>
        /// A block is forbidden when the object it derives from says it is not InstanceGlobal, or
        /// when it cannot have a global instance. It is also forbidden when its first instance DB
        /// lies in the safety system IO folder. After those checks, safety decides: with the second
        /// group active only safety subtypes are allowed, otherwise safety subtypes are excluded.
        /// </summary>
        private bool IsForbiddenBlock(IIECPLObject iecplObject, bool isSafetyEnabledAndChecked)
        {
            ICoreObject discriminatorName = ((IBusinessLogicObject)iecplObject).CoreObject.GetLinkedObject(SWObjectData.IsDerivedFrom);
            var instanceCapabilities = iecplObject.GetService<IInstanceCapability>();

            if (( discriminatorName != null &&
                  discriminatorName.GetAttributeSet<IGenericInterfaceData>().InstanceGlobal == false)
                  ||
                instanceCapabilities.IsGlobalInstanceCapable() == false)
            {
                return true;
            }

            // Only the first instance DB is examined for the safety system IO property.
            if (iecplObject.InstanceDBs.Count() != 0 &&
                IsInSafetySystemIoFolder(iecplObject.InstanceDBs.First().CoreObject, "IsSafetySystemIOBlock"))
            {
                return true;
            }

            bool isFailsafeSubType = IsSafetySubtype(((IBusinessLogicObject)iecplObject).CoreObject, "IsSafetySubtype");

            if (isSafetyEnabledAndChecked && isFailsafeSubType)
            {
                return false;
            }

            if (!isSafetyEnabledAndChecked && isFailsafeSubType)
            {
                return true;
            }

            if (isSafetyEnabledAndChecked && !isFailsafeSubType)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The checkbox is enabled only when a second group was offered in Initialize, so a checked
        /// but disabled box counts as standard.
        /// </summary>
        private bool IsSafetyEnabledAndChecked()
        {
            return checkBoxSecondGroup.Checked && checkBoxSecondGroup.Enabled;
        }

        /// <summary>
        /// Entries here are accessible PLC library elements. Callers pass only FB lists, because
        /// IsAccessibleSwObject throws for other block classes.
        /// </summary>
        private List<IIECPLObject> GetSystemLibraryTypes(IEnumerable<IIECPLObject> blocks)
        {
            return blocks.Where(iecplObject =>
                {
                    return IsAccessibleSwObject(iecplObject) && iecplObject.Kind == BlockKind.PlcLibElement;
                }
            ).ToList();
        }

        /// <summary>
        /// Accessible blocks that are released library type instances or user library types.
        /// </summary>
        private List<IIECPLObject> GetUserLibraryTypes(IEnumerable<IIECPLObject> blocks)
        {
            return blocks.Where(
                    iecplObject =>
                    {
                        return IsAccessibleSwObject(iecplObject) && (
                            iecplObject.CoreObject.IsReleasedLibraryTypeInstance() ||
                            LibraryTypeHelper.IsUserLibraryType(iecplObject.CoreObject)
                        );
                    }
                )
                .ToList();
        }

        /// <summary>
        /// The complement of the two library filters: accessible blocks that are neither library
        /// instances, user library types nor PLC library elements.
        /// </summary>
        private List<IIECPLObject> GetUserIecplObjects(IEnumerable<IIECPLObject> blocks)
        {
            return blocks.Where(
                            iecplObject =>
                            {
                                return IsAccessibleSwObject(iecplObject) && 
                                    iecplObject.CoreObject.IsReleasedLibraryTypeInstance() == false &&
                                    LibraryTypeHelper.IsUserLibraryType(iecplObject.CoreObject) == false &&
                                    iecplObject.Kind != BlockKind.PlcLibElement;
                            }
                        )
                        .ToList();
        }

        /// <summary>
        /// With the second group active, only a shared DB entry is offered, carrying the group icon
        /// and no array DB. Otherwise the shared DB comes first, followed by ArrayDB when
        /// supported. Both entries are MultiLanguageStrings, and IsArrayDBSelected recognizes the
        /// array entry by its "ArrayDB" resource ID.
        /// </summary>
        private void AddGlobalAndArrayDb(ComboBoxHelper comboBoxHelper)
        {
            if (checkBoxSecondGroup.Checked && checkBoxSecondGroup.Enabled)
            {
                GroupInfoData info = IProgrammingLanguages.GetGroupInfos(PLC.ControllerTarget, BlockClass.Datablock, m_SecondGroupName);
                var localizedName = new Automation.Basics.MultiLanguageString("SharedDB", typeof(PropertiesNames));

                comboBoxHelper.AddItem(localizedName, new ImageResource(info.GroupIcon));
            }
            else
            {
                var localizedName = new Automation.Basics.MultiLanguageString("SharedDB", typeof(PropertiesNames));

                comboBoxHelper.AddItem(localizedName, new ImageResource(typeof(DataBlockData), "$this.DB.Icon"));

                if (m_ArrayDBSupported)
                {
                    localizedName = new Automation.Basics.MultiLanguageString("ArrayDB", typeof(PropertiesNames));

                    comboBoxHelper.AddItem(localizedName, new ImageResource(typeof(DataBlockData), "$this.DB.Icon"));
                }
            }

            // Select standard DB as default DB
            comboBoxDBType.SelectedIndex = 0;
        }

        /// <summary>
        /// Lists interfaces by name with their FinalIcon, which may be null. Unlike
        /// FillComboBoxDbTypes, this method does not clear the lists or add separators. The first
        /// entry is selected only if any interface was added.
        /// </summary>
        private void FillOopComboBoxDBTypes()
        {
            using (ComboBoxHelper.EnableResourceCaching(comboBoxDBType, out var comboBoxHelper))
            {
                var iecplObjList = PLC.Lookup.FindBlocksByAddress(BlockClass.Interface);

                foreach (IIECPLObject iecplObject in iecplObjList)
                {
                    object imageResource = iecplObject.CoreObject.TryGetPropertyAdapter("FinalIcon")?.PropertyValue;
                    string text = iecplObject.Name;

                    comboBoxHelper.AddItem(text, (ImageResource)imageResource);

                    m_DataTypeOfBlocks.Add(text, iecplObject.CoreObject);
                }
            }

            if (m_DataTypeOfBlocks.Count > 0)
            {
                comboBoxDBType.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Adds the accessible user types, then the basic types, then the system types. A separator
        /// follows each of the first two groups if it is not empty. For example, 3 user types and 5
        /// basic types give separators at indexes 2 and 7. The first entry becomes the default.
        /// </summary>
        private void FillComboBoxArrayDBTypes()
        {
            var arrayDBTypeProvider = new ArrayDBTypesProvider(PLC);
            var userDataTypes = arrayDBTypeProvider.RetrieveUserDataTypes(IsAccessibleSwObject);

            foreach (var userType in userDataTypes)
            {
                comboBoxArrayDBTypes.Items.Add(userType);
            }

            int countUserTypes = comboBoxArrayDBTypes.Items.Count;

            if (countUserTypes >= 1)
            {
                comboBoxArrayDBTypes.SeparatorsList.Add(countUserTypes - 1);
            }

            var basicTypes = arrayDBTypeProvider.RetrieveBasicTypes();

            foreach (var basicType in basicTypes)
            {
                comboBoxArrayDBTypes.Items.Add(basicType);
            }

            if (comboBoxArrayDBTypes.Items.Count != countUserTypes)
            {
                comboBoxArrayDBTypes.SeparatorsList.Add(comboBoxArrayDBTypes.Items.Count - 1);
            }

            var systemTypes = arrayDBTypeProvider.RetrieveSystemTypes();

            foreach (var systemType in systemTypes)
            {
                comboBoxArrayDBTypes.Items.Add(systemType);
            }

            // Select Bool as default type
            comboBoxArrayDBTypes.SelectedIndex = 0;
        }

        /// <summary>
        /// Positions the panels and description controls for four cases: optional panels shown or
        /// not, combined with array DB selected or not. All y values are scaled for DPI. When both
        /// the safety and the unit panel are present, the unit panel and everything below move down
        /// by the scaled safety panel height. With only one panel present, that offset is 0 and
        /// both panels share a y position, with only one of them visible.
        /// </summary>
        private void SetControlLocationAndSizes()
        {
            bool panelsVisible = m_SafetySupported || m_SwUnitSupported;
            var safetyPanelHeight = m_SafetySupported && m_SwUnitSupported ? panelSafety.Height.GetScaledValue() : 0;
            var isArrayDbSelected = IsArrayDBSelected();

            if (panelsVisible && isArrayDbSelected)
            {
                panelSafety.Location = new Point(panelSafety.Location.X, 219.GetScaledValue());
                panelUnitAccessibility.Location = new Point(panelUnitAccessibility.Location.X, 219.GetScaledValue() + safetyPanelHeight);
                labelDescription.Location = new Point(labelDescription.Location.X, 250.GetScaledValue() + safetyPanelHeight);
                richTextBoxContent.Location = new Point(richTextBoxContent.Location.X, 273.GetScaledValue() + safetyPanelHeight);
                richTextBoxContent.Size = new Size(richTextBoxContent.Size.Width, 18.GetScaledValue());
            }
            else if (!panelsVisible && !isArrayDbSelected)
            {
                labelDescription.Location = new Point(labelDescription.Location.X, 152.GetScaledValue());
                richTextBoxContent.Location = new Point(richTextBoxContent.Location.X, 175.GetScaledValue());
                richTextBoxContent.Size = new Size(richTextBoxContent.Size.Width, 18.GetScaledValue());
            }
            else if (panelsVisible && !isArrayDbSelected)
            {
                panelSafety.Location = new Point(panelSafety.Location.X, 146.GetScaledValue());
                panelUnitAccessibility.Location = new Point(panelUnitAccessibility.Location.X, 146.GetScaledValue() + safetyPanelHeight);
                labelDescription.Location = new Point(labelDescription.Location.X, 181.GetScaledValue() + safetyPanelHeight);
                richTextBoxContent.Location = new Point(richTextBoxContent.Location.X, 204.GetScaledValue() + safetyPanelHeight);
                richTextBoxContent.Size = new Size(richTextBoxContent.Size.Width, 18.GetScaledValue());
            }
            else if (isArrayDbSelected && !panelsVisible)
            {
                labelDescription.Location = new Point(labelDescription.Location.X, 220.GetScaledValue());
                richTextBoxContent.Location = new Point(richTextBoxContent.Location.X, 243.GetScaledValue());
                richTextBoxContent.Size = new Size(richTextBoxContent.Size.Width, 18.GetScaledValue());
            }
        }

        /// <summary>
        /// This and the following properties read through m_ParentControl, so they must not be used
        /// after Dispose has cleared it.
        /// </summary>
        private ISettingsService ISettingsService => m_ParentControl.ISettingsService;

        private IProgrammingLanguageService IProgrammingLanguages => m_ParentControl.IProgrammingLanguageService;

        private VELVOTROInfo PLC => m_ParentControl.PLC;

        private ICoreObject ControllerTarget => PLC.ControllerTarget;

        private ICoreObject CoreParent => m_ParentControl.Parent;

        internal ICallHandlingExtensionSession CallHandlingExtensionSession => m_CallHandlingExtensionSession;

        /// <summary>
        /// Returns false while the second group is active, because no array entry exists then. It
        /// also returns false when the selected item is not a MultiLanguageString, as with name
        /// items. It returns true only for the "ArrayDB" resource ID when array DBs are supported.
        /// </summary>
        private bool IsArrayDBSelected()
        {
            if (checkBoxSecondGroup.Checked && checkBoxSecondGroup.Enabled)
            {
                return false;
            }

            if (!(comboBoxDBType.SelectedItem is MultiLanguageString multiLanguageString))
            {
                return false;
            }

            if (m_ArrayDBSupported && multiLanguageString.ResourceId == "ArrayDB")
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// A picker session is created only when an extension exists, the callee is an FB or UDT,
        /// and the extension reports it as available. When the page is not in a unit, the callee
        /// also serves as the caller.
        /// </summary>
        private void AddSupervisionObjectPicker(ICoreObject callerOrCallerUnit, ICoreObject callee)
        {
            if (m_CallHandlingExtension == null || callee == null)
            {
                return; 
            }

            if (callee.GetBlockType() != BlockClass.FunctionBlock && callee.GetBlockType() != BlockClass.UserDataType)
            {
                return;
            }

            if (m_CallHandlingExtension.IsAvailable(callerOrCallerUnit ?? callee, callee) == false)
            {
                return;
            }

            m_CallHandlingExtensionSession = m_CallHandlingExtension.CreateSession(callerOrCallerUnit ?? callee, callee);

            CreateObjectPickerTextBox();
        }

        /// <summary>
        /// Drops the session so that FillNewBlockCommand sends no SessionData, and takes the hosted
        /// extension control out of this control.
        /// </summary>
        private void RemoveSupervisionObjectPicker()
        {
            m_CallHandlingExtensionSession = null;

            if (DbDialogExtensionControl != null)
            {
                foreach (Control rcControl in Controls)
                {
                    if (rcControl == DbDialogExtensionControl)
                    {
                        Controls.Remove(rcControl);
                    }
                }
            }
        }

        /// <summary>
        /// When an BRIVOBEX-based type is picked, the published checkbox is unchecked. The user may
        /// check it again.
        /// </summary>
        private void ApplySwUnitAccessibilityRestriction(ICoreObject coreObject)
        {
            // A null object (global DB, or an array type with no map entry) leaves the checkbox
            // unchanged.
            if (coreObject == null)
                return;

            var generalBlockSourceData = coreObject.GetAttributeSet<IGeneralBlockSourceData>();
            if (generalBlockSourceData.BlockLanguage.ToBlockHandlingLanguage() == ProgrammingLanguage.BRIVOBEX)
            {
                checkBoxPublished.Checked = false;
            }
        }

        /// <summary>
        /// Fetched once from the parent's service locator on first use and reused afterwards.
        /// </summary>
        private IClassifier FClassifier
        {
            get
            {
                if (m_FailsafeClassifier == null)
                    m_FailsafeClassifier = CoreParent.DlcLocater().GetCommonService<IClassifier>();

                return m_FailsafeClassifier;
            }
        }

        /// <summary>
        /// True when the type combo box has grown since the last separator.
        /// </summary>
        private bool ElementsAreAdded => comboBoxDBType.Items.Count > m_ComboBoxDbTypeItemsCount;

        /// <summary>
        /// The value is read and cast only when the classifier reports the property as present. A
        /// missing property therefore gives false.
        /// </summary>
        private bool IsSafetySubtype(ICoreObject coreObject, string propertyId)
        {
            return FClassifier.HasDomainProperty(coreObject, propertyId) == ClassifierResult.Ok && (bool)FClassifier.GetDomainPropertyValue(coreObject, propertyId);
        }

        /// <summary>
        /// Same check as IsSafetySubtype, applied to the instance DB's property.
        /// </summary>
        private bool IsInSafetySystemIoFolder(ICoreObject coreObject, string propertyId)
        {
            return FClassifier.HasDomainProperty(coreObject, propertyId) == ClassifierResult.Ok && (bool)FClassifier.GetDomainPropertyValue(coreObject, propertyId);
        }

        #region event methods

        /// <summary>
        /// Handles three cases. The global DB (index 0 in the standard context) restores the
        /// header, enables safety, hides the array panel and re-arms header saving. The array DB
        /// takes its header from the element type, disables safety and shows the array panel. Any
        /// other entry looks up its core object by text, adapts the header and applies the unit
        /// access restriction. In every case the picker is rebuilt for the selected object, and a
        /// null object only removes it.
        /// </summary>
        private void ComboBoxDBType_SelectedIndexChanged(object sender, EventArgs e)
        {
            ICoreObject selectedDataType = null;

            // Enabled again on each change. The unit restriction below only unchecks the box and
            // does not disable it.
            panelUnitAccessibility.Enabled = true;
            if (m_IsStandardBlockContext && comboBoxDBType.SelectedIndex == 0)
            {
                AdaptHeaderAttributes(null);

                if (m_SafetySupported)
                {
                    panelSafety.Enabled = true;
                }
                if (m_ArrayDBSupported)
                {
                    panelArrayDB.Visible = false;

                    // Layout is redone whenever the array panel's visibility changes, because the
                    // controls below it move.
                    SetControlLocationAndSizes();
                }

                m_SaveHeaderAttributes = true;
            }
            else if (IsArrayDBSelected())
            {
                if (comboBoxArrayDBTypes.SelectedItem != null)
                {
                    // An array element type gets a core object only when its ToString text equals
                    // a map key, for example a UDT also listed as a DB type. Otherwise
                    // selectedDataType stays null and no picker appears.
                    if (m_DataTypeOfBlocks.Keys.Contains(comboBoxArrayDBTypes.SelectedItem.ToString()))
                    {
                        selectedDataType = m_DataTypeOfBlocks[comboBoxArrayDBTypes.SelectedItem.ToString()];
                    }

                    if (((ArrayDBTypeInfo)comboBoxArrayDBTypes.SelectedItem).LibraryHeader != null)
                    {
                        AdaptHeaderAttributes(comboBoxArrayDBTypes.SelectedItem);
                    }
                    else
                    {
                        AdaptHeaderAttributes(null);
                        m_SaveHeaderAttributes = true;
                    }
                }

                if (m_SafetySupported)
                {
                    panelSafety.Enabled = false;
                }
                if (m_ArrayDBSupported)
                {
                    panelArrayDB.Visible = true;

                    SetControlLocationAndSizes();
                }
            }
            else
            {
                selectedDataType = m_DataTypeOfBlocks[comboBoxDBType.Text];

                AdaptHeaderAttributes(selectedDataType);

                if (m_SafetySupported)
                {
                    panelSafety.Enabled = true;
                }
                if (m_ArrayDBSupported)
                {
                    panelArrayDB.Visible = false;

                    SetControlLocationAndSizes();
                }

                ApplySwUnitAccessibilityRestriction(selectedDataType);
            }

            HandleSupervisionObjectPicker(selectedDataType);
        }

        /// <summary>
        /// Ignored unless the array DB entry is selected. Otherwise it updates the header from the
        /// element type's library header and rebuilds the picker, as in the array branch of
        /// ComboBoxDBType_SelectedIndexChanged.
        /// </summary>
        private void ComboBoxArrayDBTypes_SelectedIndexChanged(object sender, EventArgs e)
        {
            ICoreObject selectedDataType = null;
            if (!IsArrayDBSelected())
            {
                return;
            }

            if (comboBoxArrayDBTypes.SelectedItem != null)
            {
                m_ParentControl.HideRolloutTip();

                var arrayDBTypeInfo = (ArrayDBTypeInfo)comboBoxArrayDBTypes.SelectedItem;

                if (m_DataTypeOfBlocks.Keys.Contains(comboBoxArrayDBTypes.SelectedItem.ToString()))
                {
                    selectedDataType = m_DataTypeOfBlocks[comboBoxArrayDBTypes.SelectedItem.ToString()];
                }

                if (arrayDBTypeInfo.LibraryHeader != null)
                {
                    AdaptHeaderAttributes(comboBoxArrayDBTypes.SelectedItem);
                }
                else
                {
                    AdaptHeaderAttributes(null);
                    m_SaveHeaderAttributes = true;
                }
            }

            HandleSupervisionObjectPicker(selectedDataType);
        }

        /// <summary>
        /// Removing first keeps at most one session and one hosted control at a time. The caller is
        /// this page's unit object, or null outside a unit.
        /// </summary>
        private void HandleSupervisionObjectPicker(ICoreObject ofObject)
        {
            RemoveSupervisionObjectPicker();

            AddSupervisionObjectPicker(m_Unit?.CoreObject, ofObject);
        }

        /// <summary>
        /// Only the automatic button has this handler. Because checking the manual button unchecks
        /// the automatic one, the handler runs for both choices.
        /// </summary>
        private void RadioButtonAutomatic_CheckedChanged(object sender, EventArgs e)
        {
            if (radioButtonAutomatic.Checked)
            {
                numericUpDownNumber.Enabled = false;
            }
            else
            {
                numericUpDownNumber.Enabled = true;
            }
        }

        /// <summary>
        /// Resets the font to the theme color and shows the parent's rollout tip next to the number
        /// box.
        /// </summary>
        private void NumericUpDownNumber_Enter(object sender, EventArgs e)
        {
            numericUpDownNumber.ForeColor = ThemeManager.Instance.GetTheme().Color.Font;
            m_ParentControl.ShowRolloutTip(numericUpDownNumber, "");
        }

        private void NumericUpDownNumber_Leave(object sender, EventArgs e)
        {
            m_ParentControl.HideRolloutTip();
        }

        /// <summary>
        /// The number is validated live only in manual mode. RemoveError is raised on every change
        /// with this box as the source, and the out result about a parent error is ignored.
        /// </summary>
        private void NumericUpDownNumber_TextChanged(object sender, EventArgs e)
        {
            if (radioButtonManual.Enabled && radioButtonManual.Checked)
            {
                m_ParentControl.ValidateNumber(numericUpDownNumber, BlockClass.Datablock);
            }

            if (m_RemoveErrorHandler != null)
            {
                bool bParentError = false;
                m_RemoveErrorHandler(numericUpDownNumber, out bParentError);
            }
        }

        /// <summary>
        /// Validation is skipped while the dialog aborts and in automatic mode. ValidateNumber
        /// returns true for an invalid number, which cancels the focus change. Only a valid number
        /// is copied to m_Number for FillNewBlockCommand.
        /// </summary>
        private void NumericUpDownNumber_Validating(object sender, CancelEventArgs e)
        {
            if (m_ParentControl.IsAborting)
            {
                return;
            }
            if (radioButtonAutomatic.Enabled && radioButtonAutomatic.Checked)
            {
                return;
            }

            e.Cancel = m_ParentControl.ValidateNumber(numericUpDownNumber, BlockClass.Datablock);
            if (!e.Cancel)
            {
                m_Number = (int)numericUpDownNumber.Value;
            }
        }

        /// <summary>
        /// Searches from the current value plus one, so a click skips block numbers that are
        /// already in use. The result is written to the text box, which raises TextChanged and
        /// validation, and is also returned to the spin control.
        /// </summary>
        private string NumericUpDownNumber_Increment()
        {
            int newNumber = (int)numericUpDownNumber.Value + 1;

            m_ParentControl.HideRolloutTip();

            var nextNumber = PLC.Factory.GetNextFreeBlockNumber(BlockClass.Datablock, newNumber);

            return numericUpDownNumber.Text = nextNumber.ToString();
        }

        /// <summary>
        /// Mirror of the increment: searches downward from the current value minus one for a free
        /// number.
        /// </summary>
        private string NumericUpDownNumber_Decrement()
        {
            int newNumber = (int)numericUpDownNumber.Value - 1;

            m_ParentControl.HideRolloutTip();

            var nextNumber = PLC.Factory.GetPreviousFreeBlockNumber(BlockClass.Datablock, newNumber);

            return numericUpDownNumber.Text = nextNumber.ToString();
        }

        /// <summary>
        /// Reassigns the description text so it is shown in the newly chosen UI language.
        /// </summary>
        private void ParentControl_LanguageChanged(object sender, EventArgs e)
        {
            if (m_IsStandardBlockContext)
            {
                richTextBoxContent.MultiLanguageText = new MultiLanguageString("richTextBoxContent.Text", GetType());
            }
            else
            {
                richTextBoxContent.MultiLanguageText = new MultiLanguageString("richTextBoxContent_OOP.Text", GetType());
            }
        }

        /// <summary>
        /// Before switching groups, stores the language currently shown as the last language of the
        /// group being left. Checking stores the standard language, unchecking stores the
        /// second-group language. It then refills the type list with the new safety filters and
        /// reloads the languages of the new group. Finally it restores that group's remembered
        /// language, falling back to the first entry.
        /// </summary>
        private void CheckBoxSecondGroup_CheckedChanged(object sender, EventArgs e)
        {
            var groupName = m_StandardGroupName;

            var controllerTarget = ControllerTarget;

            if (controllerTarget != null)
            {
                if (checkBoxSecondGroup.Checked)
                {
                    groupName = m_SecondGroupName;

                    if (m_LastStandardLanguage != null)
                    {
                        m_LastStandardLanguage = (MultiLanguageString)comboBoxLanguage.Text;
                    }
                    else
                    {
                        m_LastStandardLanguage = new MultiLanguageString(comboBoxLanguage.Text);
                    }
                }
                else
                {
                    if (m_LastSecondGroupLanguage != null)
                    {
                        m_LastSecondGroupLanguage = (MultiLanguageString)comboBoxLanguage.Text;
                    }
                    else
                    {
                        m_LastSecondGroupLanguage = new MultiLanguageString(comboBoxLanguage.Text);
                    }
                }
                // Must come after the checkbox has changed, because the type fill reads
                // checkBoxSecondGroup to filter UDTs and FBs and to decide which groups to
                // include.
                FillComboBoxDbTypes();

                Siemens.Automation.Basics.MultiLanguageString[] languages = IProgrammingLanguages.GetProgrammingLanguagesByGroup(controllerTarget, BlockClass.Datablock, groupName, true);

                comboBoxLanguage.Items.Clear();
                comboBoxLanguage.Items.AddRange(languages);

                if (checkBoxSecondGroup.Checked && m_LastSecondGroupLanguage != null)
                {
                    comboBoxLanguage.SelectedItem = m_LastSecondGroupLanguage;
                }
                else if (!checkBoxSecondGroup.Checked && m_LastStandardLanguage != null)
                {
                    comboBoxLanguage.SelectedItem = m_LastStandardLanguage;
                }

                // A remembered language that is not in the new list leaves the index at -1, so the
                // first language is selected instead.
                if (comboBoxLanguage.SelectedIndex < 0)
                {
                    comboBoxLanguage.SelectedIndex = 0;
                }

            }
        }

        /// <summary>
        /// Only checked while the array DB is selected and the dialog is not aborting. The parent's
        /// result cancels the focus change.
        /// </summary>
        private void ComboBoxArrayDBTypes_Validating(object sender, CancelEventArgs e)
        {
            if (!IsArrayDBSelected())
            {
                return;
            }

            if (m_ParentControl.IsAborting)
            {
                return;
            }

            e.Cancel = m_ParentControl.ValidateComboBox(comboBoxArrayDBTypes);
        }

        /// <summary>
        /// The upper bound is checked against the selected element type's internal name, because
        /// the allowed size depends on that type.
        /// </summary>
        private void TextBoxArrayDBUpperBound_Validating(object sender, CancelEventArgs e)
        {
            if (!IsArrayDBSelected())
            {
                return;
            }

            if (m_ParentControl.IsAborting)
            {
                return;
            }

            ArrayDBTypeInfo arrayTypeInfo = (ArrayDBTypeInfo)comboBoxArrayDBTypes.SelectedItem;

            e.Cancel = m_ParentControl.ValidateArrayDBUpperLimit(textBoxArrayDBUpperBound, arrayTypeInfo.InternalName);
        }

        /// <summary>
        /// Same check as on validation, run on each keystroke for immediate feedback. The result
        /// does not block input.
        /// </summary>
        private void TextBoxArrayDBUpperBound_TextChanged(object sender, EventArgs e)
        {
            if (!IsArrayDBSelected())
            {
                return;
            }

            if (m_ParentControl.IsAborting)
            {
                return;
            }

            ArrayDBTypeInfo arrayTypeInfo = (ArrayDBTypeInfo)comboBoxArrayDBTypes.SelectedItem;

            m_ParentControl.ValidateArrayDBUpperLimit(textBoxArrayDBUpperBound, arrayTypeInfo.InternalName);
        }

        /// <summary>
        /// The extension's control is placed at a fixed, DPI-scaled position and size below the
        /// description and added as a direct child of this control.
        /// </summary>
        private void CreateObjectPickerTextBox()
        {
            DbDialogExtensionControl = m_CallHandlingExtensionSession.Control;
            DbDialogExtensionControl.Location = new Point(18.GetScaledValue(), 288.GetScaledValue());
            DbDialogExtensionControl.Size = new Size(400.GetScaledValue(), 150.GetScaledValue());

            Controls.Add(DbDialogExtensionControl);
        }

        /// <summary>
        /// Adapter overload, so ArrayDBTypesProvider can filter core objects with the same rules.
        /// </summary>
        private bool IsAccessibleSwObject(ICoreObject coreObject)
        {
            return IsAccessibleSwObject(coreObject.GetIECPLObject());
        }

        /// <summary>
        /// Throws for anything other than an FB or UDT. Elements outside any unit, or in this
        /// page's own unit (names compared case-insensitively), are accessible. An element in
        /// another unit is accessible only when this unit references that unit as an interface and
        /// the element is public. For example, in unit A, a public UDT in a referenced unit B
        /// passes, while a private one does not.
        /// </summary>
        private bool IsAccessibleSwObject(IIECPLObject iecplObject)
        {
            BlockClass blockType = iecplObject.Blocktype;

            if (blockType != BlockClass.FunctionBlock && blockType != BlockClass.UserDataType)
            {
                throw new ArgumentException("only FBs and UDTs are allowed as arguments.");
            }

            var unitCodeElement = iecplObject.UnitCodeElement;
            var unit = unitCodeElement?.Unit;

            if (unit == null)
            {
                return true;
            }

            //  Only access elements in units the element is defined in.
            if (m_Unit != null && m_Unit.Name.Equals(unit.Name, StringComparison.InvariantCultureIgnoreCase))
            {
                return true;
            }

            // Only access elements in published units. The element can only be LibraryTypeInstance published
            // If the unit which contains the element gets accessed via reference. 
            // In such case the element gets accessed qualified with the name of the unit.

            var reference = m_Unit?.ReferenceManager?.FindReference(unit.Name, SwUnitReferenceTargetType.Interface);

            if (reference != null)
            {
                if (unitCodeElement.AccessQualifier == UnitElementAccess.Public)
                {
                    return true;
                }
            }

            return false;
        }

        #endregion

        #region dispose pattern


        /// <summary>
        /// Unsubscribes from the parent, disposes the image list, tip provider and link label, and
        /// clears the parent reference. All of this happens whatever the disposing flag is, and
        /// components is disposed only when disposing is true. The control must not be used
        /// afterwards, because the parent-backed properties would then fail.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            m_ParentControl.LanguageChanged -= ParentControl_LanguageChanged;

            if (m_ImageList != null)
            {
                m_ImageList.Dispose();
                m_ImageList = null;
            }

            m_ParentControl = null;
            m_TipInfoProvider.Unregister(moreLinkLabel);
            m_TipInfoProvider.Dispose();
            moreLinkLabel.Dispose();
            moreLinkLabel = null;
            m_TipInfoProvider = null;

            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region windows designer

        /// <summary>
        /// Creates and configures all child controls and hooks the designer-level handlers for the
        /// number box, the automatic radio button, the second-group checkbox and the array
        /// controls. BeginInit and SuspendLayout at the start are paired with EndInit and
        /// ResumeLayout at the end, so layout runs once all settings are applied.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(TypeDetailsDB));
            labelNumber = new Label();
            radioButtonAutomatic = new RadioButton();
            radioButtonManual = new RadioButton();
            numericUpDownNumber = new NumericUpDown();
            labelDescription = new Label();
            comboBoxLanguage = new ComboBox();
            comboBoxDBType = new ComboBox();
            labelType = new Label();
            labelLanguage = new Label();
            richTextBoxContent = new TextBox();
            moreLinkLabel = new LinkLabel();
            panelArrayDB = new Panel();
            comboBoxArrayDBTypes = new ComboBox();
            labelArrayDBExample = new Label();
            labelArrayDBStart = new Label();
            labelArrayDBSize = new Label();
            labelArrayDBType = new Label();
            textBoxArrayDBUpperBound = new TextBox();
            panelSafety = new Panel();
            pictureBoxSecondGroup = new PictureBox();
            labelSecondGroup = new Label();
            checkBoxSecondGroup = new CheckBox();
            panelUnitAccessibility = new Panel();
            labelAccess = new Label();
            checkBoxPublished = new CheckBox();
            ((ISupportInitialize)numericUpDownNumber).BeginInit();
            ((ISupportInitialize)richTextBoxContent).BeginInit();
            panelArrayDB.SuspendLayout();
            ((ISupportInitialize)textBoxArrayDBUpperBound).BeginInit();
            panelSafety.SuspendLayout();
            ((ISupportInitialize)pictureBoxSecondGroup).BeginInit();
            panelUnitAccessibility.SuspendLayout();
            SuspendLayout();
            DpiAwarenessHelper.ApplyAutoScaleDimension(this);
            DpiAwarenessHelper.ApplyAutoScaleMode(this);
            // 
            // labelNumber
            // 
            resources.ApplyResources(this.labelNumber, "labelNumber");
            labelNumber.LabelLines = LabelLine.Two;
            labelNumber.Name = "labelNumber";
            labelNumber.SchemaType = SchemaType.None;
            labelNumber.Style = LabelStyle.Default;
            // 
            // radioButtonAutomatic
            // 
            radioButtonAutomatic.AccessibleRole = AccessibleRole.RadioButton;
            radioButtonAutomatic.AreaRectangle = new Rectangle(0, 0, 157, 21);
            radioButtonAutomatic.LabelLines = LabelLine.Two;
            resources.ApplyResources(this.radioButtonAutomatic, "radioButtonAutomatic");
            radioButtonAutomatic.Name = "radioButtonAutomatic";
            radioButtonAutomatic.TabStop = true;
            radioButtonAutomatic.CheckedChanged += RadioButtonAutomatic_CheckedChanged;
            // 
            // radioButtonManual
            // 
            radioButtonManual.AccessibleRole = AccessibleRole.RadioButton;
            radioButtonManual.AreaRectangle = new Rectangle(0, 0, 157, 21);
            radioButtonManual.LabelLines = LabelLine.Two;
            resources.ApplyResources(this.radioButtonManual, "radioButtonManual");
            radioButtonManual.Name = "radioButtonManual";
            radioButtonManual.TabStop = true;
            // 
            // numericUpDownNumber
            // 
            numericUpDownNumber.AccessibleRole = AccessibleRole.SpinButton;          
            numericUpDownNumber.DisplayContextMenu = true;
            resources.ApplyResources(this.numericUpDownNumber, "numericUpDownNumber");
            numericUpDownNumber.Name = "numericUpDownNumber";
            numericUpDownNumber.TextChanged += NumericUpDownNumber_TextChanged;
            numericUpDownNumber.Enter += NumericUpDownNumber_Enter;
            numericUpDownNumber.Leave += NumericUpDownNumber_Leave;
            numericUpDownNumber.Validating += NumericUpDownNumber_Validating;
            // 
            // labelDescription
            // 
            labelDescription.LabelLines = LabelLine.Two;
            resources.ApplyResources(this.labelDescription, "labelDescription");
            labelDescription.Name = "labelDescription";
            labelDescription.SchemaType = SchemaType.None;
            labelDescription.Style = LabelStyle.Default;
            // 
            // comboBoxLanguage
            // 
            comboBoxLanguage.AccessibleRole = AccessibleRole.DropList;
            comboBoxLanguage.ComoBoxDropDownListWidth = ComboBoxDropDownListWidth.NormalList;
            comboBoxLanguage.DisplayContextMenu = true;
            comboBoxLanguage.DropDownStyle = ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.comboBoxLanguage, "comboBoxLanguage");
            comboBoxLanguage.ItemHeight = 12.GetScaledValue();
            comboBoxLanguage.FormattingEnabled = true;
            comboBoxLanguage.ImageList = null;
            comboBoxLanguage.MouseHover = false;
            comboBoxLanguage.MultiLanguageText = null;
            comboBoxLanguage.Name = "comboBoxLanguage";
            comboBoxLanguage.PromptText = null;
            comboBoxLanguage.SeparatorsList = (List<int>)resources.GetObject("comboBoxLanguage.SeparatorsList");
            comboBoxLanguage.ShowPromptText = false;
            comboBoxLanguage.ShowUnitText = false;
            comboBoxLanguage.UnitText = null;
            // 
            // comboBoxDBType
            // 
            comboBoxDBType.AccessibleRole = AccessibleRole.DropList;
            comboBoxDBType.ComoBoxDropDownListWidth = ComboBoxDropDownListWidth.NormalList;
            comboBoxDBType.DisplayContextMenu = true;
            comboBoxDBType.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBoxDBType.FormattingEnabled = true;
            comboBoxDBType.ImageList = null;
            resources.ApplyResources(this.comboBoxDBType, "comboBoxDBType");
            comboBoxDBType.ItemHeight = 12.GetScaledValue();
            comboBoxDBType.MouseHover = false;
            comboBoxDBType.MultiLanguageText = null;
            comboBoxDBType.Name = "comboBoxDBType";
            comboBoxDBType.PromptText = null;
            comboBoxDBType.SeparatorsList = (List<int>)resources.GetObject("comboBoxDBType.SeparatorsList");
            comboBoxDBType.ShowPromptText = false;
            comboBoxDBType.ShowUnitText = false;
            comboBoxDBType.UnitText = null;
            // 
            // labelType
            // 
            resources.ApplyResources(this.labelType, "labelType");
            labelType.LabelLines = LabelLine.Two;
            labelType.Name = "labelType";
            labelType.SchemaType = SchemaType.None;
            labelType.Style = LabelStyle.Default;
            // 
            // labelLanguage
            // 
            resources.ApplyResources(this.labelLanguage, "labelLanguage");
            labelLanguage.LabelLines = LabelLine.Two;
            labelLanguage.Name = "labelLanguage";
            labelLanguage.SchemaType = SchemaType.None;
            labelLanguage.Style = LabelStyle.Default;
            // 
            // richTextBoxContent
            // 
            resources.ApplyResources(this.richTextBoxContent, "richTextBoxContent");
            richTextBoxContent.BorderWidth = new Automation.UI.Controls.NCPaintSupport.BorderWidth(0, 0, 0, 0);
            richTextBoxContent.Multiline = true;
            richTextBoxContent.WordWrap = true;
            richTextBoxContent.Name = "richTextBoxContent";
            richTextBoxContent.ReadOnly = true;
            richTextBoxContent.TabStop = false;
            // 
            // moreLinkLabel
            // 
            resources.ApplyResources(this.moreLinkLabel, "moreLinkLabel");
            moreLinkLabel.Name = "moreLinkLabel";
            moreLinkLabel.Style = LabelStyle.Default;
            moreLinkLabel.TabStop = true;
            // 
            // panelArrayDB
            // 
            panelArrayDB.Controls.Add(comboBoxArrayDBTypes);
            panelArrayDB.Controls.Add(labelArrayDBExample);
            panelArrayDB.Controls.Add(labelArrayDBStart);
            panelArrayDB.Controls.Add(labelArrayDBSize);
            panelArrayDB.Controls.Add(labelArrayDBType);
            panelArrayDB.Controls.Add(textBoxArrayDBUpperBound);
            resources.ApplyResources(this.panelArrayDB, "panelArrayDB");
            panelArrayDB.Name = "panelArrayDB";
            // 
            // comboBoxArrayDBTypes
            // 
            comboBoxArrayDBTypes.AccessibleRole = AccessibleRole.DropList;
            comboBoxArrayDBTypes.ComoBoxDropDownListWidth = ComboBoxDropDownListWidth.NormalList;
            comboBoxArrayDBTypes.DisplayContextMenu = true;
            comboBoxArrayDBTypes.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBoxArrayDBTypes.FormattingEnabled = true;
            comboBoxArrayDBTypes.ImageList = null;
            resources.ApplyResources(this.comboBoxArrayDBTypes, "comboBoxArrayDBTypes");
            comboBoxArrayDBTypes.MouseHover = false;
            comboBoxArrayDBTypes.MultiLanguageText = null;
            comboBoxArrayDBTypes.Name = "comboBoxArrayDBTypes";
            comboBoxArrayDBTypes.PromptText = null;
            comboBoxArrayDBTypes.SeparatorsList = (List<int>)resources.GetObject("comboBoxArrayDBTypes.SeparatorsList");
            comboBoxArrayDBTypes.ShowPromptText = false;
            comboBoxArrayDBTypes.ShowUnitText = false;
            comboBoxArrayDBTypes.UnitText = null;         
            comboBoxArrayDBTypes.Validating += ComboBoxArrayDBTypes_Validating;
            // 
            // labelArrayDBExample
            // 
            resources.ApplyResources(this.labelArrayDBExample, "labelArrayDBExample");
            labelArrayDBExample.LabelLines = LabelLine.Two;
            labelArrayDBExample.Name = "labelArrayDBExample";
            labelArrayDBExample.SchemaType = SchemaType.None;
            labelArrayDBExample.Style = LabelStyle.Default;
            // 
            // labelArrayDBStart
            // 
            resources.ApplyResources(this.labelArrayDBStart, "labelArrayDBStart");
            labelArrayDBStart.LabelLines = LabelLine.Two;
            labelArrayDBStart.Name = "labelArrayDBStart";
            labelArrayDBStart.SchemaType = SchemaType.None;
            labelArrayDBStart.Style = LabelStyle.Default;
            // 
            // labelArrayDBSize
            // 
            resources.ApplyResources(this.labelArrayDBSize, "labelArrayDBSize");
            labelArrayDBSize.LabelLines = LabelLine.Two;
            labelArrayDBSize.Name = "labelArrayDBSize";
            labelArrayDBSize.SchemaType = SchemaType.None;
            labelArrayDBSize.Style = LabelStyle.Default;
            // 
            // labelArrayDBType
            // 
            resources.ApplyResources(this.labelArrayDBType, "labelArrayDBType");
            labelArrayDBType.LabelLines = LabelLine.Two;
            labelArrayDBType.Name = "labelArrayDBType";
            labelArrayDBType.SchemaType = SchemaType.None;
            labelArrayDBType.Style = LabelStyle.Default;
            // 
            // textBoxArrayDBUpperBound
            // 
            resources.ApplyResources(this.textBoxArrayDBUpperBound, "textBoxArrayDBUpperBound");
            textBoxArrayDBUpperBound.ForeColor = Color.Black;
            textBoxArrayDBUpperBound.InputMode = InputMode.NumericOnly;
            textBoxArrayDBUpperBound.Maximum = new decimal(new int[] {-1,
            int.MaxValue,
            0,
            0});
            textBoxArrayDBUpperBound.Minimum = new decimal(new int[] {0,
            int.MinValue,
            0,
            -2147483648});
            textBoxArrayDBUpperBound.Name = "textBoxArrayDBUpperBound";
            textBoxArrayDBUpperBound.NumericOnly = true;
            textBoxArrayDBUpperBound.ShouldValidateValue = true;
            textBoxArrayDBUpperBound.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            textBoxArrayDBUpperBound.Validating += TextBoxArrayDBUpperBound_Validating;
            textBoxArrayDBUpperBound.TextChanged += TextBoxArrayDBUpperBound_TextChanged;
            // 
            // panelSafety
            // 
            panelSafety.Controls.Add(pictureBoxSecondGroup);
            panelSafety.Controls.Add(labelSecondGroup);
            panelSafety.Controls.Add(checkBoxSecondGroup);
            resources.ApplyResources(this.panelSafety, "panelSafety");
            panelSafety.Name = "panelSafety";
            // 
            // pictureBoxSecondGroup
            // 
            pictureBoxSecondGroup.BackColor = Color.Transparent;
            resources.ApplyResources(this.pictureBoxSecondGroup, "pictureBoxSecondGroup");
            pictureBoxSecondGroup.Name = "pictureBoxSecondGroup";
            pictureBoxSecondGroup.TabStop = false;
            // 
            // labelSecondGroup
            // 
            resources.ApplyResources(this.labelSecondGroup, "labelSecondGroup");
            labelSecondGroup.LabelLines = LabelLine.Two;
            labelSecondGroup.Name = "labelSecondGroup";
            labelSecondGroup.SchemaType = SchemaType.None;
            labelSecondGroup.Style = LabelStyle.Default;
            // 
            // checkBoxSecondGroup
            // 
            checkBoxSecondGroup.AreaRectangle = new Rectangle(0, 0, 149, 18);
            resources.ApplyResources(this.checkBoxSecondGroup, "checkBoxSecondGroup");
            checkBoxSecondGroup.LabelLines = LabelLine.Two;
            checkBoxSecondGroup.Name = "checkBoxSecondGroup";
            checkBoxSecondGroup.ReadOnly = false;
            checkBoxSecondGroup.CheckedChanged += CheckBoxSecondGroup_CheckedChanged;
            // 
            // panelUnitAccessibility
            // 
            panelUnitAccessibility.Controls.Add(labelAccess);
            panelUnitAccessibility.Controls.Add(checkBoxPublished);
            resources.ApplyResources(this.panelUnitAccessibility, "panelUnitAccessibility");
            panelUnitAccessibility.Name = "panelUnitAccessibility";
            // 
            // labelAccess
            // 
            resources.ApplyResources(this.labelAccess, "labelAccess");
            labelAccess.LabelLines = LabelLine.Two;
            labelAccess.Name = "labelAccess";
            labelAccess.SchemaType = SchemaType.None;
            labelAccess.Style = LabelStyle.Default;
            // 
            // checkBoxPublished
            // 
            checkBoxPublished.AreaRectangle = new Rectangle(0, 0, 149, 18);
            resources.ApplyResources(this.checkBoxPublished, "checkBoxPublished");
            checkBoxPublished.LabelLines = LabelLine.Two;
            checkBoxPublished.Name = "checkBoxPublished";
            checkBoxPublished.ReadOnly = false;
            // 
            // TypeDetailsDB
            // 
            Controls.Add(panelSafety);
            Controls.Add(panelUnitAccessibility);
            Controls.Add(panelArrayDB);
            Controls.Add(moreLinkLabel);
            Controls.Add(richTextBoxContent);
            Controls.Add(labelLanguage);
            Controls.Add(labelType);
            Controls.Add(comboBoxDBType);
            Controls.Add(labelNumber);
            Controls.Add(radioButtonAutomatic);
            Controls.Add(radioButtonManual);
            Controls.Add(numericUpDownNumber);
            Controls.Add(labelDescription);
            Controls.Add(comboBoxLanguage);
            Name = "TypeDetailsDB";
            resources.ApplyResources(this, "$this");
            ((ISupportInitialize)numericUpDownNumber).EndInit();
            ((ISupportInitialize)richTextBoxContent).EndInit();
            panelArrayDB.ResumeLayout(false);
            ((ISupportInitialize)textBoxArrayDBUpperBound).EndInit();
            panelSafety.ResumeLayout(false);
            panelSafety.PerformLayout();
            ((ISupportInitialize)pictureBoxSecondGroup).EndInit();
            panelUnitAccessibility.ResumeLayout(false);
            panelUnitAccessibility.PerformLayout();
            ResumeLayout(false);
        }
        #endregion
    }
}
