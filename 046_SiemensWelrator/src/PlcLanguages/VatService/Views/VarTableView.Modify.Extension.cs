using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Model.Debugging;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;
using Siemens.Welrator.PlcLanguages.VatService.Jobs;

namespace Siemens.Welrator.PlcLanguages.VatService.Views
{
 
  internal class VarTableViewModifyExtension : VarTableViewDomainGridObjectFactory
  {
    #region [Internal/Private/Protected Members]
    #region private fields

    private VarLineCollectionView m_VarLineCollectionView;

    /// <summary>
    /// Code for SMP/F addresses not being yet supported by monitor functionality in V13, therefore
    ///   there is a line which we got exception for while starting monitoring.
    /// Keep line for UI update of monitor jobs.
    /// </summary>
    private IVarLine m_ModifyJobLimitationExceededLine;
    private int m_ModifyJobLimitationExceededLineNum = 0;

    private int m_ModifyWaitTime;
    private int m_ModifyNowWaitTime;
    private int m_ModifyOnceToZeroWaitTime;
    private int m_ModifyOnceToOneWaitTime;

    private List<VarLine> m_ModifySingleShotVarLines = new List<VarLine>();
    private List<VarLine> m_ModifyOnceVarLines = new List<VarLine>();

    private bool m_ModifyCyclicIsActive;
    private bool m_StartModifyJob;
    private bool m_StartModifySingleShot;
    private bool m_StartModifyOnceToZero;
    private List<IVarLine> m_ModifyLinesOnceToZero;
    private bool m_StartModifyOnceToOne;
    private List<IVarLine> m_ModifyLinesOnceToOne;
    private bool m_NewConnectionInitiatedModify;
    private int m_DevicesOnlineCounterForModify;
    private bool m_ReadyForModify;
    private bool m_ModifyEnabled;
    private bool m_ModifyNowEnabled;
    private bool m_EnableOutputsEnabled;

    #endregion

    #region internale properties

    internal int ModifyWaitTime
    {
      get { return m_ModifyWaitTime; }
      set { m_ModifyWaitTime = value; }
    }

    internal int ModifyNowWaitTime
    {
      get { return m_ModifyNowWaitTime; }
      set { m_ModifyNowWaitTime = value; }
    }

    internal int ModifyOnceToZeroWaitTime
    {
      get { return m_ModifyOnceToZeroWaitTime; }
      set { m_ModifyOnceToZeroWaitTime = value; }
    }

    internal int ModifyOnceToOneWaitTime
    {
      get { return m_ModifyOnceToOneWaitTime; }
      set { m_ModifyOnceToOneWaitTime = value; }
    }

    internal int ModifyOnceSelectionWaitTime { get; set; }

    #endregion

    #region DisplayCommand Methodes

    public long Modify(string sWaitTime)
    {
      ModifyWaitTime = Convert.ToInt32(sWaitTime);
      return StartModifyJobs();
    }

    public long ModifyOnce(string sWaitTime)
    {
      if (Table == null)
      {
        return 1;
      }

      ModifyNowWaitTime = Convert.ToInt32(sWaitTime);

      if (!ModifyNowEnabled)
      {
        return 1;
      }

      return StartModifyOnce();
    }

    public long ModifyOnceSelection(string sWaitTime)
    {
      if (Table == null)
      {
        return 1;
      }

      ModifyNowWaitTime = Convert.ToInt32(sWaitTime);

      if (!ModifyNowEnabled)
      {
        return 1;
      }

      if (GridSelectionProvider == null)
      {
        return 1;
      }

      var allSelectedLineViews = ((IEnumerable)((ISelectionProvider)GridSelectionProvider).GetSelectedComponents()).OfType<VarLineView>().ToList();

      // SSMP-9642: Modification of outputs
      IList<VarLine> allSelectedLines = allSelectedLineViews.Select(lineView => lineView.Line).ToList();

      ModifyOnceSelectionWaitTime = Convert.ToInt32(sWaitTime);
      ModifyLinesOnceSelection = new List<IVarLine>();

      // Lines that fail CanModifyNowTo are skipped silently; an empty result makes
      // StartModifyOnceSelection return 1.
      foreach (VarLine varLine in allSelectedLines)
      {
        //SMP700 team also wrote in the SPEC that Once-Json job limitations should be ignored
        var lineCanBeModified = CanModifyNowTo(varLine);

        if (lineCanBeModified)
        {
          // Ticking the checkbox through the property adapter goes through data binding; the
          // second check adds the line only if the checkbox really became checked.
          if (!varLine.ModifyValue.Checked)
          {
            // mark the ModifyValue checkbox and add line afterwards
            ((IPropertyAdapter) varLine.Properties["ModifyValueCheckBox"]).PropertyValue = true;
          }

          // only for lines with checked ModifyValue checkbox
          if (varLine.ModifyValue.Checked)
          {
            ModifyLinesOnceSelection.Add(varLine);
          }
        }
      }

      return StartModifyOnceSelection();
    }

    public long ModifyOnceToZero(string sCurrentRow, string sWaitTime)
    {
      if (Table == null)
      {
        return 1;
      }

      // Entry mode has no selection, so exactly one row is used; a row index at or past the line
      // count returns 1 before any line is touched.
      List<int> selectedRows = new List<int>(1);

      // in entry mode we have no selection and we use CurrentRow
      int localCurrentRow = Convert.ToInt32(sCurrentRow);

      if (localCurrentRow >= Table.VarLineCollection.Count)
      {
        return 1;
      }

      selectedRows.Add(localCurrentRow);

      ModifyOnceToZeroWaitTime = Convert.ToInt32(sWaitTime);
      ModifyLinesOnceToZero = new List<IVarLine>();

      for (int i = 0; i < selectedRows.Count; i++)
      {
        var line = Table.VarLineCollection[selectedRows[i]] as VarLine;

        //SMP700 team also wrote in the SPEC that Once-Json job limitations should be ignored
        var lineCanBeModified = CanModifyNowToZeroOrOne(line);

        if (lineCanBeModified)
        {
          ModifyLinesOnceToZero.Add(line);
          ((IPropertyAdapter)line.Properties["Value"]).PropertyValue = "16#0";
          if (!line.ModifyValue.Checked)
          {
            // mark the ModifyValue checkbox and add line afterwards
            ((IPropertyAdapter)line.Properties["ModifyValueCheckBox"]).PropertyValue = true;
          }
        }
      }

      return StartModifyOnceToZero();
    }

    public long ModifyOnceToOne(string sCurrentRow, string sWaitTime)
    {
      if (Table == null)
      {
        return 1;
      }

      List<int> selectedRows = new List<int>(1);

      // in entry mode we have no selection and we use CurrentRow
      int localCurrentRow = Convert.ToInt32(sCurrentRow);
      if (localCurrentRow >= Table.VarLineCollection.Count)
      {
        return 1;
      }

      selectedRows.Add(localCurrentRow);

      ModifyOnceToOneWaitTime = Convert.ToInt32(sWaitTime);
      ModifyLinesOnceToOne = new List<IVarLine>();

      for (int i = 0; i < selectedRows.Count; i++)
      {
        var line = Table.VarLineCollection[selectedRows[i]] as VarLine;

        //SMP700 team also wrote in the SPEC that Once-Json job limitations should be ignored
        var lineCanBeModified = CanModifyNowToZeroOrOne(line);

        if (lineCanBeModified)
        {
          ModifyLinesOnceToOne.Add(line);
          ((IPropertyAdapter)line.Properties["Value"]).PropertyValue = "16#1";

          if (!line.ModifyValue.Checked)
          {
            // mark the ModifyValue checkbox and add line afterwards
            ((IPropertyAdapter)line.Properties["ModifyValueCheckBox"]).PropertyValue = true;
          }
        }
      }

      return StartModifyOnceToOne();
    }

