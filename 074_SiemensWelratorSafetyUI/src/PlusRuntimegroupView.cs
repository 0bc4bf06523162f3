/*
 * Extends RuntimegroupBaseView with inputs for a FOB block's name, event subtype, cycle time,
 * phase shift and priority, placed in the base view's caller group. The base view's initialization
 * hooks, overridden here, create and position the controls, fill the subtype combo, load defaults
 * from m_RtgValues and wire the events. The selected subtype then decides which time and priority
 * inputs are enabled, which priority bounds and block number ranges apply, and which defaults are
 * restored. Text-change and leave events rerun the validators, which report through IndicateError
 * and TipProvider. ValidateChildren checks every field in a fixed order, and GetCommandArguments
 * adds the FOB values to the base command arguments.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame.NameService;
using Siemens.Automation.UI.Controls;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Tia;
using Siemens.Welrator.Safety.UI.Controls;
using Constant = Siemens.Welrator.Safety.UI.Constant;
using S7Resources = Siemens.Welrator.Safety.UI.Resources.Global;

// ReSharper disable once CheckNamespace
namespace Siemens.Welrator.Safety.UI
{
  internal sealed class PlusRuntimegroupView : RuntimegroupBaseView, IRuntimegroupView
  {
    #region Class members

    /// <summary>
    /// FOB controls: created in InitializeComponentViews, given handlers in
    /// InitializeEventingViews, and unhooked and disposed in Dispose.
    /// </summary>
    private Siemens.Automation.UI.Controls.TextBox m_FobNameTextBox;
    private Siemens.Automation.UI.Controls.Label m_FobCycleTimeLabel;
    private Siemens.Automation.UI.Controls.TextBox m_FobCycletimeControl;
    private Siemens.Automation.UI.Controls.Label m_FobPhaseShiftLabel;
    private Siemens.Automation.UI.Controls.TextBox m_FobPhaseshiftControl;
    private Siemens.Automation.UI.Controls.Label m_FobPriorityLabel;
    private Siemens.Automation.UI.Controls.NumericUpDown m_FobPriorityTextBox;

    private const int DefaultCycleTime = 100000;

    private const int DefaultPriority = 1;

    #endregion

    #region Constructors

    /// <summary>
    /// No other constructor is declared, so code outside the class cannot create an instance with
    /// new.
    /// </summary>
    private PlusRuntimegroupView()
    {
    }

    #endregion

    #region Properties

    private int Priority
    {
      // A fixed default of 0 is passed for the priority, so with that value ValidateFobPriority
      // rejects it for every subtype whose minimum is above 0.
      get { return RtgViewController.GetIntValFromGuiCntrl(m_FobPriorityTextBox.Text, 0); }
      set { RtgViewController.SetIntToNumeric(m_FobPriorityTextBox, value); }
    }

    private int CycleTime
    {
      get
      {
        // For cyclic interrupts the text holds the ConvertToMillisecond form of the value, so the
        // default is converted the same way and the result is converted back below. For the other
        // subtypes SetFobControl fills the box with a "not available" text instead, and the
        // default is used as it is.
        int cycleTime = RtgViewController.GetIntValFromGuiCntrl(m_FobCycletimeControl.Text, IsCyclicInterrupt ? ConvertToMillisecond(m_RtgValues.FobCycleTimeDefault) : m_RtgValues.FobCycleTimeDefault);
        
        if (IsCyclicInterrupt)
          cycleTime = ConvertToMicrosecond(cycleTime);

        return cycleTime;
      }

      set
      {
        // The setter takes the value in the getter's units and shows its ConvertToMillisecond
        // form, so writing FobCycleTimeDefault and reading it back gives the same number for
        // cyclic interrupts.
        m_FobCycletimeControl.Text = ConvertToMillisecond(value).ToString();
      }
    }

    private int PhaseShift
    {
      get
      {
        // Unlike CycleTime, the result here goes through ConvertToMicrosecond for every subtype,
        // whether it came from the text or from FobPhaseShiftDefault.
        int phaseShift = RtgViewController.GetIntValFromGuiCntrl(m_FobPhaseshiftControl.Text, m_RtgValues.FobPhaseShiftDefault);

        phaseShift = ConvertToMicrosecond(phaseShift);
        return phaseShift;
      }

      set
      {
        m_FobPhaseshiftControl.Text = ConvertToMillisecond(value).ToString();
      }
    }

    private string OBSubType
    {
      get
      {
        // A null selection, for example an empty combo, falls back to FobSubtypeDefault, so the
        // Is* properties below still get a subtype string.
        ComboBoxItem<string> selected = m_CallerTypeCombo.SelectedItem as ComboBoxItem<string>;

        return selected == null ? m_RtgValues.FobSubtypeDefault : selected.Object;
      }

      set
      {
        // With no items yet there is nothing to select, so the call has no effect;
        // InitializeCallerTypeCombobox must fill the combo first.
        if (m_CallerTypeCombo.Items.Count <= 0)
          return;

        // Depends on the item order built in InitializeCallerTypeCombobox: 0 program cycle, 1
        // cyclic interrupt, 2 synchronous cycle. Any other string, null included, selects index 0.
        m_CallerTypeCombo.SelectedIndex = value == "OB.CyclicInterrupt" ? 1 : value == "OB.SynchronousCycle" ? 2 : 0;
      }
    }

    private bool IsProgramCycle
    {
      get
      {
        return OBSubType == "OB.ProgramCycle";
      }
    }

    private bool IsCyclicInterrupt
    {
      get
      {
        return OBSubType == "OB.CyclicInterrupt";
      }
    }

    private bool IsSynchronousCycle
    {
      get
      {
        return OBSubType == "OB.SynchronousCycle";
      }
    }

    private int MinimumPriority
    {
      get
      {
        // A program-cycle FOB has a fixed priority: minimum and maximum are both 1, matching the 1
        // that SetPriority writes and the disabled priority box.
        if (IsProgramCycle)
          return 1;

        if (IsCyclicInterrupt)
          return m_RtgValues.FobPriorityMinimum;

        // Every subtype other than program cycle and cyclic interrupt, including an unrecognized
        // one, gets the synchronous-cycle bounds.
        return m_RtgValues.FobPrioritySynchronousMinimum;
      }
    }

    private int MaximumPriority
    {
      get
      {
        if (IsProgramCycle)
          return 1;

        if (IsCyclicInterrupt)
          return m_RtgValues.FobPriorityMaximum;

        return m_RtgValues.FobPrioritySynchronousMaximum;
      }
    }

    #endregion

    #region Methods

    #region Public methods

    /// <summary>
    /// The || chain stops at the first failing check, so only that field shows its rolled-out error
    /// and later fields are not checked. Changing the order changes which error the user sees
    /// first.
    /// </summary>
    bool IRuntimegroupView.ValidateChildren()
    {
      if (
        !ValidateRuntimegroupName(true) ||
        !ValidateCallerName(true) ||
        !ValidateCallerNumber(true) ||
        !ValidateMainSafetyName(true) ||
        !ValidateMainSafetyNumber(true) ||
        !ValidateMainSafetyIdbName(true) ||
        !ValidateIdbNumber(true) ||
        !ValidateFobCycletime(true) ||
        !ValidateFobPhaseshift(true) ||
        !ValidateFobPriority(true)
        )
        return false;
        
        return true;
    }

    #endregion

    public NameObjectCollection GetCommandArguments()
    {
      // The four FOB entries are added to the collection the base view builds. CycleTime and
      // PhaseShift are read through their getters, so they carry the converted values, or the
      // defaults when their boxes are disabled.
      NameObjectCollection commandArguments = NewRtgCommandArguments();

      commandArguments.Add("OBSubType", OBSubType);
      commandArguments.Add("CycleTime", CycleTime);
      commandArguments.Add("PhaseShift", PhaseShift);
      commandArguments.Add("Priority", Priority);

      return commandArguments;
    }

    #region Viewinit functions

    protected override void Dispose(bool disposing)
    {
      // Handlers are removed before each control is disposed. The null checks cover a view
      // disposed before InitializeComponentViews created the controls.
      if (disposing)
      {
        if (m_FobNameTextBox != null)
        {
          m_FobNameTextBox.Leave -= OnFobNameLeave;
          m_FobNameTextBox.TextChanged -= OnFobNameTextChanged;
          m_FobNameTextBox.Enter -= OnFobNameEnter;
          m_FobNameTextBox.Dispose();
        }

        if (m_FobCycleTimeLabel != null)
          m_FobCycleTimeLabel.Dispose();

        if (m_FobCycletimeControl != null)
        {
          m_FobCycletimeControl.TextChanged -= OnFobCycletimeTextChanged;
          m_FobCycletimeControl.Enter -= OnFobCycletimeEnter;
          m_FobCycletimeControl.Dispose();
        }

        if (m_FobPhaseshiftControl != null)
        {
          m_FobPhaseshiftControl.TextChanged -= OnFobPhaseshiftTextChanged;
          m_FobPhaseshiftControl.Enter -= OnFobPhaseshiftEnter;
          m_FobPhaseshiftControl.Dispose();
        }

        if (m_FobPriorityLabel != null)
          m_FobPriorityLabel.Dispose();

        if (m_FobPriorityTextBox != null)
        {
          m_FobPriorityTextBox.TextChanged -= OnFobPriorityTextChanged;
          m_FobPriorityTextBox.Enter -= OnFobPriorityEnter;
          m_FobPriorityTextBox.Dispose();
        }
      }

      base.Dispose(disposing);
    }

    protected override bool OnAttach()
    {
      return base.OnAttach();
    }

    protected override void InitializeComponentViews()
    {
      // The base call must come first, because the lines below use members such as m_CallerGroup,
      // m_CallerTypeCombo and the description labels.
      base.InitializeComponentViews();

      // Instantiate FOB components
      m_FobNameTextBox = new Siemens.Automation.UI.Controls.TextBox();
      m_FobCycleTimeLabel = new Siemens.Automation.UI.Controls.Label();
      m_FobCycletimeControl = new Siemens.Automation.UI.Controls.TextBox();
      m_FobPhaseShiftLabel = new Siemens.Automation.UI.Controls.Label();
      m_FobPhaseshiftControl = new Siemens.Automation.UI.Controls.TextBox();
      m_FobPriorityLabel = new Siemens.Automation.UI.Controls.Label();
      m_FobPriorityTextBox = new Siemens.Automation.UI.Controls.NumericUpDown();

      // m_CallerGroup
      m_CallerGroup.Controls.Add(m_FobNameTextBox);
      m_CallerGroup.Controls.Add(m_FobCycleTimeLabel);
      m_CallerGroup.Controls.Add(m_FobCycletimeControl);
      m_CallerGroup.Controls.Add(m_FobPhaseShiftLabel);
      m_CallerGroup.Controls.Add(m_FobPhaseshiftControl);
      m_CallerGroup.Controls.Add(m_FobPriorityLabel);
      m_CallerGroup.Controls.Add(m_FobPriorityTextBox);
      // Only the width is fixed here; the height comes from the base view's CallerGroupSize.
      m_CallerGroup.Size = new System.Drawing.Size(312, CallerGroupSize);
      m_CallerGroup.MultiLanguageText = new MultiLanguageString("HeadingFob", typeof(PlusRuntimegroupView));

      // groupBox1
      m_CallerGc.Image = S7Resources.ICO_Fob.ToBitmap();

      // label2
      m_DescriptionHeaderLabel.Location = new System.Drawing.Point(12, 415);

      // label9
      m_DescriptionLabel.Location = new System.Drawing.Point(12, 435);
      m_DescriptionLabel.SetMultiLanguageText(new MultiLanguageString("MsgDescription", typeof(PlusRuntimegroupView)));

      // label11
      m_LabelIdbDescription.Location = new System.Drawing.Point(m_DescriptionLabel.Location.X, m_DescriptionLabel.Location.Y + m_DescriptionLabel.Height);

      m_CallerTypeLabel.MultiLanguageText = new MultiLanguageString("FobSubtypeLabel", typeof(PlusRuntimegroupView));

      // InitializeCallerTypeCombobox must run before InitializeBlViews writes OBSubType, since the
      // setter does nothing while the combo is empty.
      InitializeCallerTypeCombobox();
      InitializeFObNameTextbox();
      InitializeFObCycleTimeLabel();
      InitializeFobCycleTimeControl();
      InitializeFobPhaseShiftLabel();
      InitializeFobPhaseshiftControl();
      InitializeFobPriorityLabel();
      InitializeFobPriorityTextbox();

      //TabIndex
      m_FobNameTextBox.TabIndex = 1;
      m_CallerTypeCombo.TabIndex = 2;
      m_CallerNumberNumeric.TabIndex = 3;
      m_CallerManualRadioButton.TabIndex = 4;
      m_CallerAutomaticRadioButton.TabIndex = 5;
      m_FobCycletimeControl.TabIndex = 6;
      m_FobPhaseshiftControl.TabIndex = 7;
      m_FobPriorityTextBox.TabIndex = 8;
      m_MsNameCombo_NotEdit.TabIndex = 9;
      // Both main-safety name combos get tab index 9.
      m_MsNameCombo_Edit.TabIndex = 9;
      m_MsTypeControl.TabIndex = 10;
      m_MsNumberNumeric.TabIndex = 11;
      m_MainSafetyManualRadioButton.TabIndex = 12;
      m_MainSafetyAutomaticRadioButton.TabIndex = 13;
      Name = GetType().Name;
      Size = new System.Drawing.Size(790, 660);
      // ResumeLayout(false) resumes layout without forcing an immediate layout pass; the groups
      // are laid out later in InitializeGuiViews.
      ResumeLayout(false);
    }

    private void InitializeFobPriorityTextbox()
    {
      m_FobPriorityTextBox.DisplayContextMenu = true;
      m_FobPriorityTextBox.Location = new System.Drawing.Point(106, 209);
      m_FobPriorityTextBox.Name = "m_FobPriorityTextBox";
      m_FobPriorityTextBox.AccessibleName = "m_Acc_FobPriorityTextBox";
      m_FobPriorityTextBox.ShouldValidateValue = true;
      m_FobPriorityTextBox.ShowPromptText = false;
      m_FobPriorityTextBox.ShowUnitText = false;
      m_FobPriorityTextBox.Size = new System.Drawing.Size(192, 18);
      m_FobPriorityTextBox.TabStop = true;
      // MaxLength 5 fits the widest allowed value, 99999. This 0 to 99999 range only limits what
      // can be typed; the subtype-dependent range is enforced by ValidateFobPriority.
      m_FobPriorityTextBox.MaxLength = 5;
      m_FobPriorityTextBox.Minimum = 0;
      m_FobPriorityTextBox.Maximum = 99999;
      m_FobPriorityTextBox.TextInput = true;
    }

    private void InitializeFobPriorityLabel()
    {
      m_FobPriorityLabel.LabelLines = LabelLine.TwoLines;
      m_FobPriorityLabel.Location = new System.Drawing.Point(13, 209);
      m_FobPriorityLabel.MultiLanguageText = new MultiLanguageString("MsgFobPriority", typeof(PlusRuntimegroupView));
      m_FobPriorityLabel.Name = "m_FobPriorityLabel";
      m_FobPriorityLabel.Size = new System.Drawing.Size(87, 18);
      m_FobPriorityLabel.TabStop = false;
      m_FobPriorityLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
    }

    private void InitializeFobPhaseshiftControl()
    {
      m_FobPhaseshiftControl.DisplayContextMenu = true;
      m_FobPhaseshiftControl.Location = new System.Drawing.Point(106, 185);
      m_FobPhaseshiftControl.Name = "m_FobPhaseShiftTextBox";
      m_FobPhaseshiftControl.AccessibleName = "m_Acc_FobPhaseShiftTextBox";
      m_FobPhaseshiftControl.ShouldValidateValue = true;
      m_FobPhaseshiftControl.ShowPromptText = false;
      // The unit text is filled in InitializeGuiViews from m_RtgValues.TimeUnit. MaxLength and the
      // minimum and maximum limits are also set there, because they depend on those values.
      m_FobPhaseshiftControl.ShowUnitText = true;
      m_FobPhaseshiftControl.Size = new System.Drawing.Size(192, 18);
      m_FobPhaseshiftControl.NumericOnly = true;
      m_FobPhaseshiftControl.TabStop = true;
      m_FobPhaseshiftControl.InputMode = InputMode.IntegerInput;
    }

    private void InitializeFobPhaseShiftLabel()
    {
      m_FobPhaseShiftLabel.LabelLines = LabelLine.TwoLines;
      m_FobPhaseShiftLabel.Location = new System.Drawing.Point(13, 185);
      m_FobPhaseShiftLabel.MultiLanguageText = new MultiLanguageString("MsgFobPhaseShift", typeof(PlusRuntimegroupView));
      m_FobPhaseShiftLabel.Name = "m_FobPhaseShiftLabel";
      m_FobPhaseShiftLabel.Size = new System.Drawing.Size(87, 18);
      m_FobPhaseShiftLabel.TabStop = false;
      m_FobPhaseShiftLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
    }

    private void InitializeFobCycleTimeControl()
    {
      m_FobCycletimeControl.DisplayContextMenu = true;
      m_FobCycletimeControl.Location = new System.Drawing.Point(106, 161);
      m_FobCycletimeControl.Name = "m_FobCycleTimeTextBox";
      m_FobCycletimeControl.AccessibleName = "m_Acc_FobCycleTimeTextBox";
      m_FobCycletimeControl.ShouldValidateValue = true;
      m_FobCycletimeControl.ShowPromptText = false;
      m_FobCycletimeControl.ShowUnitText = true;
      m_FobCycletimeControl.Size = new System.Drawing.Size(192, 18);
      // Integer input is the starting mode; SetFobControl switches between string and integer
      // input when the subtype changes.
      m_FobCycletimeControl.InputMode = InputMode.IntegerInput;
      m_FobCycletimeControl.NumericOnly = true;
      m_FobCycletimeControl.TabStop = true;
    }

    private void InitializeFObCycleTimeLabel()
    {
      m_FobCycleTimeLabel.LabelLines = LabelLine.TwoLines;
      m_FobCycleTimeLabel.Location = new System.Drawing.Point(13, 161);
      m_FobCycleTimeLabel.MultiLanguageText = new MultiLanguageString("MsgFobCycleTime", typeof(PlusRuntimegroupView));
      m_FobCycleTimeLabel.Name = "m_FobCycleTimeLabel";
      m_FobCycleTimeLabel.Size = new System.Drawing.Size(87, 18);
      m_FobCycleTimeLabel.TabStop = false;
      m_FobCycleTimeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
    }

    private void InitializeFObNameTextbox()
    {
      m_FobNameTextBox.DisplayContextMenu = true;
      m_FobNameTextBox.Location = new System.Drawing.Point(106, 43);
      m_FobNameTextBox.Name = "m_FobNameTextBox";
      m_FobNameTextBox.AccessibleName = "m_Acc_FobNameTextBox";
      m_FobNameTextBox.ShouldValidateValue = true;
      m_FobNameTextBox.ShowPromptText = false;
      m_FobNameTextBox.ShowUnitText = false;
      m_FobNameTextBox.Size = new System.Drawing.Size(192, 18);
      // ValidateCallerName separately rejects trimmed names longer than 125 characters with an
      // error message, below this hard cap.
      m_FobNameTextBox.TabStop = true;
      // Limitation of characters for name of block is 256. (To avoid copy paste of higher numbers the MaxLenth is the hard border).
      m_FobNameTextBox.MaxLength = 256;
    }

    private void InitializeCallerTypeCombobox()
    {
      #region m_CallerTypeCombo
      // Order is important because image index is prearranged
      m_CallerTypeCombo.MaxDropDownItems = 3;
      m_CallerTypeCombo.ImageList = new ImageList();
      m_CallerTypeCombo.ImageList.Images.Add(BlockClass.FOB.ToString(), S7Resources.ICO_Fob);

      ComboBoxItem<string> fOBProgramCycle = new ComboBoxItem<string>(
                                                 "OB.ProgramCycle",
                                                 new MultiLanguageString("FOBEventClassProgramCycle", typeof(FailsafeUserFeedback))
                                                 );

      ComboBoxItem<string> fOBCyclicInterrupt = new ComboBoxItem<string>(
                                                    "OB.CyclicInterrupt",
                                                    new MultiLanguageString("FOBEventClassCyclicInterrupt", typeof(FailsafeUserFeedback))
                                                    );

      // The add order fixes the indices that the OBSubType setter uses.
      m_CallerTypeCombo.Items.Add(fOBProgramCycle);
      m_CallerTypeCombo.Items.Add(fOBCyclicInterrupt);

      // The synchronous-cycle item is only offered when RuntimegroupLogic allows it for this
      // F-CPU; without it the combo holds two items.
      if (RuntimegroupLogic.IsSynchronousCycleAllowed(FCpu))
      {
        ComboBoxItem<string> fOBSynchronousCycle = new ComboBoxItem<string>(
          "OB.SynchronousCycle",
          new MultiLanguageString("FOBEventClassSynchronousCycle", typeof(FailsafeUserFeedback))
        );

        m_CallerTypeCombo.Items.Add(fOBSynchronousCycle);
      }

      // The image list holds a single image, the FOB icon, under index 0, and these calls attach
      // it for item positions 0 to 2.
      m_CallerTypeCombo.AddImageToItem(0, 0);
      m_CallerTypeCombo.AddImageToItem(0, 1);
      m_CallerTypeCombo.AddImageToItem(0, 2);
      #endregion
    }

    protected override void InitializeToolTipViews()
    {
      base.InitializeToolTipViews();
      // The subtype, time and priority boxes also get an online help topic from
      // Constant.OnlineHelp; the name box only gets a tooltip text.
      TipProvider.Register(m_FobNameTextBox, "ToolTipFobName");
      TipProvider.Register(m_CallerTypeCombo, "FobSubtypeBasicToolTip", Constant.OnlineHelp.FobSubtype);
      TipProvider.Register(m_FobCycletimeControl, "FobCycletimeBasicToolTip", Constant.OnlineHelp.FobCycleTime);
      TipProvider.Register(m_FobPhaseshiftControl, "FobPhaseshiftBasicToolTip", Constant.OnlineHelp.FobPhaseshift);
      TipProvider.Register(m_FobPriorityTextBox, "FobPriorityBasicToolTip", Constant.OnlineHelp.FobPriority);
    }

    protected override void InitializeBlViews()
    {
      base.InitializeBlViews();

      // Writing the default subtype selects the matching combo item through the OBSubType setter.
      OBSubType = m_RtgValues.FobSubtypeDefault;
    }

    protected override void InitCallerName()
    {
      // The name computed here is written into m_FobNameTextBox in InitializeGuiViews.
      NewCallerName = RuntimegroupLogic.GetInitialCallerNamePlus(FCpu);
    }

    protected override void InitializeGuiViews()
    {
      base.InitializeGuiViews();

      // Cycle time and phase shift share the same digit limit, hard range and unit from
      // m_RtgValues.
      m_FobCycletimeControl.MaxLength = m_RtgValues.TimeDigitMaximum;
      m_FobCycletimeControl.Minimum = m_RtgValues.TimeHardMinimum;
      m_FobCycletimeControl.Maximum = m_RtgValues.TimeHardMaximum;
      m_FobCycletimeControl.UnitText = RtgViewController.GetTimeUnitString(m_RtgValues.TimeUnit);

      m_FobPhaseshiftControl.MaxLength = m_RtgValues.TimeDigitMaximum;
      m_FobPhaseshiftControl.Minimum = m_RtgValues.TimeHardMinimum;
      m_FobPhaseshiftControl.Maximum = m_RtgValues.TimeHardMaximum;
      m_FobPhaseshiftControl.UnitText = RtgViewController.GetTimeUnitString(m_RtgValues.TimeUnit);

      // The defaults go through the property setters, so the boxes show their ConvertToMillisecond
      // form.
      CycleTime = m_RtgValues.FobCycleTimeDefault;
      PhaseShift = m_RtgValues.FobPhaseShiftDefault;
      Priority = m_RtgValues.FobPriorityDefault;

      m_FobNameTextBox.Text = NewCallerName;

      // Lays out the three groups now that their child controls and values are in place.
      m_CallerGroup.ResumeLayout(false);
      m_CallerGroup.PerformLayout();

      m_MsGroup.ResumeLayout(false);
      m_MsGroup.PerformLayout();

      m_IdbGroup.ResumeLayout(false);
      m_IdbGroup.PerformLayout();
    }

    protected override void StartFirtsValidationViews()
    {
      base.StartFirtsValidationViews();

      // false passes instantRollout = false, so the first check only marks problems without
      // rolling out messages.
      ValidateCallerName(false);
      ValidateFobSubtype();
      ValidateFobCycletime(false);
      ValidateFobPhaseshift(false);
      ValidateFobPriority(false);
    }

    protected override void InitializeEventingViews()
    {
      base.InitializeEventingViews();
      m_FobNameTextBox.Leave += OnFobNameLeave;
      m_FobNameTextBox.TextChanged += OnFobNameTextChanged;
      m_FobNameTextBox.Enter += OnFobNameEnter;

      // Cycle time and phase shift each revalidate both fields (see the handlers below), because
      // cycle time must stay greater than phase shift.
      m_FobCycletimeControl.TextChanged += OnFobCycletimeTextChanged;
      m_FobCycletimeControl.Enter += OnFobCycletimeEnter;

      m_FobPhaseshiftControl.TextChanged += OnFobPhaseshiftTextChanged;
      m_FobPhaseshiftControl.Enter += OnFobPhaseshiftEnter;

      m_FobPriorityTextBox.TextChanged += OnFobPriorityTextChanged;
      m_FobPriorityTextBox.Enter += OnFobPriorityEnter;
    }

    #endregion // viewinit functions

    #region Trigger functions
    //Trigger functions

    protected override string NameInterrupt
    {
      get
      {
        // The base view reads the caller's name from the FOB name box.
        return m_FobNameTextBox.Text;
      }
    }

    protected override BlockClass BlockTypeInterrupt
    {
      get
      {
        return Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.FOB;
      }
    }

    protected override void CallerTypeSelectedIndexChanged()
    {
      // The number is checked against CallerNumberRanges, which already reflects the newly
      // selected subtype, so a number valid for the old subtype can fail here.
      bool safetyCheck = FCpu.FailsafeProgram.GetBlockNumbersFinder(BlockService).SafetyCheck(NumberInterrupt, CallerNumberRanges);

      // If the number is already used or not within a range, get a new free one.
      if (m_CallerAutomaticRadioButton.Checked || !safetyCheck)
        NumberInterrupt = CalculateFreeCallerNumber();

      // Priority and the enabled state of the boxes are set before the validators run:
      // ValidateFobCycletime skips disabled boxes, and ValidateFobPriority uses the new subtype's
      // bounds.
      SetPriority();

      SetFobControl(m_FobPhaseshiftControl);
      SetFobControl(m_FobCycletimeControl);

      ValidateCallerNumber(false);
      ValidateFobCycletime(false);
      ValidateFobPhaseshift(false);
      ValidateFobPriority(false);
    }

    private void SetFobControl(Siemens.Automation.UI.Controls.TextBox textBox)
    {
      // Program-cycle and synchronous-cycle FOBs take no cycle time or phase shift, so the box
      // switches to string input, shows the "not available" text and is disabled.
      if (IsProgramCycle || IsSynchronousCycle)
      {
        textBox.InputMode = InputMode.StringInput;
        textBox.MultiLanguageText = new MultiLanguageString("MsgNotAvailable", typeof(PlusRuntimegroupView));
        textBox.Enabled = false;
      }
      else
      {
        // Returning to cyclic interrupt always restores the default value, so anything typed
        // before the switch is discarded.
        textBox.InputMode = InputMode.IntegerInput;
        textBox.Enabled = true;

        // Compares references to tell which of the two boxes was passed.
        if (textBox == m_FobCycletimeControl)
          CycleTime = m_RtgValues.FobCycleTimeDefault;
        else
          PhaseShift = m_RtgValues.FobPhaseShiftDefault;
      }
    }

    private void SetPriority()
    {
      // Only program-cycle FOBs lock the priority box, because their only allowed priority is 1.
      m_FobPriorityTextBox.Enabled = !IsProgramCycle;

      if (IsProgramCycle)
        Priority = 1;
      else if (IsSynchronousCycle)
        Priority = m_RtgValues.FobPrioritySynchronousDefault;
      else
        Priority = m_RtgValues.FobPriorityDefault;
    }

    protected override IEnumerable<BlockRange> CallerNumberRanges
    {
      get
      {
        // Any subtype other than program cycle and synchronous cycle uses the cyclic-interrupt
        // ranges, while MinimumPriority and MaximumPriority fall back to the synchronous bounds
        // instead.
        if (IsProgramCycle)
          return FCpu.FProgramSettings.BlockRanges.FobProgramCycle;

        if (IsSynchronousCycle)
          return FCpu.FProgramSettings.BlockRanges.FobSynchronousCycle;

        return FCpu.FProgramSettings.BlockRanges.FobCyclicInterrupt;
      }
    }

    protected override int CalculateFreeCallerNumber()
    {
      // The free number is searched within the ranges of the currently selected subtype.
      return RuntimegroupLogic.CalculateFreeBlockNumberPlus(FCpu, BlockClass.FOB, CallerNumberRanges);
    }

    protected override int CalculateFreeMainSafetyNumber()
    {
      return RuntimegroupLogic.CalculateFreeBlockNumberPlus(FCpu, BlockTypeMainSafety, MainSafetyNumberRanges);
    }

    protected override bool ValidateCallerName(bool instantRollout)
    {
      // The name is validated in trimmed form; a null Text counts as empty.
      string fobName = m_FobNameTextBox.Text == null ? null : m_FobNameTextBox.Text.Trim();

      if (string.IsNullOrEmpty(fobName))
      {
        IndicateError(m_FobNameTextBox, CreateRolloutInfo("MsgFobNameIsEmpty"), instantRollout);
        return false;
      }
      else if (fobName.Contains("\""))
      {
        IndicateError(m_FobNameTextBox, CreateRolloutInfo("MsgFobNameContainsForbiddenSigns"), instantRollout);
        return false;
      }
      else if (fobName.Length > 125)
      {
        IndicateError(m_FobNameTextBox, CreateRolloutInfo("MsgFobNameIsTooLong"), instantRollout);
        return false;
      }

      MultiLanguageString invalidCharMessage;
      if (Siemens.Automation.Basics.DataBinding.Utilities.ContainsInvalidChars(fobName, out invalidCharMessage))
      {
        IndicateError(m_FobNameTextBox, invalidCharMessage, instantRollout);
        return false;
      }
      else if (!RuntimegroupLogic.BlocksFinder.IsBlockNameUnique(FCpu, fobName, BlockClass.FOB, TRefBehaviour.NoExceptionOnMissingDesig))
      {
        IndicateError(m_FobNameTextBox, CreateRolloutInfo("MsgFobNameIsNotUnique"), instantRollout);
        return false;
      }
      else if (fobName == m_MsNameCombo_Edit.Text)
      {
        IndicateError(m_FobNameTextBox, CreateRolloutInfo("MsgFobNameIsMsName"), instantRollout);
        IndicateError(m_MsNameCombo_Edit, CreateRolloutInfo("MsgMsNameIsFobName"), instantRollout);
        return false;
      }

      // Trim rest-chars. Even the block can not be created with whitespaces, it should first be validated.
      this.TipProvider.HideHardAndSoftErrorIndication(m_FobNameTextBox);
      // Only a rolled-out check, for example on Leave, writes the trimmed name back, so "  Fob1 "
      // becomes "Fob1". That write raises TextChanged, which validates again without rollout.
      if (instantRollout)
        m_FobNameTextBox.Text = fobName;
      return true;
    }

    protected override void IndicateErrorSpecifical(string id, bool instantRollout)
    {
      // Only this id is handled; any other id shows nothing here.
      if (id.Equals("MainsafetyNameEqualCallerName"))
      {
        IndicateError(m_FobNameTextBox, CreateRolloutInfo("MsgFobNameIsMsName"), instantRollout);
      }
    }

    protected override string GetHelpLinkIdTextResourceId
    {
      get
      {
        return "MsgPlusOnlineHelpMore";
      }
    }
    #endregion

    #region GUI Events

    private void OnFobNameLeave(object sender, EventArgs e)
    {
      // Leaving the box rolls out the error message, unlike the silent check while typing.
      ValidateCallerName(true);
    }

    private void OnFobNameTextChanged(object sender, EventArgs e)
    {
      // The main-safety name is revalidated too, because its check can depend on the FOB name; the
      // two names must differ.
      ValidateMainSafetyName(false);
      ValidateCallerName(false);
    }

    private void OnFobNameEnter(object sender, EventArgs e)
    {
      // Hides the hard error while the user edits the field; the soft indication stays until the
      // value is valid.
      TipProvider.HideHardErrorIndication(m_FobNameTextBox);
    }

    private void OnFobCycletimeTextChanged(object sender, EventArgs e)
    {
      ValidateFobCycletime(false);
      ValidateFobPhaseshift(false);
    }

    private void OnFobPhaseshiftTextChanged(object sender, EventArgs e)
    {
      ValidateFobCycletime(false);
      ValidateFobPhaseshift(false);
    }

    private void OnFobPriorityTextChanged(object sender, EventArgs e)
    {
      ValidateFobPriority(false);
    }

    private void OnFobCycletimeEnter(object sender, EventArgs e)
    {
      TipProvider.HideHardErrorIndication(m_FobCycletimeControl);
    }

    private void OnFobPhaseshiftEnter(object sender, EventArgs e)
    {
      TipProvider.HideHardErrorIndication(m_FobPhaseshiftControl);
    }

    private void OnFobPriorityEnter(object sender, EventArgs e)
    {
      TipProvider.HideHardErrorIndication(m_FobPriorityTextBox);
    }

    private void ValidateFobSubtype()
    {
      // Sets a soft error when the subtype string, for example FobSubtypeDefault with no item
      // selected, is none of the three known subtypes.
      bool isValid = IsProgramCycle || IsCyclicInterrupt || IsSynchronousCycle;
      if (!isValid)
        TipProvider.ShowSoftErrorIndication(m_CallerTypeCombo);
      else
        m_CallerTypeCombo.BackColor = System.Drawing.Color.Empty;
    }

    private bool ValidateFobCycletime(bool instantRollout)
    {
      // A disabled box, used for program-cycle and synchronous FOBs, is not checked: its error is
      // cleared and true is returned.
      if (m_FobCycletimeControl.Enabled)
      {
        // The limits are compared with the converted CycleTime. The messages show the limits in
        // their ConvertToMillisecond form together with TimeUnit.
        if (CycleTime < m_RtgValues.FobCycletimeMin)
        {
          return IndicateErrorWithInfoText(m_FobCycletimeControl,
            new MultiLanguageString("FobCycletimeMustBeGreaterOrEqualMin", typeof(FailsafeUserFeedback), ConvertToMillisecond(m_RtgValues.FobCycletimeMin), m_RtgValues.TimeUnit),
            instantRollout
          );
        }

        if (CycleTime > m_RtgValues.FobCycletimeMax)
        {
          return IndicateErrorWithInfoText(m_FobCycletimeControl,
            new MultiLanguageString("FobCycletimeMustBeLessOrEqualMax", typeof(FailsafeUserFeedback), ConvertToMillisecond(m_RtgValues.FobCycletimeMax), m_RtgValues.TimeUnit),
            instantRollout
          );
        }

        // The check is strict: a cycle time equal to the phase shift fails. ValidateFobPhaseshift
        // checks the same rule, so both boxes show an error.
        if (CycleTime <= PhaseShift)
        {
          return IndicateErrorWithInfoText(m_FobCycletimeControl,
            new MultiLanguageString("FobCycletimeMustBeGreaterThanPhaseshift", typeof(FailsafeUserFeedback)),
            instantRollout
          );
        }
      }

      TipProvider.HideHardAndSoftErrorIndication(m_FobCycletimeControl);
      return true;
    }

    private bool ValidateFobPhaseshift(bool instantRollout)
    {
      // Unlike the cycle time check, this runs whether or not the phase-shift box is enabled. Each
      // failure goes through the overload that always targets m_FobPhaseshiftControl.
      if (PhaseShift < m_RtgValues.FobPhaseShiftMin)
      {
        return IndicateErrorWithInfoText(
          new MultiLanguageString("FobPhaseshiftMustBeGreaterOrEqualMinimum", typeof(FailsafeUserFeedback), ConvertToMillisecond(m_RtgValues.FobPhaseShiftMin), m_RtgValues.TimeUnit),
          instantRollout
        );
      }

      if (PhaseShift > m_RtgValues.FobPhaseShiftMax)
      {
        return IndicateErrorWithInfoText(
          new MultiLanguageString("FobPhaseshiftMustBeLessOrEqualMaximum", typeof(FailsafeUserFeedback), ConvertToMillisecond(m_RtgValues.FobPhaseShiftMax), m_RtgValues.TimeUnit),
          instantRollout
        );
      }

      if (CycleTime <= PhaseShift)
      {
        return IndicateErrorWithInfoText(
          new MultiLanguageString("FobPhaseshiftMustBeLessThanCycletime", typeof(FailsafeUserFeedback)),
          instantRollout
        );
      }

      TipProvider.HideHardAndSoftErrorIndication(m_FobPhaseshiftControl);
      return true;
    }

    /// <summary>
    /// Returns false so a validator can report an error and fail in one return statement; this
    /// overload always marks the phase-shift box.
    /// </summary>
    private bool IndicateErrorWithInfoText(MultiLanguageString infoText, bool instantRollout)
    {
      IndicateError(m_FobPhaseshiftControl, infoText, instantRollout);
      return false;
    }

    private bool IndicateErrorWithInfoText(Siemens.Automation.UI.Controls.TextBox control, MultiLanguageString infoText, bool instantRollout)
    {
      IndicateError(control, infoText, instantRollout);
      return false;
    }

    private bool ValidateFobPriority(bool instantRollout)
    {
      // Both bounds are inclusive. For a program cycle the range is 1 to 1, so priority 2 fails
      // and 1 passes.
      if (Priority < MinimumPriority || Priority > MaximumPriority)
      {
        // Synchronous-cycle FOBs get their own message, matching their separate bounds.
        string messageID = IsSynchronousCycle ? "MsgSynchronousFobPriorityMustBeInRange" : "MsgFobPriorityMustBeInRange";

        IndicateError(m_FobPriorityTextBox, CreateRolloutInfo(messageID), instantRollout);
        return false;
      }

      TipProvider.HideHardAndSoftErrorIndication(m_FobPriorityTextBox);
      return true;
    }

    #endregion

    #endregion // class or structure members
  }
}
