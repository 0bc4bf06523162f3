/*
 * Lets the user choose a debug trigger condition for a code block: no condition, an instance data
 * block, a call path picked in a cross-reference grid, or a call path typed by hand. The
 * constructor fills the instance DB combo and the call path grid, then checks a radio button based
 * on the previous trigger. Each radio's CheckedChanged handler sets TriggerType, and its setter
 * enables only the inputs that belong to that choice. Grid selection events build CallPath and the
 * text parts that the copy button puts into the manual box. Manual text is parsed when the dialog
 * is shown, when the box loses focus and when OK closes the dialog, and an invalid path or a
 * missing DB cancels the close; GetResult bundles the chosen values.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices.DomainGrid;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.OnlineHelp;
using Siemens.Automation.UI.Controls;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.BlockDebugger.Breakpoints;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Resources;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Online;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.TriggerConditionDialog;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLCrossRef;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Debugging
{
  public class TriggerConditionDialog : DialogWindow, ITriggerConditionDialog
  {
    /// <summary>
    /// Call path depth given to the grid filter whenever the device is absent or not online.
    /// </summary>
    private const int c_DefaultCallpathDepth = 3;
    private const string c_LayoutSettingsNode = "Simatic/Lang/Frame/TriggerConditionDialog";

    private readonly IDebugDevice m_Device;
    private readonly ICodeBlock   m_CodeBlock;
    private readonly IXRefInformation m_XRefInfo;

    private IDomainGrid m_CallPathGrid;
    private StatusTriggerConditionType m_TriggerType;
    /// <summary>
    /// True only after a grid selection or after restoring a fully qualified old path, and any text
    /// change clears it. OnClosing passes its negation as the store flag, so a manual path is
    /// parsed into CallPath at OK only when this is false.
    /// </summary>
    private bool m_CallPathDetermined = false;

    private ToolTipInfo m_ToolTipInstanceDB;
    private ToolTipInfo m_ToolTipCallPath;
    private TipInfoProvider m_TipInfoProvider;
    /// <summary>
    /// Display strings of the grid-selected path elements, in push order; the copy button joins
    /// them with the lexer separator.
    /// </summary>
    private List<string> m_callPathParts;
    /// <summary>
    /// Last path built from a grid selection. It is put back into CallPath when the grid radio is
    /// checked again, because a stored manual validation can replace CallPath in the meantime.
    /// </summary>
    private CallPath m_currentSelectedCallPath;

    private System.ComponentModel.IContainer components;
    private Siemens.Automation.UI.Controls.Panel panelBottom;
    private Siemens.Automation.UI.Controls.Button buttonOK;
    private Siemens.Automation.UI.Controls.Button buttonCancel;
    private Siemens.Automation.UI.Controls.TextBox textBoxCallpath;
    private Siemens.Automation.UI.Controls.ComboBox comboBoxInstanceDB;
    private Siemens.Automation.UI.Controls.Panel panel;
    private Siemens.Automation.UI.Controls.Panel panelCallPathGrid;
    private Siemens.Automation.UI.Controls.RolloutInfo rolloutTipFeedbackInfo;
    private Siemens.Automation.UI.Controls.RadioButton radioButtonNone;
    private Siemens.Automation.UI.Controls.RadioButton radioButtonInstanceDB;
    private Siemens.Automation.UI.Controls.RadioButton radioButtonCallPath;
    private Siemens.Automation.UI.Controls.RadioButton radioButtonManual;
    private Siemens.Automation.UI.Controls.Button buttonCopyManual;

    public TriggerConditionDialog()
    {
      InitializeComponent();
      InitializeTooltips();
      InitializeRolloutInfo();

      // By default, the dark layer
      panelBottom.BackColor = Theme.Color.DialogDark;
    }

    /// <summary>
    /// The combo and grid are filled before a radio is checked, so the CheckedChanged handlers work
    /// on populated controls. The event subscription made here is removed in Dispose.
    /// </summary>
    public TriggerConditionDialog(IDebugDevice device, ICodeBlock block, IDebugTrigger oldTrigger, IXRefInformation xRefInformation): this()
    {
      if (xRefInformation == null) throw new ArgumentNullException(nameof(xRefInformation));

      m_Device = device;
      m_CodeBlock = block;
      m_XRefInfo = xRefInformation;
      m_XRefInfo.CallPathSelectionChanged += this.XRefInfo_CallPathSelectionChanged;

      FillInstanceDbCombo(oldTrigger);
      FillCallPathGrid(oldTrigger);

      // Order of precedence: an instance DB number above zero wins, then a non-empty call path
      // (Full quality picks the grid radio, anything else picks manual with focus), else None.
      // Example: InstanceDB 0 with two path entries of Manual quality checks the manual radio, and
      // its text box already holds the path written by FillCallPathGrid.
      if (oldTrigger?.InstanceDB > 0)
        radioButtonInstanceDB.Checked = true;
      else if (oldTrigger?.CallPath != null && oldTrigger.CallPath.Length > 0)
      {
        if (oldTrigger.PathQuality.Equals(CallPathQuality.Full))
          radioButtonCallPath.Checked = true;
        else
        {
          radioButtonManual.Checked = true;
          textBoxCallpath.Focus();
        }
      }
      else
        radioButtonNone.Checked = true;

      // For a block that is not an FB, the instance DB radio and combo are both disabled; a null
      // block leaves them as they are.
      if (m_CodeBlock != null && m_CodeBlock.Blocktype != Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.FB)
      {
        this.comboBoxInstanceDB.Enabled = this.radioButtonInstanceDB.Enabled = false;
      }
    }

    /// <summary>
    /// A null argument leaves that radio's enabled state alone. If no checked radio is still
    /// enabled, the first enabled one in the order None, InstanceDB, CallPath, Manual is checked;
    /// if all are disabled, nothing is checked. Example: callPath false while the grid radio is
    /// checked and None is enabled checks None, which sets TriggerType to None.
    /// </summary>
    public void SetAvailableTriggerConditions(bool? none = null, bool? instanceDb = null, bool? callPath = null, bool? manual = null)
    {
      if (none.HasValue) radioButtonNone.Enabled = none.Value;
      if (instanceDb.HasValue) radioButtonInstanceDB.Enabled = instanceDb.Value;
      if (callPath.HasValue) radioButtonCallPath.Enabled = callPath.Value;
      if (manual.HasValue) radioButtonManual.Enabled = manual.Value;

      // Copying to manual needs a grid path choice and an enabled manual radio.
      buttonCopyManual.Enabled = radioButtonCallPath.Checked && radioButtonManual.Enabled;

      // at least one radio button should always be checked
      if (((radioButtonNone.Checked && radioButtonNone.Enabled)
          || (radioButtonInstanceDB.Checked && radioButtonInstanceDB.Enabled)
          || (radioButtonCallPath.Checked && radioButtonCallPath.Enabled)
          || (radioButtonManual.Checked && radioButtonManual.Enabled)))
        return;

      if (radioButtonNone.Enabled) radioButtonNone.Checked = true;
      else if (radioButtonInstanceDB.Enabled) radioButtonInstanceDB.Checked = true;
      else if (radioButtonCallPath.Enabled) radioButtonCallPath.Checked = true;
      else if (radioButtonManual.Enabled) radioButtonManual.Checked = true;
    }

    /// <summary>
    /// Each of the two radio tooltips shows the radio's label, using its multi-language text when
    /// present, together with a help link.
    /// </summary>
    private void InitializeTooltips()
    {
      this.m_TipInfoProvider = new TipInfoProvider();

      this.m_ToolTipInstanceDB = new ToolTipInfo();
      var toolTipIsBool = new ToolTipInfo(this.radioButtonInstanceDB.MultiLanguageText != null ? this.radioButtonInstanceDB.MultiLanguageText.ToString() : this.radioButtonInstanceDB.Text, "oh-hlp:CTPLC/200269");
      toolTipIsBool.SetToolTip(this.radioButtonInstanceDB);
      this.m_TipInfoProvider.Register(this.m_ToolTipInstanceDB);

      this.m_ToolTipCallPath = new ToolTipInfo();
      toolTipIsBool = new ToolTipInfo(this.radioButtonCallPath.MultiLanguageText != null ? this.radioButtonCallPath.MultiLanguageText.ToString() : this.radioButtonCallPath.Text, "oh-hlp:CTPLC/200270");
      toolTipIsBool.SetToolTip(this.radioButtonCallPath);
      this.m_TipInfoProvider.Register(this.m_ToolTipCallPath);
    }

    /// <summary>
    /// The field keeps only the last instance, which is attached to the combo box. All later error
    /// tips for both the text box and the combo go through that instance, and the target control is
    /// passed to ShowRollOutTip.
    /// </summary>
    private void InitializeRolloutInfo()
    {
      rolloutTipFeedbackInfo = new RolloutInfo();

      rolloutTipFeedbackInfo = new RolloutInfo
      {
        ErrorDescription = "",
        ErrorState = ErrorState.Valid,
        LostFocusCount = 0
      };

      this.rolloutTipFeedbackInfo.SetRollout(this.textBoxCallpath);

      rolloutTipFeedbackInfo = new RolloutInfo
      {
        ErrorDescription = "",
        ErrorState = ErrorState.Valid,
        LostFocusCount = 0
      };

      this.rolloutTipFeedbackInfo.SetRollout(this.comboBoxInstanceDB);
      this.rolloutTipFeedbackInfo.AccessibleName = GeneralResources.MenuContextPaletteExpandOrCollapse;
      this.rolloutTipFeedbackInfo.AutoShow = false;

      this.rolloutTipFeedbackInfo.Location = new Point(0, 0);
    }

    /// <summary>
    /// The setter calls OnTriggerTypeChanged on every assignment, even when the value does not
    /// change.
    /// </summary>
    public StatusTriggerConditionType TriggerType
    {
      get { return this.m_TriggerType; }
      private set
      {
        m_TriggerType = value;
        OnTriggerTypeChanged();
      }
    }

    /// <summary>
    /// Set by a grid selection, by restoring an old manual trigger or by a stored valid manual
    /// parse, and set to null by a stored invalid parse. Choosing None or InstanceDB does not clear
    /// it, so read it together with TriggerType.
    /// </summary>
    public CallPath CallPath { get; private set; }

    /// <summary>
    /// Wraps a data block so the combo shows its extended name, or an empty string for a null
    /// block.
    /// </summary>
    private class DBComboItem
    {
      public DBComboItem(IDataBlock db)
      {
        DataBlock = db;
      }

      public IDataBlock DataBlock { get; }

      public override string ToString()
      {
        return DataBlock?.GetExtendedName() ?? string.Empty;
      }
    }

    /// <summary>
    /// Null when the combo has no selection.
    /// </summary>
    public IDataBlock InstanceDB
    {
      get
      {
        DBComboItem item = (DBComboItem)comboBoxInstanceDB.SelectedItem;
        return item?.DataBlock;
      }
    }

    public TriggerConditionDialogResult GetResult()
    {
      return new TriggerConditionDialogResult
      {
        CallPath = CallPath,
        InstanceDB = InstanceDB,
        TriggerType = TriggerType
      };
    }

    /// <summary>
    /// A manual path restored from the old trigger is parsed again once the dialog is visible, so
    /// the box shows the parser's form and any error is highlighted. Store is false, so the
    /// CallPath rebuilt in FillCallPathGrid is kept.
    /// </summary>
    protected override void OnShown(EventArgs e)
    {
      base.OnShown(e);

      // we call ValidateCallpath here to correct the saved path
      if (this.radioButtonManual.Checked && !string.IsNullOrEmpty(this.textBoxCallpath.Text))
        ValidateCallpath();
    }

    /// <summary>
    /// Both the grid radio and the manual radio map to the CallPath type, so inside that case the
    /// checked radio decides whether the grid or the text box is enabled. Any other enum value
    /// throws.
    /// </summary>
    protected virtual void OnTriggerTypeChanged()
    {
      switch (this.m_TriggerType)
      {
        case StatusTriggerConditionType.None:
          this.comboBoxInstanceDB.Enabled = false;
          this.panelCallPathGrid.Enabled = false;
          this.buttonCopyManual.Enabled = false;
          this.textBoxCallpath.Enabled = false;
          break;

        case StatusTriggerConditionType.InstanceDB:
          this.comboBoxInstanceDB.Enabled = true;
          this.panelCallPathGrid.Enabled = false;
          this.buttonCopyManual.Enabled = false;
          this.textBoxCallpath.Enabled = false;
          break;

        case StatusTriggerConditionType.CallPath:
          this.comboBoxInstanceDB.Enabled = false;
          this.panelCallPathGrid.Enabled = this.radioButtonCallPath.Checked;
          var haveCallPathParts = this.m_callPathParts != null && !this.m_callPathParts.Count.Equals(0);
          this.buttonCopyManual.Enabled = this.radioButtonCallPath.Checked & haveCallPathParts && this.radioButtonManual.Enabled;
          this.textBoxCallpath.Enabled = this.radioButtonManual.Checked;
          break;

        default:
          throw new ArgumentOutOfRangeException("Undefined enum of type StatusTriggerConditionType !");
      }
    }

    /// <summary>
    /// Checks run only when the dialog closes with OK; setting e.Cancel keeps the dialog open.
    /// </summary>
    protected override void OnClosing(CancelEventArgs e)
    {
      base.OnClosing(e);

      // Look for a valid Callpath?
      if (this.DialogResult != DialogResult.OK)
        return;

      // The manual path must parse. It replaces CallPath only when no grid path is determined (see
      // m_CallPathDetermined).
      if (!e.Cancel && this.radioButtonManual.Checked && this.textBoxCallpath.Enabled && !this.ValidateCallpath(!this.m_CallPathDetermined))
        e.Cancel = true;

      if (!e.Cancel && this.radioButtonInstanceDB.Checked && this.comboBoxInstanceDB.Enabled && this.comboBoxInstanceDB.SelectedItem == null)
      {
        this.rolloutTipFeedbackInfo.ErrorText = new MultiLanguageString("TriggerConditionErrorSelectDataBlock", typeof(GeneralResources));
        this.rolloutTipFeedbackInfo.ErrorState = ErrorState.Bad;
        this.rolloutTipFeedbackInfo.ShowRollOutTip(this.comboBoxInstanceDB);
        e.Cancel = true;
      }
    }

    /// <summary>
    /// Parses the text against the code block and writes the parser's string back into the box.
    /// That write may raise TextChanged and clear m_CallPathDetermined. The method then returns
    /// whether the parse was valid.
    /// </summary>
    private bool ValidateCallpath(bool store)
    {
      CallPathParser callPathParser = new CallPathParser(m_CodeBlock, textBoxCallpath.Text);
      var result = callPathParser.Parse();

      textBoxCallpath.Text = result.ParsedString;

      if (!result.Valid)
        this.HandleInvalidCallpath(result, store);
      else
        this.HandleValidCallpath(result, store);

      return result.Valid;
    }

    private void ValidateCallpath()
    {
      ValidateCallpath(false);
    }

    /// <summary>
    /// When storing, a new CallPath is built from the location tokens only, each with net id and
    /// uid 0, so a typed path carries blocks but no network positions.
    /// </summary>
    private void HandleValidCallpath(CallPathParserResult result, bool store)
    {
      this.rolloutTipFeedbackInfo.HideRollOutTip();

      if (store)
      {
        this.CallPath = new CallPath();

        foreach (var callPathLocationToken in result.Tokens.OfType<CallPathLocationToken>())
          this.CallPath.Push(new CallPathElement(callPathLocationToken.Block, 0, 0));
      }
    }

    /// <summary>
    /// Only the first error is reported. If it has a token, the token's span is selected in the
    /// box. Storing clears CallPath so an invalid entry leaves no stale path behind.
    /// </summary>
    private void HandleInvalidCallpath(CallPathParserResult result, bool store)
    {
      CallPathParserError error = result.Errors.FirstOrDefault();
      if(error != null)
      {
        if (error.Token != null)
        {
          this.textBoxCallpath.Focus();
          textBoxCallpath.Select(error.Token.GetIndex(), error.Token.GetLength());
        }

        this.rolloutTipFeedbackInfo.ErrorText = error.Error;
        this.rolloutTipFeedbackInfo.ErrorState = ErrorState.Bad;
        this.rolloutTipFeedbackInfo.ShowRollOutTip(this.textBoxCallpath);
      }

      if (store)
        this.CallPath = null;
    }

    private void FillInstanceDbCombo(IDebugTrigger oldTrigger)
    {
      if (m_XRefInfo == null)
        return;

      // Fill Combobox with all available data blocks
      object[] items = GetInstanceDbItems();

      if (items.IsNullOrEmpty())
      {
        comboBoxInstanceDB.Enabled = false; // no DBs
        return;
      }

      comboBoxInstanceDB.Items.AddRange(items);

      // Selects the DB whose number matches the old trigger's InstanceDB, otherwise the first
      // item, so a filled combo always has a selection.
      bool itemFound = false;
      foreach (DBComboItem combItem in comboBoxInstanceDB.Items)
      {
        if (oldTrigger != null && combItem.DataBlock.Number == oldTrigger.InstanceDB)
        {
          comboBoxInstanceDB.SelectedItem = combItem;
          itemFound = true;
          break;
        }
      }

      if (!itemFound && comboBoxInstanceDB.Items.Count > 0)
        comboBoxInstanceDB.SelectedIndex = 0;
    }

    // Get the depth of the path as integer.
    private int GetCallPathGridFilter()
    {
      // When the device is online, its reported path size replaces the default depth of 3.
      int callpathGridFilter = c_DefaultCallpathDepth;     // default

      if (m_Device != null && m_Device.ConnectionState == ConnectionState.Online)
        callpathGridFilter = m_Device.TisCapabilities.iPathSize;

      return callpathGridFilter;
    }

    /// <summary>
    /// Without cross-reference info nothing is built. The grid comes from the cross-reference info
    /// with the depth filter, and it is docked and shown with all rows collapsed. From the old
    /// trigger, only a Manual-quality path is rebuilt here; for other qualities CallPath is left to
    /// the grid selection event.
    /// </summary>
    private void FillCallPathGrid(IDebugTrigger oldTrigger)
    {
      if (m_XRefInfo == null) // for status (XRefInfo is null)
        return;

      m_CallPathGrid = m_XRefInfo.InitCallPathGrid(m_CodeBlock, GetCallPathGridFilter()) as IDomainGrid;

      if (m_CallPathGrid != null)
      {
        var callPathGrid = (Siemens.Automation.UI.Controls.Grid.Grid)m_CallPathGrid.GetBaseControl();
        panelCallPathGrid.Controls.Add(callPathGrid);
        callPathGrid.Dock = DockStyle.Fill;

        callPathGrid.Body.GridLayout.IconGap = true;
        callPathGrid.Body.GridLayout.IconGapSize = 2;

        m_CallPathGrid.DoOperation();
        ((Siemens.Automation.UI.Controls.Grid.IGridTreeListView)callPathGrid.Body).CollapseAllRows();
      }

      // Select old callpath if it exists
      if (oldTrigger?.CallPath != null)
      {
        if (oldTrigger.PathQuality.Equals(CallPathQuality.Manual))
        {
          CallPath = new CallPath { IsFullyQualified = false };
          var callPathParts = new List<string>();
          // Walks the stored entries from last to first, adding each display string and pushing
          // each element with its stored net id and uid.
          foreach (CallPathEntry callpathEntry in oldTrigger.CallPath.Reverse())
          {
            callPathParts.Add(CallPathLexer.GetCallPathRepresentation(callpathEntry.CodeBlock, IecplUtilitiesFacade.Instance));
            CallPath.Push(new CallPathElement(callpathEntry.CodeBlock, callpathEntry.NetId, callpathEntry.UId));
          }

          // Setting the text raises TextChanged, which clears m_CallPathDetermined, so the flag
          // must be assigned after this line. The null-coalescing covers a CallPath that is still
          // null.
          this.textBoxCallpath.Text = string.Join(CallPathLexer.GetCallPathElementSeparator(), callPathParts.ToArray());
        }

        m_CallPathDetermined = this.CallPath?.IsFullyQualified ?? false;
      }
    }

    // Get all DBs which have generated by the given FB
    private object[] GetInstanceDbItems()
    {
      using (ICoreObjectCollection coreInstanceDbs = m_CodeBlock.CoreObject.GetLinkedObjects(FunctionalObjectData.GeneratedByThis))
      {
        var result = coreInstanceDbs
          .Cast<ICoreObject>()
          .Select(coreInstanceDb => new { coreObject = coreInstanceDb, datablock = IecplUtilitiesFacade.Instance.GetBusinessLogicBlock(coreInstanceDb) as IDataBlock })   // get IDataBlock of instance DB
          .Where(a => a.datablock != null)
          .Select(a => (object)new DBComboItem(a.datablock));  // Combo item wrapping the IDataBlock

        return result.ToArray();
      }
    }

    /// <summary>
    /// Any edit, including one made by code, means the text no longer stands for a grid-determined
    /// path.
    /// </summary>
    private void textBoxCallpath_TextChanged(object sender, System.EventArgs e)
    {
      this.m_CallPathDetermined = false;
    }

    /// <summary>
    /// Validates without storing and never sets e.Cancel, so focus can still leave the box with an
    /// invalid path.
    /// </summary>
    private void textBoxCallpath_Validating(object sender, CancelEventArgs e)
    {
      if(this.textBoxCallpath.Enabled)
        this.ValidateCallpath();
    }
    
    private void radioButtonNone_CheckedChanged(object sender, EventArgs e)
    {
      if(this.radioButtonNone.Checked)
        TriggerType = StatusTriggerConditionType.None;
    }

    private void radioButtonInstanceDB_CheckedChanged(object sender, EventArgs e)
    {
      if (this.radioButtonInstanceDB.Checked)
        TriggerType = StatusTriggerConditionType.InstanceDB;
    }

    /// <summary>
    /// Brings back the last grid path, which is null if nothing has been selected in the grid yet.
    /// </summary>
    private void radioButtonCallPath_CheckedChanged(object sender, EventArgs e)
    {
      if (this.radioButtonCallPath.Checked)
      {
        TriggerType = StatusTriggerConditionType.CallPath;
        this.CallPath = this.m_currentSelectedCallPath;
      }   
    }

    /// <summary>
    /// Manual entry uses the same CallPath type; CallPath itself is only set later, by a stored
    /// validation.
    /// </summary>
    private void radioButtonManual_CheckedChanged(object sender, EventArgs e)
    {
      if (this.radioButtonManual.Checked)
        TriggerType = StatusTriggerConditionType.CallPath;
    }

    /// <summary>
    /// Checking the manual radio first enables the text box before it is filled. The new text
    /// clears m_CallPathDetermined, so OK will parse and store it.
    /// </summary>
    private void buttonCopyManual_Click(object sender, EventArgs e)
    {
      this.radioButtonManual.Checked = true;

      this.textBoxCallpath.Text = (m_callPathParts != null && !m_callPathParts.Count.Equals(0)) ? string.Join(CallPathLexer.GetCallPathElementSeparator(), this.m_callPathParts) : string.Empty;
      this.textBoxCallpath.Focus();
    }

    /// <summary>
    /// Builds a fully qualified CallPath from the valid prefix of the event arrays. NetId and UId
    /// strings go through int.Parse, which throws on text that is not numeric.
    /// </summary>
    private void XRefInfo_CallPathSelectionChanged(object sender, CallPathArguments args)
    {
      int depth = GetDepthOfCallPath(args);
      this.CallPath = new CallPath( depth );
      this.CallPath.IsFullyQualified = true;

      m_callPathParts = new List<string>();

      for (int index = 0; index < depth; index++)
      {
        ICoreObject codeBlock = args.CoreObject[index];
        int netId = int.Parse(args.NetId[index]);
        int uId = int.Parse(args.UId[index]);

        this.CallPath.Push(new CallPathElement(codeBlock, netId, uId));

        m_callPathParts.Add(CallPathLexer.GetCallPathRepresentation(codeBlock, IecplUtilitiesFacade.Instance));
      }

      m_currentSelectedCallPath = CallPath;
      m_CallPathDetermined = true;
      this.buttonCopyManual.Enabled = this.radioButtonCallPath.Checked && m_callPathParts.Count > 0 && this.radioButtonManual.Enabled;
    }

    /// <summary>
    /// Throws if the three arrays differ in length; otherwise counts entries up to the first null
    /// in any array. Example: three entries with the third CoreObject null give depth 2.
    /// </summary>
    private static int GetDepthOfCallPath(CallPathArguments args)
    {
      if (args.CoreObject.Length != args.NetId.Length || args.NetId.Length != args.UId.Length)
        throw new InvalidOperationException("The supplied arrays of CoreObjects, NetIds and UIds must be of the same length.");

      int result = 0;
      for (int i = 0; i < args.CoreObject.Length; i++)
      {
        if (args.CoreObject[i] == null || args.NetId[i] == null || args.UId[i] == null)
          break;

        result++;
      }

      return result;
    }
    /// <summary>
    /// Removing the event handler stops the cross-reference object from holding a reference to the
    /// disposed dialog.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
      if( disposing )
      {
        this.m_TipInfoProvider.Dispose();

        if (this.m_CallPathGrid != null)
        {
          m_CallPathGrid.DisposeGrid();
          m_CallPathGrid = null;
        }
        if(m_XRefInfo != null)
          m_XRefInfo.CallPathSelectionChanged -= this.XRefInfo_CallPathSelectionChanged;
        if( components != null ) components.Dispose();
      }
      base.Dispose( disposing );
    }
    /// <summary>
    /// Creates and lays out the controls, applies localized resources and wires the event handlers.
    /// The constructor then replaces the bottom panel colour set here with the theme colour.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( TriggerConditionDialog ) );
      this.panelBottom = new Siemens.Automation.UI.Controls.Panel();
      this.buttonOK = new Siemens.Automation.UI.Controls.Button();
      this.buttonCancel = new Siemens.Automation.UI.Controls.Button();
      this.textBoxCallpath = new Siemens.Automation.UI.Controls.TextBox();
      this.comboBoxInstanceDB = new Siemens.Automation.UI.Controls.ComboBox();
      this.panel = new Siemens.Automation.UI.Controls.Panel();
      this.radioButtonManual = new Siemens.Automation.UI.Controls.RadioButton();
      this.buttonCopyManual = new Siemens.Automation.UI.Controls.Button();
      this.panelCallPathGrid = new Siemens.Automation.UI.Controls.Panel();
      this.radioButtonCallPath = new Siemens.Automation.UI.Controls.RadioButton();
      this.radioButtonNone = new Siemens.Automation.UI.Controls.RadioButton();
      this.radioButtonInstanceDB = new Siemens.Automation.UI.Controls.RadioButton();
      this.panelBottom.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.textBoxCallpath)).BeginInit();
      this.panel.SuspendLayout();
      this.SuspendLayout();
      // 
      // panelBottom
      // 
      Automation.UI.Dpi.DpiAwarenessHelper.ApplyAutoScaleDimension(this);
      Automation.UI.Dpi.DpiAwarenessHelper.ApplyAutoScaleMode(this);
      this.panelBottom.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(178)))), ((int)(((byte)(178)))), ((int)(((byte)(178))))
      );
      this.panelBottom.Controls.Add(this.buttonOK);
      this.panelBottom.Controls.Add(this.buttonCancel);
      resources.ApplyResources(this.panelBottom, "panelBottom");
      this.panelBottom.Name = "panelBottom";
      // 
      // buttonOK
      // 
      resources.ApplyResources(this.buttonOK, "buttonOK");
      this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.buttonOK.IconDisabled = ((System.Drawing.Bitmap)(resources.GetObject("buttonOK.IconDisabled")));
      this.buttonOK.IconDown = ((System.Drawing.Bitmap)(resources.GetObject("buttonOK.IconDown")));
      this.buttonOK.IconNormal = ((System.Drawing.Bitmap)(resources.GetObject("buttonOK.IconNormal")));
      this.buttonOK.IconOver = ((System.Drawing.Bitmap)(resources.GetObject("buttonOK.IconOver")));
      this.buttonOK.Name = "buttonOK";
      this.buttonOK.UseVisualStyleBackColor = false;
      // 
      // buttonCancel
      // 
      resources.ApplyResources(this.buttonCancel, "buttonCancel");
      this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.buttonCancel.IconDisabled = ((System.Drawing.Bitmap)(resources.GetObject("buttonCancel.IconDisabled")));
      this.buttonCancel.IconDown = ((System.Drawing.Bitmap)(resources.GetObject("buttonCancel.IconDown")));
      this.buttonCancel.IconNormal = ((System.Drawing.Bitmap)(resources.GetObject("buttonCancel.IconNormal")));
      this.buttonCancel.IconOver = ((System.Drawing.Bitmap)(resources.GetObject("buttonCancel.IconOver")));
      this.buttonCancel.Name = "buttonCancel";
      this.buttonCancel.UseVisualStyleBackColor = false;
      // 
      // textBoxCallpath
      // 
      resources.ApplyResources(this.textBoxCallpath, "textBoxCallpath");
      this.textBoxCallpath.Name = "textBoxCallpath";
      this.textBoxCallpath.ShouldValidateValue = true;
      this.textBoxCallpath.Text = string.Empty;
      this.textBoxCallpath.TextChanged += new System.EventHandler(this.textBoxCallpath_TextChanged);
      this.textBoxCallpath.Validating += new System.ComponentModel.CancelEventHandler(this.textBoxCallpath_Validating);
      // 
      // comboBoxInstanceDB
      // 
      resources.ApplyResources(this.comboBoxInstanceDB, "comboBoxInstanceDB");
      this.comboBoxInstanceDB.ComoBoxDropDownListWidth = Siemens.Automation.UI.Controls.ComboBoxDropDownListWidth.FIT;
      this.comboBoxInstanceDB.DisplayContextMenu = true;
      this.comboBoxInstanceDB.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.comboBoxInstanceDB.FormattingEnabled = true;
      this.comboBoxInstanceDB.ImageList = null;
      this.comboBoxInstanceDB.MouseHover = false;
      this.comboBoxInstanceDB.MultiLanguageText = null;
      this.comboBoxInstanceDB.Name = "comboBoxInstanceDB";
      this.comboBoxInstanceDB.PromptText = null;
      this.comboBoxInstanceDB.SeparatorsList = ((System.Collections.Generic.List<int>)(resources.GetObject("comboBoxInstanceDB.SeparatorsList")));
      this.comboBoxInstanceDB.ShowPromptText = false;
      this.comboBoxInstanceDB.ShowUnitText = false;
      this.comboBoxInstanceDB.UnitText = null;
      // 
      // panel
      // 
      this.panel.Controls.Add(this.radioButtonManual);
      this.panel.Controls.Add(this.buttonCopyManual);
      this.panel.Controls.Add(this.textBoxCallpath);

      this.panel.Controls.Add(this.panelCallPathGrid);

      this.panel.Controls.Add(this.radioButtonCallPath);
      this.panel.Controls.Add(this.comboBoxInstanceDB);
      this.panel.Controls.Add(this.radioButtonNone);
      this.panel.Controls.Add(this.radioButtonInstanceDB);
      resources.ApplyResources(this.panel, "panel");
      this.panel.Name = "panel";
      // 
      // radioButtonManual
      // 
      resources.ApplyResources(this.radioButtonManual, "radioButtonManual");
      this.radioButtonManual.AreaRectangle = new System.Drawing.Rectangle(0, 0, 528, 21);
      this.radioButtonManual.LabelLines = Siemens.Automation.UI.Controls.LabelLine.Two;
      this.radioButtonManual.Name = "radioButtonManual";
      this.radioButtonManual.ReadOnly = false;
      this.radioButtonManual.TabStop = true;
      this.radioButtonManual.UseVisualStyleBackColor = true;
      this.radioButtonManual.CheckedChanged += new System.EventHandler(this.radioButtonManual_CheckedChanged);
      // 
      // buttonCopyManual
      // 
      resources.ApplyResources(this.buttonCopyManual, "buttonCopyManual");
      this.buttonCopyManual.IconDisabled = ((System.Drawing.Bitmap)(resources.GetObject("buttonCopyManual.IconDisabled")));
      this.buttonCopyManual.IconDown = ((System.Drawing.Bitmap)(resources.GetObject("buttonCopyManual.IconDown")));
      this.buttonCopyManual.IconNormal = ((System.Drawing.Bitmap)(resources.GetObject("buttonCopyManual.IconNormal")));
      this.buttonCopyManual.IconOver = ((System.Drawing.Bitmap)(resources.GetObject("buttonCopyManual.IconOver")));
      this.buttonCopyManual.Name = "buttonCopyManual";
      this.buttonCopyManual.UseVisualStyleBackColor = false;
      this.buttonCopyManual.Click += new System.EventHandler(this.buttonCopyManual_Click);
      // 
      // panelCallPathGrid
      // 
      resources.ApplyResources(this.panelCallPathGrid, "panelCallPathGrid");
      this.panelCallPathGrid.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(138)))), ((int)(((byte)(138)))), ((int)(((byte)(138)))));
      this.panelCallPathGrid.Name = "panelCallPathGrid";
      // 
      // radioButtonCallPath
      // 
      resources.ApplyResources(this.radioButtonCallPath, "radioButtonCallPath");
      this.radioButtonCallPath.AreaRectangle = new System.Drawing.Rectangle(0, 0, 528, 21);
      this.radioButtonCallPath.LabelLines = Siemens.Automation.UI.Controls.LabelLine.Two;
      this.radioButtonCallPath.Name = "radioButtonCallPath";
      this.radioButtonCallPath.ReadOnly = false;
      this.radioButtonCallPath.TabStop = true;
      this.radioButtonCallPath.UseVisualStyleBackColor = true;
      this.radioButtonCallPath.CheckedChanged += new System.EventHandler(this.radioButtonCallPath_CheckedChanged);
      // 
      // radioButtonNone
      // 
      resources.ApplyResources(this.radioButtonNone, "radioButtonNone");
      this.radioButtonNone.AreaRectangle = new System.Drawing.Rectangle(0, 0, 528, 21);
      this.radioButtonNone.LabelLines = Siemens.Automation.UI.Controls.LabelLine.Two;
      this.radioButtonNone.Name = "radioButtonNone";
      this.radioButtonNone.ReadOnly = false;
      this.radioButtonNone.TabStop = true;
      this.radioButtonNone.UseVisualStyleBackColor = true;
      this.radioButtonNone.CheckedChanged += new System.EventHandler(this.radioButtonNone_CheckedChanged);
      // 
      // radioButtonInstanceDB
      // 
      resources.ApplyResources(this.radioButtonInstanceDB, "radioButtonInstanceDB");
      this.radioButtonInstanceDB.AreaRectangle = new System.Drawing.Rectangle(0, 0, 528, 21);
      this.radioButtonInstanceDB.LabelLines = Siemens.Automation.UI.Controls.LabelLine.Two;
      this.radioButtonInstanceDB.Name = "radioButtonInstanceDB";
      this.radioButtonInstanceDB.ReadOnly = false;
      this.radioButtonInstanceDB.TabStop = true;
      this.radioButtonInstanceDB.UseVisualStyleBackColor = true;
      this.radioButtonInstanceDB.CheckedChanged += new System.EventHandler(this.radioButtonInstanceDB_CheckedChanged);
      // 
      // TriggerConditionDialog
      // 
      this.AcceptButton = this.buttonOK;
      this.CancelButton = this.buttonCancel;
      resources.ApplyResources(this, "$this");
      this.Controls.Add(this.panel);
      this.Controls.Add(this.panelBottom);
      this.Name = "TriggerConditionDialog";
      this.panelBottom.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.textBoxCallpath)).EndInit();
      this.panel.ResumeLayout(false);
      this.ResumeLayout(false);
    }
  }
}