    /// <summary>
    /// Check that var line was modified but job stopped.
    /// </summary>
    internal bool WasModifiedOnce(IVarLine line)
    {
      VarLine varLine = line as VarLine;
      if (varLine == null)
      {
        return false;
      }

      if (varLine.IsDeleting || varLine.IsDisposed)
      {
        return false;
      }

      bool wasModifiedOnce = false;
      if (m_ModifyOnceVarLines != null)
      {
        if (m_ModifyOnceVarLines.Contains(varLine))
        {
          wasModifiedOnce = true;
        }
      }

      // Single-shot lines count as modified once too, while the timer has not yet cleared them.
      if (!wasModifiedOnce)
      {
        // besonders bei langen Jobs funktioneirt der Check nur, weil Gerätestatus STOP
        // Für RUN bleibt die Zeile rot markiert bis der Job fertig ist
        // Aufzuräumen aber eher nicht über den Zeitservice, weil der sich beim Startup
        // schon manchmal verabschiedet hat, zu Lasten der Zeilen, die älter sind und nicht mehr
        // aufgeräumt werden können (also der Eintrag im Hashable holen ja aber löschen des Eintrages nicht))

        if (m_ModifySingleShotVarLines != null)
        {
          if (m_ModifySingleShotVarLines.Contains(varLine))
          {
            wasModifiedOnce = true;
          }
        }
      }

      return wasModifiedOnce;
    }

    internal void UpdateModifyValuesAllVisibleLines()
    {
      if (Table == null)
      {
        return;
      }

      var currentTopRow = Table.CurrentTopRow;
      var currentBottomRow = Table.CurrentBottomRow;

      // The bottom row is exclusive.
      for (int row = currentTopRow; row < currentBottomRow ; row++)
      {
        var line = Table.VarLineCollection[row] as VarLine;
        
        if (line != null)
        {
          line.VarLineView.DoUpdatedModifyValueChange();
        }

      }
    }

    /// <summary>
    /// Called in the context menu to check for check state.
    /// </summary>
    /// <returns></returns>
    public long IsEnablePeripheralOutputs()
    {
      // If the table is hidden or closed (not there)  -> disabled
      if (Table != null && Table.IsPeripheralOutputsEnabled && !Table.DisablesPeripheryOutputs)
      {
        return 1;  // true
      }
      else
      {
        return 0;  // false
      }
    }

    public long EnablePeripheralOutputs()
    {
      if (Table == null)
      {
        return 1;
      }

      // CanEnablePeripheralOutputs() sets button to disabled, if not possible
      if (!CanEnablePeripheralOutputs())
      {
        return 1;
      }

      if (!Table.IsPeripheralOutputsEnabled)
      {
        // The button is disabled before the state change and is enabled again elsewhere, so a
        // second click cannot start another change meanwhile.
        DisableEnableOutputsButton();
        // enable
        Table.EnablePeripheralOutputs();
      }
      else
      {
        DisableEnableOutputsButton();
        // disable
        Table.DisablePeripheralOutputs();
      }

      return 0;
    }

    #endregion

    public override Siemens.Automation.Basics.IDlc Clone(Siemens.Automation.Basics.IWorkingContext workingContext)
    {
      Siemens.Automation.Basics.IDlc clone = new VarTableViewModifyExtension();
      clone.Attach(workingContext);
      return clone;
    }

    [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "By design with full functionality and better readble coding.")]
    public override IDomainGridObjectCollection GetRootItems(object context, string policy, IDomainGridObjectCollectionContext collContext)
    {
      if (context == null)
      {
        return null;
      }

      if (policy == null)
      {
        return null;
      }

      if (collContext == null)
      {
        return null;
      }

      if (!(context is ICoreObject))
      {
        return null;
      }

      if (!((ICoreObject)context).IsTypeOf(VarTableData.FullName))
      {
        throw new ArgumentException("Invalid context object for watch table editor passed: " + context.GetType().FullName, "context");
      }

      // The flag marks the initialisation window; an exception from InitView leaves it set.
      IsCurrentlyInitialized = true;

      // A new context clears the old view first, including the collection view of the old table.
      if (context != ContextObject)
      {
        if (ContextObject != null)
        {
          // Clear old data
          ClearVarTableView();
          if (m_VarLineCollectionView != null)
          {
            m_VarLineCollectionView.Close();
            m_VarLineCollectionView = null;
          }
        }

        InitView((ICoreObject)context, policy, collContext);
      }

      if (m_VarLineCollectionView == null)
      {
        m_VarLineCollectionView = ((VarLineCollection)Table.VarLineCollection).CreateVarLineCollectionView();
      }

      IsCurrentlyInitialized = false;
      return m_VarLineCollectionView;
    }

    public override void InitView(ICoreObject context, string policy, IDomainGridObjectCollectionContext collContext)
    {
      if (Table == null)
      {
        // Buttons start enabled for a fresh table.
        ModifyEnabled = true;
        ModifyNowEnabled = true;
        EnableOutputsEnabled = true;

        base.InitView(context, policy, collContext);

        if (Table != null)
        {
          // A table not fully initialised is opened inside the frame detour scope so the view
          // frame is active during Open.
          if (!Table.IsInitializedCompletely)
          {
            Siemens.Welrator.PlcLanguages.VatService.ApplicationServices.ViewFrameDetour.ActiveViewFrameDetourFactory f = new Siemens.Welrator.PlcLanguages.VatService.ApplicationServices.ViewFrameDetour.ActiveViewFrameDetourFactory(DomainGrid.ViewFrame);
            using (f.Create())
            {
              Table.Open();
            }
          }

          Table.VarTableView = this;
          SignInEvents();
        }
      }
    }

    #region DisplayCommand Factories

    public override bool ModifyCol
    {
      get
      {
        if (Table == null)
        {
          return false;
        }
        // Modify counts as shown only when all three modify columns are visible.
        return Table.GetColumnVisibility("ModifyValueCheckBox") && Table.GetColumnVisibility("ModifyValueBMP2") && Table.GetColumnVisibility("ModifyValue");
      }
      internal set
      {
        if (Table == null)
        {
          return;
        }
        if (Table.IsReadOnly)
        {
          return;
        }

        ICommand command = this.Service.CommandProcessor.CreateCommand("IECPL.VatService.SetColumnVisibility");
        command.Arguments.Add("ModifyValue", value);
        command.Arguments.Add("ModifyValueCheckBox", value);
        command.Arguments.Add("ModifyValueBMP2", value);

        // The modify trigger column follows the modify columns only in expert mode.
        if (Expert)
        {
          command.Arguments.Add("ModifyTrigger", value);
        }

        IList list = new List<VarTable>(1);
        list.Add(Table);
        command.CommandObjects = list;
        command.CommandTarget = this.Service;

        this.Service.CommandProcessor.Execute(command);
      }
    }

    public override bool Expert
    {
      get
      {
        if (Table == null)
        {
          return false;
        }
        return ((VarTable)Table).ExpertMode;
      }
      internal set
      {
        if (Table == null)
        {
          return;
        }
        if (Table.IsReadOnly)
        {
          return;
        }

        ICommand command = this.Service.CommandProcessor.CreateCommand("IECPL.VatService.SetColumnVisibility");
        command.Arguments.Add("MonitorTrigger", value);
        command.Arguments.Add("ModifyTrigger", value);
        command.Arguments.Add("ExpertMode", value);
        IList list = new List<VarTable>(1);
        list.Add(Table);
        command.CommandObjects = list;
        command.CommandTarget = this.Service;

        this.Service.CommandProcessor.Execute(command);

        // Visible lines are refreshed since expert mode changes which trigger columns they show.
        UpdateAllVisibleLines();
      }
    }

