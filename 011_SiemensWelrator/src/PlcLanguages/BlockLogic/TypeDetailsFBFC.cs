/*
 * Provides the type-specific panel of a new-block dialog for FB and other block classes. It lets
 * the user pick a programming language, optionally from a second language group, choose automatic
 * or manual block numbering and, where software units apply, public or private access. The parent
 * IParentControl supplies settings, language services, the PLC and number validation. The
 * constructor reads unit capabilities and wires tooltips, Initialize fills the language list from
 * saved settings and proposes a free number, and FillNewBlockCommand turns the selections into
 * command arguments. SaveSettings stores language and group under FB- or FC-specific keys for the
 * next Initialize, and Closed and Dispose undo the constructor's LanguageChanged subscription.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.UI.Theming;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Implements ITypeDetailsControl for the dialog. OnVisibleChanged casts the parent to
    /// NewBlockControl, so any other IParentControl implementation fails there with an
    /// InvalidCastException.
    /// </summary>
    internal class TypeDetailsFBFC : Siemens.Automation.UI.Controls.UserControl, ITypeDetailsControl
    {
        /// <summary>
        /// Not readonly because Dispose sets it to null; every forwarding property below reads
        /// through it.
        /// </summary>
        private IParentControl m_ParentControl;
        /// <summary>
        /// Fixed at construction; it selects the FB or FC settings keys, the description text, the
        /// help link and the block class passed to numbering and language queries.
        /// </summary>
        private readonly Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass m_BlockType;
        /// <summary>
        /// Language filter from the settings. Any value other than NONE limits the combo to that
        /// one language and overrides the saved language; NONE_DEFAULT_OB also suppresses the
        /// second group.
        /// </summary>
        private readonly Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage m_ProgrammingLanguage;
        /// <summary>
        /// Holds the next free number proposed by Initialize, or the last manual number that passed
        /// validation; FillNewBlockCommand sends it only in manual mode.
        /// </summary>
        private int m_Number;
        /// <summary>
        /// True only when a unit service exists and is not the default unit; it shows the access
        /// controls, drops MNEMONIC from the list and locks numbering.
        /// </summary>
        private readonly bool m_SwUnitSupported;
        /// <summary>
        /// True when there is no unit or the unit is a safety host; it gates both the second-group
        /// controls and the use of the second group name in FillNewBlockCommand.
        /// </summary>
        private readonly bool m_ConsiderSafetySupport;

        /// <summary>
        /// Created per instance; it holds the three tooltips and the help link registered in the
        /// constructor and is disposed in Dispose.
        /// </summary>
        private Siemens.Automation.OnlineHelp.ITipInfoProvider m_TipInfoProvider = Siemens.Automation.OnlineHelp.TipInfoProviderFactory.Create();

        /// <summary>
        /// Initializes a new instance of the <see cref="TypeDetailsFBFC"/> class.
        /// </summary>
        public TypeDetailsFBFC(IParentControl parentControl, Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass blockType, ITypeDetailsSettings settings)
        {
            // Must be assigned first, because CoreParent on the next statement reads through
            // m_ParentControl.
            this.m_ParentControl = parentControl;

            Siemens.Welrator.Lang.ProgUnit.DOLInternal.ISplSwUnit unit =
                                                                 Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions.CoreExtensionFacade.Instance
                                                                 .GetUnitService<Siemens.Welrator.Lang.ProgUnit.DOLInternal.ISplSwUnit>
                                                                 (this.CoreParent.GetBaseUnitData());
            // The unit flags are worked out before InitializeComponent and are not changed later.
            this.m_SwUnitSupported = unit != null && !unit.IsDefaultUnit;
            this.m_ConsiderSafetySupport = unit == null || unit.IsSafetyHost();

            // Controls exist only after InitializeComponent, so every control access below must
            // follow it.
            this.InitializeComponent();
            Siemens.Welrator.PlcLanguages.BlockEditorFrame.UIHelper.ApplyFix(this.Controls);

            this.m_ProgrammingLanguage = settings.BlockLanguageFilter;

            // Each label takes a language-dependent text looked up by resource key on this type,
            // replacing the text applied from the designer resources.
            this.labelDescription.MultiLanguageText = new Siemens.Automation.Basics.MultiLanguageString("labelDescription.Text", this.GetType());
            this.labelLanguage.MultiLanguageText = new Siemens.Automation.Basics.MultiLanguageString("labelLanguage.Text", this.GetType());
            this.labelNumber.MultiLanguageText = new Siemens.Automation.Basics.MultiLanguageString("labelNumber.Text", this.GetType());
            this.moreLinkLabel.MultiLanguageText = new Siemens.Automation.Basics.MultiLanguageString("moreLinkLabel.Text", this.GetType());
            this.radioButtonAutomatic.MultiLanguageText = new Siemens.Automation.Basics.MultiLanguageString("radioButtonAutomatic.Text", this.GetType());
            this.radioButtonManual.MultiLanguageText = new Siemens.Automation.Basics.MultiLanguageString("radioButtonManual.Text", this.GetType());
            this.richTextBoxContent.MultiLanguageText = new Siemens.Automation.Basics.MultiLanguageString("richTextBoxContent.Text", this.GetType());
            this.labelAccess.MultiLanguageText = new Siemens.Automation.Basics.MultiLanguageString("labelAccess.Text", this.GetType());
            this.checkBoxPublished.MultiLanguageText = new Siemens.Automation.Basics.MultiLanguageString("checkBoxPublished.Text", this.GetType());

            // The three tooltips share the same setup: text from the menu service resources, an
            // empty second string, drawn south of the cursor, width 0 and a help ID. SetToolTip
            // attaches each one to its control.
            Siemens.Automation.UI.Controls.ToolTipInfo radioButtonAutomaticToolTipInfo = new Siemens.Automation.UI.Controls.ToolTipInfo(
                new Siemens.Automation.Basics.MultiLanguageString("radioButtonAutomaticTT", "Siemens.Welrator.Lang.BlockLogic", "Siemens.Welrator.PlcLanguages.BlockLogic.MenuService"),
                new Siemens.Automation.Basics.MultiLanguageString(""));
            radioButtonAutomaticToolTipInfo.ToolTipDrawPosition = Siemens.Automation.UI.Controls.ToolTipCursorRelativePosition.South;
            radioButtonAutomaticToolTipInfo.ToolTipWidth = 0;
            radioButtonAutomaticToolTipInfo.HelpID
            = "oh-hlp:CTPLC/4002";
            radioButtonAutomaticToolTipInfo.SetToolTip(this.radioButtonAutomatic);

            Siemens.Automation.UI.Controls.ToolTipInfo radioButtonManualToolTipInfo = new Siemens.Automation.UI.Controls.ToolTipInfo(
                new Siemens.Automation.Basics.MultiLanguageString("radioButtonManualTT", "Siemens.Welrator.Lang.BlockLogic", "Siemens.Welrator.PlcLanguages.BlockLogic.MenuService"),
                new Siemens.Automation.Basics.MultiLanguageString(""));
            radioButtonManualToolTipInfo.ToolTipDrawPosition = Siemens.Automation.UI.Controls.ToolTipCursorRelativePosition.South;
            radioButtonManualToolTipInfo.ToolTipWidth = 0;
            radioButtonManualToolTipInfo.HelpID
            = "oh-hlp:CTPLC/4001";
            radioButtonManualToolTipInfo.SetToolTip(this.radioButtonManual);

            Siemens.Automation.UI.Controls.ToolTipInfo checkBoxPublishedToolTipInfo = new Siemens.Automation.UI.Controls.ToolTipInfo(
                new Siemens.Automation.Basics.MultiLanguageString("UnitAccess", "Siemens.Welrator.Lang.BlockLogic", "Siemens.Welrator.PlcLanguages.BlockLogic.MenuService"),
                new Siemens.Automation.Basics.MultiLanguageString(""));
            checkBoxPublishedToolTipInfo.ToolTipDrawPosition = Siemens.Automation.UI.Controls.ToolTipCursorRelativePosition.South;
            checkBoxPublishedToolTipInfo.ToolTipWidth = 0;
            checkBoxPublishedToolTipInfo.HelpID
            = "oh-hlp:CTUnits/2";
            checkBoxPublishedToolTipInfo.SetToolTip(this.checkBoxPublished);
            
            // Registering with the tip provider is what links the tooltips' help IDs to it; only
            // moreLinkLabel is unregistered explicitly in Dispose.
            this.m_TipInfoProvider.Register(radioButtonAutomaticToolTipInfo);
            this.m_TipInfoProvider.Register(radioButtonManualToolTipInfo);
            this.m_TipInfoProvider.Register(checkBoxPublishedToolTipInfo);

            this.m_BlockType = blockType;

            // Closed and Dispose remove this handler; without that the parent would keep this
            // control alive and call it after it is gone.
            parentControl.LanguageChanged += new EventHandler(this.ParentControl_LanguageChanged);

            // Only the FB class gets the first help target; every other block class gets the
            // second.
            if (this.m_BlockType == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.FB)
            {
                this.moreLinkLabel.LinkLabelData = "oh-hlp:ProgPLCBasics/12";
            }
            else
            {
                this.moreLinkLabel.LinkLabelData = "oh-hlp:ProgPLCBasics/13";
            }
            this.m_TipInfoProvider.Register(this.moreLinkLabel);

            // Increment is zero, so built-in stepping changes nothing; the arrows step through the
            // callbacks added in Initialize. The int bounds keep the (int) casts of Value in
            // range, and MaxLength 9 limits typed input to nine characters.
            this.numericUpDownNumber.MultipleIncrementValue = false;
            this.numericUpDownNumber.Increment = decimal.Zero;
            this.numericUpDownNumber.Minimum = int.MinValue;
            this.numericUpDownNumber.Maximum = int.MaxValue;
            this.numericUpDownNumber.MaxLength = 9;
        }

        /// <summary>
        /// These four properties forward to the parent control, so they work only while
        /// m_ParentControl is set; Dispose sets it to null.
        /// </summary>
        private Siemens.Automation.CommonServices.SettingsService.ISettingsService ISettingsService
        {
            get
            {
                return m_ParentControl.ISettingsService;
            }
        }

        private IProgrammingLanguageService IProgrammingLanguages
        {
            get
            {
                return m_ParentControl.IProgrammingLanguageService;
            }
        }

        private Siemens.Automation.ObjectFrame.ICoreObject CoreParent
        {
            get
            {
                return m_ParentControl.Parent;
            }
        }

        private VELVOTROInfo PLC
        {
            get
            {
                return m_ParentControl.PLC;
            }
        }

        /// <summary>
        /// Backing events for ITypeDetailsControl.AddError and RemoveError, filled through the
        /// explicit accessors below; m_RemoveErrorHandler is raised from
        /// numericUpDownNumber_TextChanged.
        /// </summary>
        private event AddErrorHandler m_AddErrorHandler;
        private event RemoveErrorHanlder m_RemoveErrorHandler;

        /// <summary>
        /// Handles the CheckedChanged event of the initializeOnRestartRadioButton.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">A <see cref="EventArgs"/> instance that contains the event data.</param>
        private void radioButtonAutomatic_CheckedChanged(object sender, EventArgs e)
        {
            // Only the automatic button is wired to this handler, so the number box follows its
            // state in both directions: disabled in automatic mode and enabled otherwise.
            if (this.radioButtonAutomatic.Checked == true)
            {
                this.numericUpDownNumber.Enabled = false;
            }
            else
            {
                this.numericUpDownNumber.Enabled = true;
            }
        }

        /// <summary>
        /// Handles the GotFocus event of the numericUpDownNumber control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">A <see cref="EventArgs"/> instance that contains the event data.</param>
        private void numericUpDownNumber_Enter(object sender, EventArgs e)
        {
            // Each time the box gets focus its text color goes back to the current theme's font
            // color, so any other color set on it earlier is dropped.
            this.numericUpDownNumber.ForeColor = ThemeManager.Instance.GetTheme().Color.Font;
            this.m_ParentControl.ShowRolloutTip(this.numericUpDownNumber, "");
        }

        /// <summary>
        /// Handles the Leave event of the numericUpDownNumber control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">A <see cref="EventArgs"/> instance that contains the event data.</param>
        private void numericUpDownNumber_Leave(object sender, EventArgs e)
        {
            this.m_ParentControl.HideRolloutTip();
        }

        /// <summary>
        /// Handles the TextChanged event of the numericUpDownNumber control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">A <see cref="EventArgs"/> instance that contains the event data.</param>
        private void numericUpDownNumber_TextChanged(object sender, EventArgs e)
        {
            // Live validation runs only when manual numbering is both enabled and selected; in
            // automatic mode the typed text is never checked.
            if (this.radioButtonManual.Enabled == true && this.radioButtonManual.Checked == true)
            {
                this.m_ParentControl.ValidateNumber(this.numericUpDownNumber, this.m_BlockType);
            }
            // Every text change then asks the subscribers to drop errors recorded for this box;
            // the out flag they return is not used.
            if (this.m_RemoveErrorHandler != null)
            {
                bool deletedErrors = false;
                this.m_RemoveErrorHandler(this.numericUpDownNumber, out deletedErrors);
            }
        }

        /// <summary>
        /// Handles the Validating event of the numericUpDownNumber control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">A <see cref="System.ComponentModel.CancelEventArgs"/> instance that contains the event data.</param>
        private void numericUpDownNumber_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            //Do not check the block number in case the current block creation is cancelled.
            if (this.m_ParentControl.IsAborting)
            {
                return;
            }

            // In automatic mode the number is not needed, because FillNewBlockCommand sends -1, so
            // validation is skipped.
            if (this.radioButtonAutomatic.Enabled == true && this.radioButtonAutomatic.Checked == true)
            {
                return;
            }

            // ValidateNumber returning true cancels validation, which keeps focus in the box. Only
            // a number that passes is copied into m_Number.
            e.Cancel = this.m_ParentControl.ValidateNumber(this.numericUpDownNumber, this.m_BlockType);
            if (!e.Cancel)
            {
                this.m_Number = (int)this.numericUpDownNumber.Value;
            }
        }

        /// <summary>
        /// Up-arrow callback. For a shown value of 5 the factory is asked for the next free number
        /// starting at 6, and its answer becomes both the box text and the return value.
        /// </summary>
        private string numericUpDownNumber_Increment()
        {
            int currentValue = (int)this.numericUpDownNumber.Value + 1;
            this.m_ParentControl.HideRolloutTip();
            int nextFreeNumber = this.PLC.Factory.GetNextFreeBlockNumber(this.m_BlockType, currentValue);
            return this.numericUpDownNumber.Text = nextFreeNumber.ToString();
        }

        /// <summary>
        /// Down-arrow callback, the mirror of the increment: for a shown value of 5 the factory
        /// looks for the previous free number starting at 4.
        /// </summary>
        private string numericUpDownNumber_Decrement()
        {
            int currentValue = (int)this.numericUpDownNumber.Value - 1;
            this.m_ParentControl.HideRolloutTip();
            int nextFreeNumber = this.PLC.Factory.GetPreviousFreeBlockNumber(this.m_BlockType, currentValue);
            return this.numericUpDownNumber.Text = nextFreeNumber.ToString();
        }


        #region Asks of ITypeDetailsControl

        void ITypeDetailsControl.Initialize()
        {
            // Hooks the arrow buttons to the free-number lookups; Closed removes them again.
            this.numericUpDownNumber.AddUpDownCallbacks(numericUpDownNumber_Increment, numericUpDownNumber_Decrement);
            
            // Checking the automatic button raises its CheckedChanged handler, which disables the
            // number box.
            this.radioButtonAutomatic.Checked = true;

            if (this.m_BlockType == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.FB)
            {
                this.richTextBoxContent.Text = BlockLogicResource.GetMenuString("FB_DESCRIPTION_TEXT");
            }
            else
            {
                this.richTextBoxContent.Text = BlockLogicResource.GetMenuString("FC_DESCRIPTION_TEXT");
            }

            Siemens.Automation.ObjectFrame.ICoreObject controller = this.PLC.ControllerTarget;
            // Without a controller target nothing below runs: the language list stays empty, so
            // EnableOK is false, and no number is proposed.
            if (controller != null)
            {
              Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage lastUsedLanguage = Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage.NONE;
              string groupName = m_StandardGroupName;

              string[] groups = this.IProgrammingLanguages.GetProgrammingLanguageGroupNames(controller, this.m_BlockType);
              // Only a standard group and at most one second group are handled, so more than two
              // group names end initialization with an exception.
              if (groups.Length > 2)
              {
                throw new BlockLogicException("Error in type details FBFC: To many groups in compiler description. Currently are only two supported.");
              }
              try
              {
                // This BlockLogicException is not caught by the catch below, so the finally block
                // still builds the language list before the exception leaves Initialize.
                if (this.PLC.PlcScope == PlcScope.None)
                {
                  throw new BlockLogicException("Unable to handle empty controller target family string");
                }

                if (this.m_BlockType == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.FB)
                {
                  // Language and group from the last block of the same class that was saved by
                  // SaveSettings.
                  lastUsedLanguage = (Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage)this.ISettingsService.GetValue<int>("BlockLogic/Language/Welrator-PlcLanguages-LastFBLanguage");
                  groupName = this.ISettingsService.GetValue<string>("BlockLogic/Language/Welrator-PlcLanguages-LastFBGroup");
                }
                else
                {
                  lastUsedLanguage = (Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage)this.ISettingsService.GetValue<int>("BlockLogic/Language/Welrator-PlcLanguages-LastFCLanguage");
                  groupName = this.ISettingsService.GetValue<string>("BlockLogic/Language/Welrator-PlcLanguages-LastFCGroup");
                }

                // A language filter from the settings takes priority over the saved language, but
                // the saved group is kept.
                if (this.m_ProgrammingLanguage != Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage.NONE)
                {
                  lastUsedLanguage = this.m_ProgrammingLanguage;
                }
              }
              catch (Siemens.Automation.CommonServices.SettingsService.SettingsServiceException)
              {
                // Missing or unreadable settings fall back to no preferred language in the
                // standard group.
                lastUsedLanguage = Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage.NONE;
                groupName = m_StandardGroupName;
              }
              finally
              {
                bool groupIsSafety = false;
                // The second group is looked for only when there are exactly two groups and the
                // filter is not NONE_DEFAULT_OB; otherwise groupIsSafety stays false.
                if (groups.Length == 2 && this.m_ProgrammingLanguage != Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage.NONE_DEFAULT_OB)
                {
                  foreach (string group in groups)
                  {
                    if (group != m_StandardGroupName)
                    {
                      //Set safety groupname always to complete groupname stored by the compiler.
                      //In case last used group is cleared still the second group will be the safety
                      this.m_SecondGroupName = group;
                      // A saved group name that matches neither the standard group nor the current
                      // second group is stale and is replaced by the standard group.
                      if (groupName != m_StandardGroupName && groupName != group)
                      {
                        groupName = m_StandardGroupName;
                      }

                      // Both branches break, so only the first non-standard group is looked at,
                      // and it counts as the second group only if it is visible for this
                      // controller and block class.
                      if (!this.IProgrammingLanguages.IsGroupVisible(controller, this.m_BlockType, group))
                      {
                        break;
                      }
                      else
                      {
                        groupIsSafety = true;
                        break;          //do not underestimate this break; safety group has to be the first one.
                      }
                    }
                  }
                }

                // The second-group controls start hidden and are shown only when the group info
                // below supplies both a name and an info text.
                this.checkBoxSecondGroup.Hide();
                this.labelSecondGroup.Hide();
                this.pictureBoxSecondGroup.Hide();
                if (groupIsSafety && this.m_ConsiderSafetySupport)
                {
                  GroupInfoData groupInfo = this.IProgrammingLanguages.GetGroupInfos(controller, this.m_BlockType, this.m_SecondGroupName);
                  if (groupInfo.Name   != null && groupInfo.Info    != null &&
                      !string.IsNullOrEmpty(groupInfo.Name.ToString()) &&
                      !string.IsNullOrEmpty(groupInfo.Info.ToString()))
                    {
                        this.labelSecondGroup.Visible = true;
                        this.checkBoxSecondGroup.Visible = true;
                      this.checkBoxSecondGroup.Enabled = true;
                      this.labelSecondGroup.MultiLanguageText = groupInfo.Name;
                      this.checkBoxSecondGroup.MultiLanguageText = groupInfo.Info;

                      // A tooltip is attached only when the group supplies one; the cascaded part
                      // is added when it is present and not empty.
                      if (groupInfo.Tooltip != null && !string.IsNullOrEmpty(groupInfo.Tooltip.ToString()))
                      {
                        if (groupInfo.CascadedTooltip == null || string.IsNullOrEmpty(groupInfo.CascadedTooltip.ToString()))
                        {
                          Siemens.Automation.UI.Controls.ToolTipInfo toolTipInfo = new Siemens.Automation.UI.Controls.ToolTipInfo(groupInfo.Tooltip, (Siemens.Automation.Basics.FormattedText.Model.TipInfo)null);
                          toolTipInfo.ToolTipDrawPosition = Siemens.Automation.UI.Controls.ToolTipCursorRelativePosition.South;
                          toolTipInfo.ToolTipWidth = 0;
                          toolTipInfo.SetToolTip(this.checkBoxSecondGroup);
                        }
                        else
                        {
                          Siemens.Automation.UI.Controls.ToolTipInfo toolTipInfo = new Siemens.Automation.UI.Controls.ToolTipInfo(groupInfo.Tooltip, groupInfo.CascadedTooltip);
                          toolTipInfo.ToolTipDrawPosition = Siemens.Automation.UI.Controls.ToolTipCursorRelativePosition.South;
                          toolTipInfo.ToolTipWidth = 0;
                          toolTipInfo.SetToolTip(this.checkBoxSecondGroup);
                        }
                      }
                      if (groupInfo.GroupIcon != null)
                      {
                        this.pictureBoxSecondGroup.Visible = true;
                        this.pictureBoxSecondGroup.Image = groupInfo.GroupIcon.ToBitmap();
                      }
                    }
                }
                else
                {
                  // When the second group cannot be used, the language list always comes from the
                  // standard group, whatever group was saved.
                  groupName = m_StandardGroupName;
                }

                Siemens.Automation.Basics.MultiLanguageString[] items = this.IProgrammingLanguages.GetProgrammingLanguagesByGroup(controller, this.m_BlockType, groupName, true);
                // With software units, the MNEMONIC entry of the current group is removed from the
                // list by comparing each item with that language's string.
                if (this.m_SwUnitSupported)
                {
                  IList<Siemens.Automation.Basics.MultiLanguageString> cleanList = new List<Siemens.Automation.Basics.MultiLanguageString>();
                  foreach (Siemens.Automation.Basics.MultiLanguageString language in items)
                  {
                    if (!Object.Equals(language, this.IProgrammingLanguages.GetProgrammingLanguageString(controller, Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage.MNEMONIC, groupName)))
                    {
                      cleanList.Add(language);
                    }
                  }
                  items = cleanList.ToArray();
                }

                // A language filter reduces the combo to exactly one entry, the filtered language
                // in the chosen group.
                if (this.m_ProgrammingLanguage != Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage.NONE)
                {
                  items = new Siemens.Automation.Basics.MultiLanguageString[] { this.IProgrammingLanguages.GetProgrammingLanguageString(controller, this.m_ProgrammingLanguage, groupName) };
                }
                    this.comboBoxLanguage.Items.Clear();
                    this.comboBoxLanguage.Items.AddRange(items);


                  // If this changes the check state, the CheckedChanged handler wired in
                  // InitializeComponent reloads the combo for that group before the saved language
                  // is selected.
                  if (lastUsedLanguage != Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage.NONE)
                  {
                    if (groupName == m_StandardGroupName)
                    {
                      this.checkBoxSecondGroup.Checked = false;
                    }
                    else
                    {
                      this.checkBoxSecondGroup.Checked = true;
                    }
                    this.comboBoxLanguage.SelectedItem = this.IProgrammingLanguages.GetProgrammingLanguageString(controller, lastUsedLanguage, groupName);

                    //Safe guard for stale group names
                    if (this.comboBoxLanguage.SelectedIndex < 0)
                    {
                      Siemens.Automation.Basics.MultiLanguageString languageString    = this.IProgrammingLanguages.GetProgrammingLanguageString(controller, Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage.LAD, m_StandardGroupName);
                      this.comboBoxLanguage.SelectedItem = languageString;
                      if (this.comboBoxLanguage.SelectedIndex < 0)
                      {
                        this.comboBoxLanguage.SelectedIndex = 0;
                      }
                    }
                  }
                  else if (this.comboBoxLanguage.Items.Count > 0)
                  {
                    this.comboBoxLanguage.SelectedIndex = 0;
                  }
                  // With software units the numbering controls are locked. Automatic numbering
                  // stays checked, so the block number is always sent as -1.
                  if (this.m_SwUnitSupported)
                  {
                    this.radioButtonAutomatic.Enabled = false;
                    this.radioButtonManual.Enabled = false;
                    this.numericUpDownNumber.Enabled = false;
                  }

                  // The shown second-group row takes vertical space, so the controls beneath it
                  // move down by the label height plus 2; a label 13 pixels high moves them 15
                  // pixels.
                  if (groupIsSafety && this.m_ConsiderSafetySupport)
                  {
                    int offset = this.labelSecondGroup.Height + 2;
                    this.labelAccess.Location = new System.Drawing.Point(this.labelAccess.Location.X, this.labelAccess.Location.Y + offset);
                    this.checkBoxPublished.Location = new System.Drawing.Point(this.checkBoxPublished.Location.X, this.checkBoxPublished.Location.Y + offset);
                    this.labelDescription.Location = new System.Drawing.Point(this.labelDescription.Location.X, this.labelDescription.Location.Y + offset);
                    this.richTextBoxContent.Location = new System.Drawing.Point(this.richTextBoxContent.Location.X, this.richTextBoxContent.Location.Y + offset);
                  }

                  this.labelAccess.Visible = this.m_SwUnitSupported;
                  this.checkBoxPublished.Visible = this.m_SwUnitSupported;
                  // The access check box stays disabled when the saved language is
                  // NONE_DEFAULT_OB. comboBoxLanguage_SelectionChangeCommitted updates it after
                  // the user picks a language.
                  this.checkBoxPublished.Enabled = this.m_SwUnitSupported && lastUsedLanguage != Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage.NONE_DEFAULT_OB;
              }

              // The proposed number is the first free number starting at 1; it is written into the
              // box as text.
              this.m_Number = this.PLC.Factory.GetNextFreeBlockNumber(this.m_BlockType, 1);
              this.numericUpDownNumber.Text = this.m_Number.ToString();
            }
        }

        void ITypeDetailsControl.Closed()
        {
            // Removing a new delegate works because delegates compare equal when they have the
            // same target and method.
            this.m_ParentControl.LanguageChanged -= new EventHandler(this.ParentControl_LanguageChanged);

            this.numericUpDownNumber.RemoveUpDownCallbacks();
        }

        /// <summary>
        /// Creation is never blocked by this panel; the number is checked in the Validating handler
        /// instead.
        /// </summary>
        bool ITypeDetailsControl.CanCreate()
        {
            return true;
        }

        void ITypeDetailsControl.SaveSettings()
        {
            // save settings
            if (this.comboBoxLanguage.SelectedItem == null)
            {
                return;
            }

            Siemens.Automation.Basics.MultiLanguageString currentSelection = (Siemens.Automation.Basics.MultiLanguageString)this.comboBoxLanguage.SelectedItem;
            string groupName = m_StandardGroupName;
            // The group is taken from the check box alone, and the language is mapped back to its
            // enum value within that group before it is stored as an int.
            if (this.checkBoxSecondGroup.Checked)
            {
              groupName = this.m_SecondGroupName;
            }
            int lastUsedLanguage = (int)IProgrammingLanguages.GetProgrammingLanguage(this.PLC.ControllerTarget, currentSelection, groupName);
            if (this.m_BlockType == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.FB)
            {
              this.ISettingsService.SetValue<int>("BlockLogic/Language/Welrator-PlcLanguages-LastFBLanguage", lastUsedLanguage);
              this.ISettingsService.SetValue<string>("BlockLogic/Language/Welrator-PlcLanguages-LastFBGroup", groupName);
            }
            else
            {
              this.ISettingsService.SetValue<int>("BlockLogic/Language/Welrator-PlcLanguages-LastFCLanguage", lastUsedLanguage);
              this.ISettingsService.SetValue<string>("BlockLogic/Language/Welrator-PlcLanguages-LastFCGroup", groupName);
            }
        }

        bool ITypeDetailsControl.FillNewBlockCommand(Siemens.Automation.CommonServices.ICommand cmdNewBlock)
        {
            // Arguments are added by name to the command. Type, Number, Language and TypePostfix
            // are added on every call; Published is added only when software units are supported.
            cmdNewBlock.Arguments.Add("Type", this.m_BlockType);

            // -1 asks for automatic number assignment; otherwise the last validated manual number
            // in m_Number is sent.
            if (this.radioButtonAutomatic.Checked == true)
            {
                // user wants automatical choose for block number
                cmdNewBlock.Arguments.Add("Number", -1);
            }
            else
            {
                // use entered in by user
                cmdNewBlock.Arguments.Add("Number", this.m_Number);
            }

            if (this.m_SwUnitSupported)
            {
                cmdNewBlock.Arguments.Add("Published", this.checkBoxPublished.Checked ? Siemens.Automation.DomainModel.UnitElementAccess.PUBLIC_ACCESS : Siemens.Automation.DomainModel.UnitElementAccess.PRIVATE_ACCESS);
            }

            Siemens.Automation.Basics.MultiLanguageString currentSelection = (Siemens.Automation.Basics.MultiLanguageString)this.comboBoxLanguage.SelectedItem;
            string groupName = m_StandardGroupName;
            // The second group counts only when safety support applies; otherwise the selection is
            // resolved in the standard group.
            if (this.checkBoxSecondGroup.Checked && this.m_ConsiderSafetySupport)
            {
              groupName = this.m_SecondGroupName;
            }
            cmdNewBlock.Arguments.Add("Language", this.IProgrammingLanguages.GetProgrammingLanguage(this.PLC.ControllerTarget, currentSelection, groupName));
            cmdNewBlock.Arguments.Add("TypePostfix", this.IProgrammingLanguages.GetBlockTypePostfix(this.PLC.ControllerTarget, this.m_BlockType, currentSelection, groupName));
            return true;
        }

        void ITypeDetailsControl.UpdateHeaderAttributes()
        {
            this.m_ParentControl.RestoreHeaderAttributes(true);
        }

        bool ITypeDetailsControl.EnableOK
        {
            get
            {
                // OK is allowed as soon as the language list has at least one entry, whether or
                // not one is selected.
                if (this.comboBoxLanguage.Items.Count > 0)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Explicit accessors forward subscriptions to the private events declared above.
        /// </summary>
        event Siemens.Welrator.PlcLanguages.BlockLogic.AddErrorHandler ITypeDetailsControl.AddError
        {
            add
            {
                this.m_AddErrorHandler += value;
            }

            remove
            {
                if (this.m_AddErrorHandler != null)
                {
                    this.m_AddErrorHandler -= value;
                }
            }
        }

        event Siemens.Welrator.PlcLanguages.BlockLogic.RemoveErrorHanlder ITypeDetailsControl.RemoveError
        {
            add
            {
                this.m_RemoveErrorHandler += value;
            }

            remove
            {
                if (this.m_RemoveErrorHandler != null)
                {
                    this.m_RemoveErrorHandler -= value;
                }
            }
        }

        #endregion

        /// <remarks>
        /// To be visible means:
        ///     To be active and in the front (for procedural control in a tab control).
        ///     To see that control. If suspended it is active but is not visible on the screen.
        /// </remarks>
        protected override void OnVisibleChanged(EventArgs e)
        {
            // Returns before calling the base class while the control is being disposed or the
            // parent's core object is deleted.
            if (this.Disposing == true) return;
            if (this.m_ParentControl.IsCoreParentDeleted == true) return;

            base.OnVisibleChanged(e);

            // On hiding, the number box is disabled. If the parent's wanted name is not blank and
            // differs from the name last proposed while shown, the user is taken to have typed it.
            // For example, proposed "Block_1" followed by a typed "Motor" sets
            // NameManuallyChanged.
            if (this.Visible == false)
            {
                this.numericUpDownNumber.Enabled = false;
                string wantedName = ((NewBlockControl)(object)this.m_ParentControl).WantedBlockName;
                //if name is not equal to our code proposal allow user to enter code block name manually by overwriting the one generated in NewBlockControl
                if (!string.IsNullOrWhiteSpace(wantedName) && wantedName != this.m_LastProposedName)
                {
                  ((NewBlockControl)(object)this.m_ParentControl).NameManuallyChanged = true;
                }
            }
            else
            {
                // On showing, the number box is enabled again only in manual mode.
                if (this.radioButtonAutomatic.Checked == false)
                {
                    this.numericUpDownNumber.Enabled = true;
                }

                // Until the user has changed the name, each showing restores the parent's old code
                // block name. That name is then remembered as the proposal for the comparison made
                // on hiding.
                if (!((NewBlockControl)(object)this.m_ParentControl).NameManuallyChanged)
                {
                  ((NewBlockControl)(object)this.m_ParentControl).WantedBlockName = ((NewBlockControl)(object)this.m_ParentControl).OldCodeBlockName;
                }
                this.m_LastProposedName = ((NewBlockControl)(object)this.m_ParentControl).WantedBlockName;
            }
        }

        protected override void OnBackColorChanged(EventArgs e)
        {
            if (this.Disposing == true) return;
            base.OnBackColorChanged(e);
            // Keeps the read-only description box in the same background color as the panel.
            this.richTextBoxContent.BackColor = this.BackColor;
        }

        private void ParentControl_LanguageChanged(object sender, System.EventArgs e)
        {
            // A language change reloads the description box from its resource key on this type.
            this.richTextBoxContent.MultiLanguageText = new Siemens.Automation.Basics.MultiLanguageString("richTextBoxContent.Text", this.GetType());
        }

        /// <summary>
        /// SelectionChangeCommitted is raised for selections made by the user, not for those set in
        /// code, so Initialize's own selection does not pass through here.
        /// </summary>
        private void comboBoxLanguage_SelectionChangeCommitted(object sender, EventArgs e)
        {
            this.checkBoxPublished.Enabled = true;
            // The access box is enabled again first, then locked and cleared when the chosen
            // language resolves to NONE_DEFAULT_OB in the standard group.
            if (this.IProgrammingLanguages.GetProgrammingLanguage(this.CoreParent.GetTarget(), (Siemens.Automation.Basics.MultiLanguageString)this.comboBoxLanguage.SelectedItem, m_StandardGroupName) == Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage.NONE_DEFAULT_OB)
            {
                this.checkBoxPublished.Checked = false;
                this.checkBoxPublished.Enabled = false;
            }
        }

        /// <summary>
        /// The last language text shown for each group, so switching the second-group check box
        /// back and forth restores the previous choice.
        /// </summary>
        Siemens.Automation.Basics.MultiLanguageString m_LastStandardLanguage;
        Siemens.Automation.Basics.MultiLanguageString m_LastSecondGroupLanguage;
        private string m_LastProposedName = string.Empty;
        /// <summary>
        /// Default name, replaced in Initialize by the group name that the language service
        /// reports.
        /// </summary>
        private string m_SecondGroupName = "Failsafe";
        /// <summary>
        /// Group names are compared with this name to tell the standard group from the second
        /// group.
        /// </summary>
        private static string m_StandardGroupName = "Standard";

        /// <summary>
        /// Before reloading, the combo still shows the group being left: checking stores the
        /// standard group's language text and unchecking stores the second group's.
        /// </summary>
        private void checkBoxSecondGroup_CheckedChanged(object sender, EventArgs e)
        {
          string groupName = m_StandardGroupName;
          Siemens.Automation.ObjectFrame.ICoreObject controller = this.PLC.ControllerTarget;
          if (controller != null)
          {
            if (this.checkBoxSecondGroup.Checked)
            {
              groupName = this.m_SecondGroupName;

              if (this.m_LastStandardLanguage != null)
              {
                this.m_LastStandardLanguage = (Siemens.Automation.Basics.MultiLanguageString)this.comboBoxLanguage.Text;
              }
              else
              {
                this.m_LastStandardLanguage = new Siemens.Automation.Basics.MultiLanguageString(this.comboBoxLanguage.Text);
              }
            }
            else
            {
              if (this.m_LastSecondGroupLanguage != null)
              {
                this.m_LastSecondGroupLanguage = (Siemens.Automation.Basics.MultiLanguageString)this.comboBoxLanguage.Text;
              }
              else
              {
                this.m_LastSecondGroupLanguage = new Siemens.Automation.Basics.MultiLanguageString(this.comboBoxLanguage.Text);
              }
            }

            // The combo is refilled with every language of the newly selected group; the MNEMONIC
            // removal and the language filter used in Initialize are not applied here.
            Siemens.Automation.Basics.MultiLanguageString[] items = this.IProgrammingLanguages.GetProgrammingLanguagesByGroup(controller, this.m_BlockType, groupName, true); ;
            this.comboBoxLanguage.Items.Clear();
            this.comboBoxLanguage.Items.AddRange(items);

            // The remembered language of the new group is reselected when there is one.
            if (this.checkBoxSecondGroup.Checked && this.m_LastSecondGroupLanguage != null)
            {
              this.comboBoxLanguage.SelectedItem = this.m_LastSecondGroupLanguage;
            }
            else if (!this.checkBoxSecondGroup.Checked && this.m_LastStandardLanguage != null)
            {
              this.comboBoxLanguage.SelectedItem = this.m_LastStandardLanguage;
            }

            // Same fallback as in Initialize: LAD from the standard group, then the first entry.
            if (this.comboBoxLanguage.SelectedIndex < 0)
            {
              Siemens.Automation.Basics.MultiLanguageString languageString = this.IProgrammingLanguages.GetProgrammingLanguageString(controller, Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage.LAD, m_StandardGroupName);
              this.comboBoxLanguage.SelectedItem = languageString;
              if (this.comboBoxLanguage.SelectedIndex < 0)
              {
                this.comboBoxLanguage.SelectedIndex = 0;
              }
            }
          }
        }

        protected override void Dispose(bool disposing)
        {
            // Runs whether or not disposing is true; after this, the forwarding properties can no
            // longer be used.
            m_ParentControl.LanguageChanged -= new EventHandler(this.ParentControl_LanguageChanged);
            m_ParentControl = null;

            // The link label is unregistered before its provider is disposed, and then both are
            // released.
            m_TipInfoProvider.Unregister(this.moreLinkLabel);
            m_TipInfoProvider.Dispose();
            moreLinkLabel.Dispose();
            moreLinkLabel = null;
            m_TipInfoProvider = null;

            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Builds and lays out the child controls from the resources and wires the event handlers
        /// used above: SelectionChangeCommitted, CheckedChanged, TextChanged, Enter, Leave and
        /// Validating.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TypeDetailsFBFC));
            this.comboBoxLanguage = new Siemens.Automation.UI.Controls.ComboBox();
            this.labelNumber = new Siemens.Automation.UI.Controls.Label();
            this.radioButtonAutomatic = new Siemens.Automation.UI.Controls.RadioButton();
            this.radioButtonManual = new Siemens.Automation.UI.Controls.RadioButton();
            this.numericUpDownNumber = new Siemens.Automation.UI.Controls.NumericUpDown();
            this.labelDescription = new Siemens.Automation.UI.Controls.Label();
            this.labelLanguage = new Siemens.Automation.UI.Controls.Label();
            this.richTextBoxContent = new Siemens.Automation.UI.Controls.TextBox();
            this.moreLinkLabel = new Siemens.Automation.UI.Controls.LinkLabel();
            this.checkBoxSecondGroup = new Siemens.Automation.UI.Controls.CheckBox();
            this.labelSecondGroup = new Siemens.Automation.UI.Controls.Label();
            this.pictureBoxSecondGroup = new System.Windows.Forms.PictureBox();
            this.labelAccess = new Siemens.Automation.UI.Controls.Label();
            this.checkBoxPublished = new Siemens.Automation.UI.Controls.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownNumber)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxSecondGroup)).BeginInit();
            this.SuspendLayout();
            Siemens.Automation.UI.Dpi.DpiAwarenessHelper.ApplyAutoScaleDimension(this);
            Siemens.Automation.UI.Dpi.DpiAwarenessHelper.ApplyAutoScaleMode(this);
            // 
            // comboBoxLanguage
            // 
            this.comboBoxLanguage.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxLanguage.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxLanguage, "comboBoxLanguage");
            this.comboBoxLanguage.ItemHeight = Siemens.Automation.UI.Dpi.DpiAwarenessHelper.GetScaledValue(12);
            this.comboBoxLanguage.Name = "comboBoxLanguage";
            this.comboBoxLanguage.SeparatorsList = ((System.Collections.Generic.List<int>)(resources.GetObject("comboBoxLanguage.SeparatorsList")));
            this.comboBoxLanguage.SelectionChangeCommitted += new System.EventHandler(this.comboBoxLanguage_SelectionChangeCommitted);
            // 
            // labelNumber
            // 
            resources.ApplyResources(this.labelNumber, "labelNumber");
            this.labelNumber.Name = "labelNumber";
            // 
            // radioButtonAutomatic
            // 
            this.radioButtonAutomatic.AccessibleRole = System.Windows.Forms.AccessibleRole.RadioButton;
            this.radioButtonAutomatic.AreaRectangle = new System.Drawing.Rectangle(0, 0, 211, 21);
            resources.ApplyResources(this.radioButtonAutomatic, "radioButtonAutomatic");
            this.radioButtonAutomatic.Name = "radioButtonAutomatic";
            this.radioButtonAutomatic.CheckedChanged += new System.EventHandler(this.radioButtonAutomatic_CheckedChanged);
            // 
            // radioButtonManual
            // 
            this.radioButtonManual.AccessibleRole = System.Windows.Forms.AccessibleRole.RadioButton;
            this.radioButtonManual.AreaRectangle = new System.Drawing.Rectangle(0, 0, 211, 21);
            resources.ApplyResources(this.radioButtonManual, "radioButtonManual");
            this.radioButtonManual.Name = "radioButtonManual";
            // 
            // numericUpDownNumber
            // 
            this.numericUpDownNumber.AccessibleRole = System.Windows.Forms.AccessibleRole.SpinButton;
            this.numericUpDownNumber.DisplayContextMenu = false;
            resources.ApplyResources(this.numericUpDownNumber, "numericUpDownNumber");
            this.numericUpDownNumber.Name = "numericUpDownNumber";
            this.numericUpDownNumber.TextChanged += new System.EventHandler(this.numericUpDownNumber_TextChanged);
            this.numericUpDownNumber.Enter += new System.EventHandler(this.numericUpDownNumber_Enter);
            this.numericUpDownNumber.Leave += new System.EventHandler(this.numericUpDownNumber_Leave);
            this.numericUpDownNumber.Validating += new System.ComponentModel.CancelEventHandler(this.numericUpDownNumber_Validating);
            // 
            // labelDescription
            // 
            resources.ApplyResources(this.labelDescription, "labelDescription");
            this.labelDescription.Name = "labelDescription";
            // 
            // labelLanguage
            // 
            resources.ApplyResources(this.labelLanguage, "labelLanguage");
            this.labelLanguage.Name = "labelLanguage";
            // 
            // richTextBoxContent
            // 
            resources.ApplyResources(this.richTextBoxContent, "richTextBoxContent");
            this.richTextBoxContent.BorderWidth = new Siemens.Automation.UI.Controls.NCPaintSupport.BorderWidth(0, 0, 0, 0);
            this.richTextBoxContent.Multiline = true;
            this.richTextBoxContent.WordWrap = true;
            this.richTextBoxContent.Name = "richTextBoxContent";
            this.richTextBoxContent.ReadOnly = true;
            this.richTextBoxContent.TabStop = false;
            // 
            // moreLinkLabel
            // 
            resources.ApplyResources(this.moreLinkLabel, "moreLinkLabel");
            this.moreLinkLabel.Name = "moreLinkLabel";
            this.moreLinkLabel.TabStop = true;
            // 
            // checkBoxSecondGroup
            // 
            this.checkBoxSecondGroup.AreaRectangle = new System.Drawing.Rectangle(0, 0, 150, 19);
            resources.ApplyResources(this.checkBoxSecondGroup, "checkBoxSecondGroup");
            this.checkBoxSecondGroup.Name = "checkBoxSecondGroup";
            this.checkBoxSecondGroup.CheckedChanged += new System.EventHandler(this.checkBoxSecondGroup_CheckedChanged);
            // 
            // labelSecondGroup
            // 
            resources.ApplyResources(this.labelSecondGroup, "labelSecondGroup");
            this.labelSecondGroup.Name = "labelSecondGroup";
            // 
            // pictureBoxSecondGroup
            // 
            this.pictureBoxSecondGroup.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.pictureBoxSecondGroup, "pictureBoxSecondGroup");
            this.pictureBoxSecondGroup.Name = "pictureBoxSecondGroup";
            // 
            // labelAccess
            // 
            resources.ApplyResources(this.labelAccess, "labelAccess");
            this.labelAccess.Name = "labelAccess";
            // 
            // checkBoxPublished
            // 
            this.checkBoxPublished.AreaRectangle = new System.Drawing.Rectangle(0, 0, 150, 19);
            resources.ApplyResources(this.checkBoxPublished, "checkBoxPublished");
            this.checkBoxPublished.Name = "checkBoxPublished";
            // 
            // TypeDetailsFBFC
            // 
            this.Controls.Add(this.pictureBoxSecondGroup);
            this.Controls.Add(this.labelSecondGroup);
            this.Controls.Add(this.checkBoxSecondGroup);
            this.Controls.Add(this.moreLinkLabel);
            this.Controls.Add(this.richTextBoxContent);
            this.Controls.Add(this.labelLanguage);
            this.Controls.Add(this.labelDescription);
            this.Controls.Add(this.labelNumber);
            this.Controls.Add(this.radioButtonAutomatic);
            this.Controls.Add(this.radioButtonManual);
            this.Controls.Add(this.numericUpDownNumber);
            this.Controls.Add(this.comboBoxLanguage);
            this.Controls.Add(this.labelAccess);
            this.Controls.Add(this.checkBoxPublished);
            this.Name = "TypeDetailsFBFC";
            resources.ApplyResources(this, "$this");
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownNumber)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxSecondGroup)).EndInit();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Container for designer components; Dispose disposes it only when it is not null.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private Siemens.Automation.UI.Controls.ComboBox comboBoxLanguage;
        private Siemens.Automation.UI.Controls.RadioButton radioButtonAutomatic;
        private Siemens.Automation.UI.Controls.RadioButton radioButtonManual;
        private Siemens.Automation.UI.Controls.NumericUpDown numericUpDownNumber;
        private Siemens.Automation.UI.Controls.Label labelDescription;
        private Siemens.Automation.UI.Controls.Label labelLanguage;
        private Siemens.Automation.UI.Controls.Label labelNumber;
        private Siemens.Automation.UI.Controls.TextBox richTextBoxContent;
        private Siemens.Automation.UI.Controls.LinkLabel moreLinkLabel;
        private Siemens.Automation.UI.Controls.CheckBox checkBoxSecondGroup;
        private Siemens.Automation.UI.Controls.Label labelSecondGroup;
        private System.Windows.Forms.PictureBox pictureBoxSecondGroup;
        private Siemens.Automation.UI.Controls.Label labelAccess;
        private Siemens.Automation.UI.Controls.CheckBox checkBoxPublished;
        #endregion
    }
}