    /// <summary>
    /// Method to describe which of the buttons in group "hide columns" can be displayed enabled.
    /// </summary>
    /// <returns></returns>
    public override long ServiceHideColumnExpandMode()
    {
      if (Table == null)
      {
        return 0;
      }
      if (Expert)
      {
        // Returns 1 when both trigger columns show, 2 when only monitor, 3 when only modify,
        // otherwise 0.
        if (Table.GetColumnVisibility("MonitorTrigger") && Table.GetColumnVisibility("ModifyTrigger"))
        {
          // both to hide
          return 1;
        }
        if (Table.GetColumnVisibility("MonitorTrigger") && !Table.GetColumnVisibility("ModifyTrigger"))
        {
          // hide only monitor
          return 2;
        }
        if (!Table.GetColumnVisibility("MonitorTrigger") && Table.GetColumnVisibility("ModifyTrigger"))
        {
          // hide only modify
          return 3;
        }
      }
      return 0;
    }

    public override long EnableExpertMode()
    {
      if (!Expert)
      {
        // on
        Expert = true;
        if (ModifyCol)
        {
          return 1; // pressed and enabled
        }
        return 2;  // pressed but not enabled
      }
      else
      {
        // off
        Expert = false;
        return 0; // not pressed
      }
    }

    public override long EnableModify()
    {
      if (ModifyCol)
      {
        // off
        ModifyCol = false;
        return 0;  // not pressed
      }
      else
      {
        // on
        ModifyCol = true;
        if (Expert)
        {
          return 2;
        }
        return 1;
      }
    }

    public override long ShowModifyColumn()
    {
      if (!ModifyCol)
      {
        // on
        ModifyCol = true;
        if (ForceCol)
        {
          // now to compact mode
          if (!Expert)
          {
            // Return codes: 1 or 5 for debugging layout, 3 or 7 when force columns are also
            // visible, the higher value with expert mode on; 0 when the column was already shown.
            return 3; // 26370 not pressed, but modify, monitor,force trigger and nominal value columns visible
          }
          else
          {
            return 7; // 28242 Expert mode with modidy, monitor, force trigger, modify and force trigger, nominal value
          }
        }
        // now to debugging mode
        if (!Expert)
        {
          return 1; //  Button not pressed but wished columns visible
        }
        else
        {
          return 5;  // 28239   "Debugging" button active and "Expert" mode is on
        }
      }
      return 0;
    }

    /// <summary>
    /// method to describe which of the hiding in group "hide columns" can be displayed enabled.
    /// </summary>
    /// <returns></returns>
    public override long ServiceHideColumnModify()
    {
      if (Table == null)
      {
        return 0;
      }

      if (ModifyCol)
      {
        return 0;
      }
      else
      {
        return 1;
      }
    }

    #endregion

    /// <summary>
    /// Update gui.
    /// changes are only in pipe-line and ModifyValue column might should no longer be visible
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "By design for better clearity.")]
    public override void UpdateLayoutSettings(List<string> changedColumns)
    {
      if (changedColumns == null)
      {
        return;
      }

      // make button active if neccessary
      if (changedColumns.Contains("ModifyValue"))
      {
        this.GridActionHandler.InvokeAction("ServiceHideColumnModify");
      }
      // DisplayFormat
      if (changedColumns.Contains("Format"))
      {
        this.GridActionHandler.InvokeAction("ServiceHideColumnDisplayFormat");
      }
      // MonitorValue
      if (changedColumns.Contains("MonitorValue"))
      {
        this.GridActionHandler.InvokeAction("ServiceHideColumnMonitorValue");
      }
      // Expertmode
      if (changedColumns.Contains("MonitorTrigger") || changedColumns.Contains("ModifyTrigger"))
      {
        this.GridActionHandler.InvokeAction("ServiceHideColumnExpandMode");
      }
      // Comment
      if (changedColumns.Contains("TagComment"))
      {
        this.GridActionHandler.InvokeAction("ServiceHideColumnTagComment");
      }

      // Every changed column gets its width reset, one grid action per column via CurrentColId.
      foreach (string col in changedColumns)
      {
        CurrentColId = col;
        this.GridActionHandler.InvokeAction("ServiceSetColWidth");
      }
    }

    /// <summary>
    /// Initalize the column width
    /// </summary>
    public override void ServiceInitColWidth()
    {
      List<string> cols = new List<string>();
      cols.Add("TagName");
      cols.Add("Address");
      cols.Add("Format");
      cols.Add("MonitorValue");
      cols.Add("MonitorTrigger");
      cols.Add("ModifyTrigger");
      cols.Add("ModifyValue");
      cols.Add("Comment");
      cols.Add("TagComment");

      // CurrentColId must be set before each invoke because the action reads it.
      foreach (string col in cols)
      {
        CurrentColId = col;
        this.GridActionHandler.InvokeAction("ServiceSetColWidth");
      }

      base.ServiceInitColWidth();
    }

    public override Object CanDisplayCommand(string CommandID, ICommandUIUpdate updateUI)
    {
      if (!HasFocus)
      {
        return false;
      }
      if (CommandID == null)
      {
        return false;
      }
      if (updateUI == null)
      {
        return false;
      }

      // Table is dereferenced here without a null check, so focus implies an open table.
      if (Table.IsReadOnly && !IsMonitorAllowedToProcessWithAccessRights(CommandID))
      {
        return false;
      }

      switch (CommandID)
      {
        case "IECPL.VATViewer.EnableDisplayFormat":
          {
            if (DisplayFormatCol)
            {
              updateUI.Checked = true;
            }
            else
            {
              updateUI.Checked = false;
            }
            return true;
          }

        case "IECPL.VATViewer.EnableExpertMode":
          {
            if (Expert)
            {
              updateUI.Checked = true;
            }
            else
            {
              updateUI.Checked = false;
            }
            return true;
          }

        case "IECPL.VATViewer.EnableTagComment":
          {
            if (TagCommentCol)
            {
              updateUI.Checked = true;
            }
            else
            {
              updateUI.Checked = false;
            }
            return true;
          }
        case "IECPL.VATViewer.EnableMonitor":
          {
            if (MonitorCol)
            {
              updateUI.Checked = true;
            }
            else
            {
              updateUI.Checked = false;
            }
            return true;
          }

        case "IECPL.VATViewer.EnableModify":
          {
            if (ModifyCol)
            {
              updateUI.Checked = true;
            }
            else
            {
              updateUI.Checked = false;
            }
            return true;
          }

        case "IECPL.VATViewer.EnableForce":
          {
            return false;
          }

        case "IECPL.VATViewer.Monitor":
          {
            if ((Table != null) && MonitorCyclicIsActive == true)
            {
              updateUI.Checked = true;
            }
            else
            {
              updateUI.Checked = false;
            }
            return CanMonitor();
          }

        case "IECPL.VATViewer.MonitorOnce":
          {
            return CanMonitorNow();
          }

        case "IECPL.VATViewer.Modify":
          {
            if ((Table != null) && ModifyCyclicIsActive == true)
            {
              updateUI.Checked = true;
            }
            else
            {
              updateUI.Checked = false;
            }
            return CanModify();
          }

        case "IECPL.VATViewer.ModifyOnce":
          {
            return CanModifyNow();
          }

        case "IECPL.VATViewer.ModifyOnceSelection":
          {
            return CanModifySelectionNow();
          }

        case "IECPL.VATViewer.ModifyOnceToZero":
          {
            return CanModifyNowTo();
          }

        case "IECPL.VATViewer.ModifyOnceToOne":
          {
            return CanModifyNowTo();
          }

        case "IECPL.VATViewer.Forcen":
          {
            return false;
          }

        case "IECPL.VATViewer.ForcenToZero":
          {
            return false;
          }

        case "IECPL.VATViewer.ForcenToOne":
          {
            return false;
          }

        case "IECPL.VATViewer.ForceDelete":
          {
            return false;
          }

        case "VATViewer.ShowForceValues":
          {
            return false;
          }

        case "IECPL.VATViewer.EnablePeripheralOutputs":
          {
            // When this table owns the enabled outputs, the button is checked and usable only in
            // expert mode; when another table owns them it is shown checked but disabled.
            if (IsPeripheralOutputsEnabled())
            {
              updateUI.Checked = true;
              // second condition due to the fact, that if a STEP7 Table is not closed when monitoring and we change in the STEP7 HW Conf we would loose the debug panel
              // of STEP7 HW conf... (this should not happen because a checkall of VAT only shows warning and he disable the monitor.. )
              return IsResponsibleForEnabledPeripheralOutput() && Expert;
            }
            else
            {
              // if another table enabled, we can't and should not be able to disable from outside
              if (IsPeripheralOutputsEnabledExternal())
              {
                updateUI.Checked = true;
                return false;
              }
              updateUI.Checked = false;
              // normally we can (or not, see EnalePeripreralOutput) enable the peripheral outputs
              if (Expert)
              {
                return CanEnablePeripheralOutputs();
              }
              return false;
            }
          }

        default:
          {
            return false;
          }
      }
    }

    [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "By design with full functionality and better readble coding.")]
    public override bool CanClose()
    {
      //parent object is disposed (e.g project is closing) return true
      //otherwiese some elements of the UI are already freed and the handling of the debug jobs fails with execption
      if (base.IsDisposed)
      {
        return true;
      }

      IList<IVarTable> modifyRunningTables;
      IList<IVarTable> otherRunningTables;
      IList<IVarTable> runningInPeripheralOutputsTableList;

      Service.GetTablesWithRunningModifyOrEnablePeripheryOutputJobs(new IVarTableInternal[] { Table }, out modifyRunningTables, out otherRunningTables, out runningInPeripheralOutputsTableList);

      Siemens.Welrator.Lang.VatService.Jobs.JobTerminator jobTerminator = new Siemens.Welrator.Lang.VatService.Jobs.JobTerminator(Service.ThreadSynchronizer, Service.DebugService.SynchronizerJobIds, Service.FeedbackService);

      return jobTerminator.TryTerminatingRunningJobsWithUserFeedback(modifyRunningTables, otherRunningTables, runningInPeripheralOutputsTableList);
    }

    /// <summary>
    /// 3 has priority for fail-safe operands, then 2 for outputs enabled with modify running, 1 for
    /// outputs enabled only, 0 otherwise.
    /// </summary>
    public override long CanCloseMessageBox()
    {
      // SSMP-5708
      if (Table.RunningModifyJobsContainFailsafeOperands)
      {
        return 3;
      }
      if (1 == IsEnablePeripheralOutputs())
      {
        if (1 == IsModifyRunning(string.Empty))
        {
          return 2;
        }

        return 1;
      }
      return 0;
    }

    public override bool ConnectVatDevicesForModify()
    {
      bool requestSent = false;
      bool requestInitiated = false;
      m_NewConnectionInitiatedModify = false;

      if (TargetEditorDisposed)
      {
        return requestSent;
      }

      if (Table.Device == null)
      {
        return requestSent;
      }

      var device = (VatDevice)Table.Device;
      // Start a new connection if the device is not connected
      if (device.IsConnecting())
      {
        // A device that is already connecting counts as a new connection too, and the caller is
        // told a request is under way even though no command is sent.
        m_DevicesOnlineCounterForModify++;
        m_NewConnectionInitiatedModify = true;
        // no active go online request instread a monitor request was initiated
        requestInitiated = true;
      }
      else if (!device.IsConnected())
      {
        if (Table.GoOnlineIfModifyStarts)
        {
          AddVatDeviceForGoOnlineCommand(Table.Device);
          m_DevicesOnlineCounterForModify++;
          m_NewConnectionInitiatedModify = true;
        }
        else
        {
          // With GoOnlineIfModifyStarts off, a disconnected device makes this return false, so
          // callers try to start the job directly and their Can-checks reject it.
          return false;
        }
      }

      // ReadyForModify is set only when no go-online command holds devices, meaning every device
      // is already connected.
      if (GoOnlineCommand == null || GoOnlineCommand.CommandObjects == null || GoOnlineCommand.CommandObjects.Count == 0)
      {
        m_ReadyForModify = true; // All connections have been established
      }

      requestSent = ExecuteGoOnlineCommand();
      return (requestSent || requestInitiated);
    }

    public override void OnConnectionStateChangeOnline(object resultObject, Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.DeviceResultArgs resultArgs)
    {
      // Answer can be late when subsystem is closing or nothing should be done because
      // dialogue window must not be opened.
      if (IsClosing || (IsDisposed == true))
      {
        return;
      }

      //SMP700 Bug 9431 doSTOP performance improvements: update screen last part
      this.GridActionHandler.InvokeGridAction("EditorFrameOnline");

      base.OnConnectionStateChangeOnline(resultObject, resultArgs);
      UpdateModifyValuesAllVisibleLines();
      UpdateJobLimitationExceeded();
    }

    public override void OnConnectionStateChangeOffline(object resultObject, Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.DeviceResultArgs resultArgs)
    {
      // Answer can be late when subsystem is closing or nothing should be done because
      // dialogue window must not be opened.
      if (IsClosing || (IsDisposed == true))
      {
        return;
      }

      // Reset flags
      m_StartModifyJob = false;
      m_StartModifyOnceToOne = false;
      m_StartModifyOnceToZero = false;
      m_StartModifySingleShot = false;

      m_ModifyCyclicIsActive = false;
      m_DevicesOnlineCounterForModify = 0;
      m_NewConnectionInitiatedModify = false;
      m_ReadyForModify = false;

      // Check if modify or monitoring buttons needs to be enabled (Bug 10638: For requests with device cleared)
      EnableModifyButton();
      EnableModifyNowButton();

      base.OnConnectionStateChangeOffline(resultObject, resultArgs);
      //SMP700 Bug 9431 doSTOP performance improvements: update screen last part
      this.GridActionHandler.InvokeGridAction("EditorFrameOffline");
      UpdateModifyValuesAllVisibleLines();
    }

    public override bool ModifyCyclicIsActive
    {
      get { return m_ModifyCyclicIsActive; }
      set { m_ModifyCyclicIsActive = value; }
    }
    public override bool StartModifyJob
    {
      get { return m_StartModifyJob; }
      set { m_StartModifyJob = value; }
    }

    public override bool StartModifySingleShot
    {
      get { return m_StartModifySingleShot; }
      set { m_StartModifySingleShot = value; }
    }

    public override bool StartModifyOnceToZeroFlag
    {
      get { return m_StartModifyOnceToZero; }
      set { m_StartModifyOnceToZero = value; }
    }
    public override List<IVarLine> ModifyLinesOnceToZero
    {
      get { return m_ModifyLinesOnceToZero; }
      set { m_ModifyLinesOnceToZero = value; }
    }

    public override bool StartModifyOnceToOneFlag
    {
      get { return m_StartModifyOnceToOne; }
      set { m_StartModifyOnceToOne = value; }
    }
    public override List<IVarLine> ModifyLinesOnceToOne
    {
      get { return m_ModifyLinesOnceToOne; }
      set { m_ModifyLinesOnceToOne = value; }
    }

    public override bool NewConnectionInitiatedModify
    {
      get { return m_NewConnectionInitiatedModify; }
      set { m_NewConnectionInitiatedModify = value; }
    }
    public override int DevicesOnlineCounterForModify
    {
      get { return m_DevicesOnlineCounterForModify; }
      set { m_DevicesOnlineCounterForModify = value; }
    }
    public override bool ReadyForModify
    {
      get { return m_ReadyForModify; }
      set { m_ReadyForModify = value; }
    }

    public override long IsModifyRunning(string trigger)
    {
      if (Table != null && ModifyCyclicIsActive && !Table.IsStoppingModifyJobs)
      {
        return 1; // true;
      }
      else
      {
        return 0; // false;
      }
    }

    public override bool CanModify()
    {
      if (Table == null)
      {
        return false;
      }
      if (Expert == false)
      {
        return false;
      }
      if (ModifyCol == false)
      {
        return false;
      }
      // VatLine exists and has
      if (Table.VarLineCollection.Count == 0)
      {
        return false;
      }
      if (ModifyEnabled == false)
      {
        return false;
      }

      // Germs92207
      // check if even for jobs to be terminated the line is only empty mode, we disable the button
      // (i.e. all VatLines should  be only "empty mode" (!ContainsLinesToModify))
      if (Table.ContainsLinesToModify == false && Table.IsModifying == false)
      {
        return false;
      }

      var device = Table.Device as VatDevice;
      // A missing device or one that is not a VatDevice disables the button.
      if (device != null && device.IsConnected() && device.CanJob(VarJobBase.GetDebugJobType(VatJob.Modify)))
      {
        if ((device.CurrentOperatingState.IsRunning == true) ||
                (device.CurrentOperatingState.IsStoppedOrHalted == true))
        {
          return true;
        }
      }
      return false;
    }

    public override bool CanModifyNow()
    {
      if (Table == null)
      {
        return false;
      }
      if (ModifyCol == false)
      {
        return false;
      }
      // VatLine exists and has
      if (Table.VarLineCollection.Count == 0)
      {
        return false;
      }
      // with enable flag
      if (Table.ContainsLinesToModify == false)
      {
        return false;
      }
      if (ModifyNowEnabled == false)
      {
        return false;
      }

      var device = Table.Device as VatDevice;
      if (device != null && device.IsConnected() && device.CanJob(VarJobBase.GetDebugJobType(VatJob.Modify)))
      {
        if ((device.CurrentOperatingState.IsRunning == true) ||
                (device.CurrentOperatingState.IsStoppedOrHalted == true))
        {
          return true;
        }
      }
      return false;
    }

    public override bool CanModifyNowTo()
    {
      if (Table == null)
      {
        return false;
      }
      // VatLine exists and has
      if (Table.VarLineCollection.Count == 0)
      {
        return false;
      }
      // with enable flag
      if (ModifyNowEnabled == false)
      {
        return false;
      }

      if (GridSelectionProvider == null)
      {
        return false;
      }

      VarLineView lineView = ((ISelectionProvider)GridSelectionProvider).PrimarySelection as VarLineView;
      if (lineView == null)
      {
        return false;
      }

      VarLine line = lineView.Line;

      var canModifyNowToZeroOrOne = CanModifyNowToZeroOrOne(line);
      if (!canModifyNowToZeroOrOne)
      {
        return false;
      }

      var device = Table.Device as VatDevice;
      if (device != null && (device.IsConnected() && device.CanJob(VarJobBase.GetDebugJobType(VatJob.Modify))))
      {
        if ((device.CurrentOperatingState.IsRunning == true) ||
                (device.CurrentOperatingState.IsStoppedOrHalted == true))
        {
          return true;
        }
      }

      return false;
    }

    public override long StartModifyJobs()
    {
      if (Table == null)
      {
        return 1;
      }

      // The same command toggles: 0 from IsModifyRunning starts cyclic modify, otherwise it stops
      // the running jobs.
      if (IsModifyRunning(string.Empty) == 0)
      {
        StartModifyJob = true;

        // Connect to devices if any device is disconnected
        if (ReadyForModify == false && ConnectVatDevicesForModify() == true)
        {
          StartModifyJob = true;

          // disable button here otherwise go online => start modify => disable button
          // sequence cannot disabled the button, because the button wouldn't be
          // enabled again until cyclic job is finished
          if (Table.VarLineCollection.Count > 0 && Table.ContainsLinesToModify)
          {
            DisableModifyButton();
          }
          return 0;
        }

        // If device is not connected we dont't display the error message as we initiate the connection
        if (CanModify() == false)
        {
          return 1; // This is feasible as the button appears grey, so that it is not clickable.
        }

        // set flag that modify is active
        ModifyCyclicIsActive = true;
        // disable button here otherwise go online => start monitor => disable button
        // sequence cannot disabled the button, because the button wouldn't be
        // enabled again until cyclic job is finished
        if (Table.VarLineCollection.Count > 0 && Table.ContainsLinesToModify)
        {
          DisableModifyButton();
        }
        Table.StartJobs(VatJob.Modify, ModifyWaitTime);
      }
      else
      {
        // otherwise stop Cyclik
        ModifyCyclicIsActive = false;
        // disable button here otherwise go online => start monitor => disable button
        // sequence cannot disabled the button, because the button wouldn't be
        // enabled again until cyclic job is finished
        if (Table.VarLineCollection.Count > 0 && Table.ContainsLinesToModify)
        {
          DisableModifyButton();
        }
        Table.StopJobs(VatJob.Modify);
      }

      return 0;
    }

    public override long StartModifyOnce()
    {
      if (Table == null)
      {
        return 1;
      }

      // JSON Job are not verified here in order to get the feedback happen only after the job is completed
      if (CanModifyNow() == false)
      {
        return 1;
      }

      // Connect to devices if any device is disconnected
      if (ReadyForModify == false && ConnectVatDevicesForModify() == true)
      {
        if (Table.VarLineCollection.Count > 0 && Table.ContainsLinesToModify)
        {
          DisableModifyNowButton();
        }
        StartModifySingleShot = true;
        return 0;
      }

      // disable button here otherwise go online => start monitor => disable button
      // sequence cannot disabled the button, because the button wouldn't be
      // enabled again until cyclic job is finished
      if (Table.VarLineCollection.Count > 0 && Table.ContainsLinesToModify)
      {
        DisableModifyNowButton();
      }
      Table.SingleShot(VatJob.Modify, ModifyNowWaitTime, null);

      return 0;
    }

    public override long StartModifyOnceToZero()
    {
      if (Table == null)
      {
        return 1;
      }
      if (ModifyLinesOnceToZero == null)
      {
        return 1;
      }
      if (CanModifyNowTo() == false)
      {
        return 1;
      }

      return StartModifyOnce(ModifyLinesOnceToZero, () => { StartModifyOnceToZeroFlag = true; }, ModifyOnceToZeroWaitTime);
    }

    public override long StartModifyOnceToOne()
    {
      if (Table == null)
      {
        return 1;
      }
      if (ModifyLinesOnceToOne == null)
      {
        return 1;
      }
      if (CanModifyNowTo() == false)
      {
        return 1;
      }

      return StartModifyOnce(ModifyLinesOnceToOne, () => { StartModifyOnceToOneFlag = true; }, ModifyOnceToOneWaitTime);
    }

    protected override long StartModifyOnceSelection()
    {
      if (Table == null)
      {
        return 1;
      }
      if (ModifyLinesOnceSelection == null || ModifyLinesOnceSelection.Count == 0)
      {
        return 1;
      }

      // SMP700 team also wrote in the SPEC that Once-Json job limitations should be ignored
      if (CanModifySelectionNow() == false)
      {
        return 1;
      }

      return StartModifyOnce(ModifyLinesOnceSelection, () => { StartModifyOnceSelectionFlag = true; }, ModifyOnceSelectionWaitTime);
    }

    public override void OnModifyJobResult(VarModifyJob job, Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.JobResultArgs varJobResultArgs)
    {
      if (IsClosing || (IsDisposed == true))
      {
        return;
      }
      if (job == null)
      {
        return;
      }

      base.OnModifyJobResult(job, varJobResultArgs);

      TriggerMode triggerMode = job.DebugTriggerMode;
      JobResult jobResult = varJobResultArgs.Result;
      switch (jobResult)
      {
        case JobResult.Ok:
          {
            if (job.SingleShot == true || job.Trigger == Table.GetTriggerByName(PreDefinedTrigger.OnceTrigger.ToString()))
            {
              // Single-shot or once-trigger jobs: lines still flagged as in a single-shot job get
              // their result shown and are remembered in m_ModifySingleShotVarLines, so
              // WasModifiedOnce reports them until the timer clears the list.
              for (int i = 0, length = job.VarValues.Count; i < length; i++)
              {
                VarLine line = (VarLine)job.VarValues[i];
                if (line.IsDeleting == false && line.IsDisposed == false)
                {
                  if (line.ModifyValue != null)
                  {
                    if (line.ModifyValue.IsInSingleShotJob == true)
                    {
                      line.VarLineView.DoMonitorThroughModifySingleShotChange(varJobResultArgs.Result);
                      m_ModifySingleShotVarLines.Add(line);
                    }
                  }
                }
              }

              if (m_ModifySingleShotVarLines != null && m_ModifySingleShotVarLines.Count > 0)
              {
                // A fresh one-shot timer is created per result; each tick handler cleans up its
                // own timer, so several results in quick succession each schedule their own
                // cleanup.
                var syncTimer = Service.TimerFactory.CreateSynchronizedSingleshotTimer();
                syncTimer.Tick += TimerEventProcessorModifySingleShot;
                //=> wait 1 sec because the requested job should have done it's job (set/reset jobs with write variables)
                syncTimer.Start(1000);
              }
              EnableModifyNowButton();
            }
            else if (job.VarJobExecutionMode == ExecutionMode.Once)
            {
              // Execution mode Once: only lines still in the job while it runs are highlighted and
              // kept in m_ModifyOnceVarLines; when none qualify the Modify button is re-enabled at
              // once instead of after the timer.
              for (int i = 0, length = job.VarValues.Count; i < length; i++)
              {
                VarLine line = (VarLine)job.VarValues[i];
                if (line != null && line.IsDeleting == false && line.IsDisposed == false)
                {
                  if (line.ModifyValue.IsInJob && job.IsJobRunning)
                  {
                    line.VarLineView.DoMonitorThroughModifyOnceChange(varJobResultArgs.Result);
                    m_ModifyOnceVarLines.Add(line);
                  }
                }
              }

              if (m_ModifyOnceVarLines != null && m_ModifyOnceVarLines.Count > 0)
              {
                var syncTimer = Service.TimerFactory.CreateSynchronizedSingleshotTimer();
                syncTimer.Tick += TimerEventProcessorModifyOnce;
                //=> wait 1 sec because the requested job should have done it's job (set/reset jobs with write variables)
                syncTimer.Start(1000);
              }
              else
              {
                EnableModifyButton();
              }
            }
            else
            {
              for (int i = 0, length = job.VarValues.Count; i < length; i++)
              {
                VarLine line = (VarLine)job.VarValues[i];
                if (line.IsDeleting == false && line.IsDisposed == false)
                {
                  // idempotence filter shows currently all variables as changed
                  // we will stay with this for now but need to clarify regarding monitor
                  if (line.ModifyValue.HasChangeCounterChanged || job.FirstRunFinished == false)
                  {
                    line.VarLineView.DoMonitorThroughModifyChange(varJobResultArgs.Result);
                  }
                }
              }
            }
            break;
          }
        case JobResult.Disabled:
          {
            if (job.SingleShot == true || job.Trigger == Table.GetTriggerByName(PreDefinedTrigger.OnceTrigger.ToString()))
            {
              for (int i = 0, length = job.VarValues.Count; i < length; i++)
              {
                VarLine line = (VarLine)job.VarValues[i];
                if (line.IsDeleting == false && line.IsDisposed == false)
                {
                  if (line.ModifyValue != null)
                  {
                    if (line.ModifyValue.IsInSingleShotJob == true)
                    {
                      line.VarLineView.DoMonitorThroughModifySingleShotChange(varJobResultArgs.Result);
                    }
                  }
                }
              }
            }
            else if (job.VarJobExecutionMode == ExecutionMode.Once)
            {
              for (int i = 0, length = job.VarValues.Count; i < length; i++)
              {
                VarLine line = (VarLine)job.VarValues[i];
                if (line.IsDeleting == false && line.IsDisposed == false)
                {
                  if (line.ModifyValue.IsInJob && job.IsJobRunning)
                  {
                    line.VarLineView.DoMonitorThroughModifyOnceChange(varJobResultArgs.Result);
                  }
                }
              }
            }
            else
            {
              for (int i = 0, length = job.VarValues.Count; i < length; i++)
              {
                VarLine line = (VarLine)job.VarValues[i];
                if (line != null && line.IsDeleting == false && line.IsDisposed == false && line.ModifyValue != null)
                {
                  // idempotence filter shows currently all variables as changed
                  // we will stay with this for now but need to clarify regarding monitor
                  if (line.ModifyValue.HasChangeCounterChanged || job.FirstRunFinished == false)
                  {
                    line.VarLineView.DoMonitorThroughModifyChange(varJobResultArgs.Result);
                  }
                }
              }
            }

            // in case of "SingleExecution" we must not empty the flag "m_ModifyCyclicIsActive" because there may be a cyclical
            // job running and this would prevent to stop this job

            if (job.Trigger.Name != PreDefinedTrigger.OnceTrigger.ToString())
            {
              EnableModifyButton();
            }

            break;
          }
        case JobResult.Terminated:
          {
            // Terminated results are painted from OldLineList because a removed job no longer
            // holds its lines; single-shot and once-trigger jobs are skipped here.
            if (job.IsJobRemoved && job.SingleShot == false)
            {
              if (job.Trigger != Table.GetTriggerByName(PreDefinedTrigger.OnceTrigger.ToString()))
              {
                if (job.VarJobExecutionMode == ExecutionMode.Once)
                {
                  for (int i = 0, length = job.OldLineList.Count; i < length; i++)
                  {
                    VarLine line = job.OldLineList[i] as VarLine;
                    if (line != null && line.IsDisposed == false && line.IsDeleting == false)
                    {
                      line.VarLineView.DoMonitorThroughModifyOnceChange(varJobResultArgs.Result);
                    }
                  }
                }
                else
                {
                  for (int i = 0, length = job.OldLineList.Count; i < length; i++)
                  {
                    VarLine line = job.OldLineList[i] as VarLine;
                    if (line != null && line.IsDisposed == false && line.IsDeleting == false)
                    {
                      line.VarLineView.DoMonitorThroughModifyChange(varJobResultArgs.Result);
                    }
                  }
                }
              }
            }
            EnableModifyButton();
            break;
          }
        case JobResult.LineLimitationExceeded:
          {
            if (job.IsJobRemoved && job.OldLineList != null)
            {
              if (job.OldLineList.Count > 0)
              {
                // logic for SMP/F addresses
                for (int i = 0, length = job.OldLineList.Count; i < length; i++)
                {
                  VarLine line = job.OldLineList[i] as VarLine;
                  if (line != null && line.IsDisposed == false && line.IsDeleting == false)
                  {
                    line.VarLineView.DoMonitorThroughModifyChange(varJobResultArgs.Result);
                  }
                }
              }
            }

            // After a line limitation the cyclic flag follows the table's real state, so the
            // toolbar stays in step with jobs that are still installed.
            if (Table.IsModifying)
            {
              ModifyCyclicIsActive = true;
            }
            else
            {
              ModifyCyclicIsActive = false;
            }
            break;
          }
      }
    }

    public override void OnForceJobResult(VarForceJob job, Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.JobResultArgs varJobResultArgs)
    {
      if (IsClosing || (IsDisposed == true))
      {
        return;
      }
      if (job == null)
      {
        return;
      }

      // Job result done in base class
      base.OnForceJobResult(job, varJobResultArgs);

      UpdateForceStateAllVisibleLines();
    }

    public override void UpdateForceStateAllVisibleLines()
    {
      if (Table == null)
      {
        return;
      }
      // Update DisplayFormat of all visible rows
      VarLine varLine = null;
      for (int i = Table.CurrentTopRow; i < Table.CurrentBottomRow; i++)
      {
        varLine = Table.VarLineCollection[i] as VarLine;
        if (varLine != null)
        {
          varLine.VarLineView.DoUpdateForceStateModifyExtension();
        }
      }
    }

    public override bool ModifyEnabled
    {
      get { return m_ModifyEnabled; }
      set { m_ModifyEnabled = value; }
    }

    public override bool ModifyNowEnabled
    {
      get { return m_ModifyNowEnabled; }
      set { m_ModifyNowEnabled = value; }
    }

    public override void EnableModifyButton()
    {
      // Modify is re-enabled only when all modify jobs are both installed and removed, so it stays
      // grey while any job is still in transition.
      if ((ModifyEnabled == false) &&
                (Table.AllModifyJobsInstalled() == true && Table.AllModifyJobsRemoved() == true))
      {
        ModifyEnabled = true;
        this.GridActionHandler.InvokeGridAction("UpdateToolbar");
      }
    }

    public override void DisableModifyButton()
    {
      if (ModifyEnabled == true)
      {
        // Button must be disabled
        ModifyEnabled = false;
        this.GridActionHandler.InvokeGridAction("UpdateToolbar");
      }
    }

    public override void EnableModifyNowButton()
    {
      if (ModifyNowEnabled == false)
      {
        // Button must be enabled
        ModifyNowEnabled = true;
        this.GridActionHandler.InvokeGridAction("UpdateToolbar");
      }
    }

    public override void DisableModifyNowButton()
    {
      if (ModifyNowEnabled == true)
      {
        // Button must be disabled
        ModifyNowEnabled = false;
        this.GridActionHandler.InvokeGridAction("UpdateToolbar");
      }
    }

    /// <summary>
    /// Whenever we have a peripheral output and the target device is online the Button is enabled.
    /// </summary>
    public override bool CanEnablePeripheralOutputs()
    {
      if (Table == null)
      {
        return false;
      }
      if (Expert == false)
      {
        return false;
      }
      if (EnableOutputsEnabled == false)
      {
        return false;
      }
      if (Table.Device == null)
      {
        return false;
      }
      var device = Table.Device as VatDevice;
      // check also if the device is STOP (not CONNECTING)
      if (device != null && (device.IsConnected() && device.CanJob(VarJobBase.GetDebugJobType(VatJob.Modify)) && device.CurrentOperatingState.IsStopped && device.CanJob(JobType.PeriOutputsControl) && !device.IsForceJobRunning))
      {
        return true;
      }
      return false;
    }

    public override bool EnableOutputsEnabled
    {
      get { return m_EnableOutputsEnabled; }
      set { m_EnableOutputsEnabled = value; }
    }

    public override void EnableEnableOutputsButton()
    {
      if (EnableOutputsEnabled == false)
      {
        // Button must be enabled
        EnableOutputsEnabled = true;
        this.GridActionHandler.InvokeGridAction("UpdateToolbar");
      }
    }

    public override void DisableEnableOutputsButton()
    {
      if (EnableOutputsEnabled == true)
      {
        // Button must be disabled
        EnableOutputsEnabled = false;
        this.GridActionHandler.InvokeGridAction("UpdateToolbar");
      }
    }
    /// <summary>
    /// Conversion from line to line number in grid.
    /// Needed, because we don't use Line Position anymore.
    /// We check against line instead of line number because line number may decrease due to deleting lines if another line is active.
    /// </summary>
    /// <returns></returns>
    public override object GetValueModifyJobLimitationExceededRowID()
    {
      // Returns the line number saved when the grid action fired, not the live line.
      return m_ModifyJobLimitationExceededLineNum;
    }

    public override void UpdateJobLimitationExceeded()
    {
      InvokeGridActionModifyJobLimitationExcceded();
    }

    public override void OnJobLimitationExceeded(object sender, Siemens.Welrator.PlcLanguages.VatService.Jobs.JobLimitationResultArgs resultArgs)
    {
      // Answer can be late when subsystem is closing or nothing should be done because
      // dialogue window must not be opened.
      if (IsClosing || (IsDisposed == true) || (sender == null) || (resultArgs == null) || (resultArgs.Job == null) || (resultArgs.Line == null))
      {
        return;
      }

      base.OnJobLimitationExceeded(sender, resultArgs);

      VatJob vatJob = ((VarJobBase)resultArgs.Job).VarJobType;
      switch (vatJob)
      {
        case VatJob.Modify:
          {
            // Only modify limitations are remembered; the grid is updated later through
            // UpdateJobLimitationExceeded.
            m_ModifyJobLimitationExceededLine = resultArgs.Line;
            break;
          }
        default:
          {
            break;
          }
      }
    }

    /// <summary>
    /// Dispose object
    /// </summary>
    public override void Dispose(bool cleanManagedResources)
    {
      try
      {
        // Marked disposed first so late job results and timer ticks return early.
        IsDisposed = true;

        // Close Line Collection View
        if (m_VarLineCollectionView != null)
        {
          m_VarLineCollectionView.Close();
        }
        m_VarLineCollectionView = null;

        // Disable peripheral outputs (PQ's)
        if (Table != null && !Table.IsDisposing && !Table.IsDisposed && Table.IsPeripheralOutputsEnabled)
        {
          Table.DisablePeripheralOutputs();
        }

        m_StartModifyJob = false;
        m_StartModifySingleShot = false;
        m_StartModifyOnceToZero = false;
        if (m_ModifyLinesOnceToZero != null)
        {
          m_ModifyLinesOnceToZero.Clear();
          m_ModifyLinesOnceToZero = null;
        }
        m_StartModifyOnceToOne = false;
        if (m_ModifyLinesOnceToOne != null)
        {
          m_ModifyLinesOnceToOne.Clear();
          m_ModifyLinesOnceToOne = null;
        }
        StartModifyOnceSelectionFlag = false;
        if (ModifyLinesOnceSelection != null)
        {
          ModifyLinesOnceSelection = null;
        }

        m_NewConnectionInitiatedModify = false;
        m_DevicesOnlineCounterForModify = 0;
        m_ReadyForModify = false;
        m_ModifyWaitTime = 0;
        m_ModifyNowWaitTime = 0;
        m_ModifyOnceToZeroWaitTime = 0;
        m_ModifyOnceToOneWaitTime = 0;
        if (m_ModifyOnceVarLines != null)
        {
          m_ModifyOnceVarLines.Clear();
          m_ModifyOnceVarLines = null;
        }
        if (m_ModifySingleShotVarLines != null)
        {
          m_ModifySingleShotVarLines.Clear();
          m_ModifySingleShotVarLines = null;
        }
        m_ModifyJobLimitationExceededLine = null;
        m_ModifyJobLimitationExceededLineNum = 0;
        m_ModifyEnabled = false;
        m_ModifyNowEnabled = false;
        m_EnableOutputsEnabled = false;
      }
      finally
      {
        // base last one
        base.Dispose(cleanManagedResources);
      }
    }

    private bool CanModifySelectionNow()
    {
      if (Table == null)
      {
        return false;
      }

      // VatLine exists and has
      if (Table.VarLineCollection.Count == 0)
      {
        return false;
      }

      // with enable flag
      if (ModifyNowEnabled == false)
      {
        return false;
      }

      if (GridSelectionProvider == null)
      {
        return false;
      }

      var allSelectedLineViews = ((IEnumerable)((ISelectionProvider)GridSelectionProvider).GetSelectedComponents()).OfType<VarLineView>().ToList();

      // SSMP-9642: Modification of outputs
      IList<VarLine> allSelectedLines = allSelectedLineViews.Select(lineView => lineView.Line).ToList();

      var canDoModifySelection = false;

      foreach (var line in allSelectedLines)
      {
        //SMP700 team also wrote in the SPEC that Once-Json job limitations should be ignored
        var canModifyNowToZeroOrOne = CanModifyNowTo(line);

        if (!canModifyNowToZeroOrOne)
        {
          continue;
        }

        var device = Table.Device as VatDevice;
        // The selection is allowed as soon as one selected line passes and the device is
        // connected, can run modify jobs and is running, stopped or halted.
        if (device != null && (device.IsConnected() && device.CanJob(VarJobBase.GetDebugJobType(VatJob.Modify))) && (device.CurrentOperatingState.IsRunning || device.CurrentOperatingState.IsStoppedOrHalted))
        {
          canDoModifySelection = true;
        }
      }

      return canDoModifySelection;
    }

    private bool CanModifyNowToZeroOrOne(VarLine line)
    {
      if (!CanModifyNowTo(line))
      {
        return false;
      }

      // The operand type is mapped to its base type first; only bit-, byte-, word-like, unsigned,
      // character, time-of-day and BCD types accept a zero or one.
      var typeClass = HWOperandTypeMapping.HWTypeToBaseType(((IOperand)line.Address.Operand).Type.TypeClass);

      if (typeClass != TypeClass.BOOL &&
          typeClass != TypeClass.BYTE &&
          typeClass != TypeClass.WORD &&
          typeClass != TypeClass.DWORD &&
          typeClass != TypeClass.TIME_OF_DAY &&
          typeClass != TypeClass.CHAR &&
          typeClass != TypeClass.UINT &&
          typeClass != TypeClass.USINT &&
          typeClass != TypeClass.ULINT &&
          typeClass != TypeClass.UDINT &&
          typeClass != TypeClass.BCD128 &&
          typeClass != TypeClass.BCD64 &&
          typeClass != TypeClass.BCD32 &&
          typeClass != TypeClass.BCD16 &&
          typeClass != TypeClass.BCD8 &&
          typeClass != TypeClass.BCD12 &&
          typeClass != TypeClass.BCD24
          )
      {
        return false;
      }
      return true;
    }

    private bool CanModifyNowTo(VarLine line)
    {
      if (line == null)
      {
        return false;
      }
      if (line.IsEmpty || line.IsCommentLine)
      {
        return false;
      }

      if (line.Address == null)
      {
        return false;
      }

      //invalid addresses are not enabled valid but can not be modified
      if (line.Address.Operand == null)
      {
        return false;
      }

      if (line.CanModifyAddress() == false)
      {
        return false;
      }

      // Lines already forced, modified or in a job are excluded so a one-off write never overlaps
      // another job on the same address.
      if (line.Address.IsForced || line.Address.IsModified || (line.ModifyValue != null && line.ModifyValue.IsInJob))
      {
        return false;
      }

      // address must have valid, nonfailsafe operand otherwise should not be in once job
      if (!line.Address.CanUseInOnlineJobs)
      {
        return false;
      }
      return true;
    }

    private long StartModifyOnce(IList<IVarLine> modifyLinesOnce, Action setStartFlag, int modifyOnceWaitTime)
    {
      // Connect to devices if any device is disconnected
      if (ReadyForModify == false && ConnectVatDevicesForModify() == true)
      {

        if (Table.VarLineCollection.Count > 0 && Table.ContainsLinesToModify)
        {
          DisableModifyNowButton();
        }

        if (setStartFlag != null)
        {
          setStartFlag();
        }
        return 0;
      }

      // disable button here otherwise go online => start monitor => disable button
      // sequence cannot disabled the button, because the button wouldn't be
      // enabled again until cyclic job is finished
      if (Table.VarLineCollection.Count > 0 && Table.ContainsLinesToModify)
      {
        DisableModifyNowButton();
      }

      // The line list is copied into an array, so later changes to the field list do not alter the
      // submitted job.
      Table.SingleShot(VatJob.Modify, modifyOnceWaitTime, modifyLinesOnce.ToArray());

      return 0;
    }

    private void TimerEventProcessorModifySingleShot(Siemens.Welrator.Lang.VatService.Helpers.Timer.ISynchronizedSingleshotTimer synchronizedSingleshotTimer)
    {
      OnRemoveModifySingleShotValues();
      VarTableView.CleanUpTimer(synchronizedSingleshotTimer);
    }

    private void OnRemoveModifySingleShotValues()
    {
      // Answer can be late when subsystem is closing or nothing should be done because
      // dialogue window must not be opened.
      if (IsClosing || (IsDisposed == true))
      {
        return;
      }

      // The length is taken once before the loop; the list is cleared only after every remembered
      // line has been processed.
      for (int i = 0, length = m_ModifySingleShotVarLines.Count; i < length; i++)
      {
        VarLine line = m_ModifySingleShotVarLines[i];
        if (line != null && line.IsDeleting == false && line.IsDisposed == false)
        {
          VarValue value = (VarValue)line.ModifyValue;
          // Only lines whose value has already left the single-shot job are reset to Terminated;
          // lines still in a job keep their highlighting although they are dropped from the list.
          if (value != null && value.IsDisposed == false && value.IsInSingleShotJob == false)
          {
            line.VarLineView.DoMonitorThroughModifySingleShotChange(Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.JobResult.Terminated);
          }
        }
      }
      m_ModifySingleShotVarLines.Clear();
    }

    private void TimerEventProcessorModifyOnce(Siemens.Welrator.Lang.VatService.Helpers.Timer.ISynchronizedSingleshotTimer synchronizedSingleshotTimer)
    {
      OnRemoveModifyOnceValues();
      VarTableView.CleanUpTimer(synchronizedSingleshotTimer);
    }

    private void OnRemoveModifyOnceValues()
    {
      // Answer can be late when subsystem is closing or nothing should be done because
      // dialogue window must not be opened.
      if (IsClosing || (IsDisposed == true))
      {
        return;
      }

      for (int i = 0, length = m_ModifyOnceVarLines.Count; i < length; i++)
      {
        VarLine line = m_ModifyOnceVarLines[i];
        if (line != null && line.IsDeleting == false && line.IsDisposed == false)
        {
          VarValue value = (VarValue)line.ModifyValue;
          if (value != null && value.IsDisposed == false && value.IsInJob == false)
          {
            line.VarLineView.DoMonitorThroughModifyOnceChange(Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.JobResult.Terminated);
          }
        }
      }

      m_ModifyOnceVarLines.Clear();

      // The cyclic flag is resynchronised from the table after once-lines are cleared, then the
      // Modify button may be re-enabled.
      ModifyCyclicIsActive = Table.IsModifying;

      EnableModifyButton();
    }

    private void InvokeGridActionModifyJobLimitationExcceded()
    {
      if (m_ModifyJobLimitationExceededLine != null)
      {
        // The line number is taken from the line just before the grid action and the line is
        // cleared after, so each limitation is reported once.
        m_ModifyJobLimitationExceededLineNum = m_ModifyJobLimitationExceededLine.LineNum;
        this.GridActionHandler.InvokeGridAction("ModifyJobLimitationExceeded");
        m_ModifyJobLimitationExceededLine = null;
      }
    }

    #endregion
  }
}
