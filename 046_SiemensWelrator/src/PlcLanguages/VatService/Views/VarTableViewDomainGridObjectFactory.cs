using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.DomainGrid;
using Siemens.Automation.FrameApplication;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.UI.Controls.Grid;
using Siemens.Welrator.Lang.VatService.Helpers.Timer;
using Siemens.Welrator.Lang.Model.Debugging;
using Siemens.Welrator.PlcLanguages.VatService.AccessControl;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;
using Siemens.Welrator.PlcLanguages.VatService.Domain;
using Siemens.Welrator.PlcLanguages.VatService.Exceptions;
using Siemens.Welrator.PlcLanguages.VatService.Jobs;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.Lang.Umac.UI.UmacInfrastructure;
using SortOrder = Siemens.Automation.Basics.Browsing.SortOrder;

namespace Siemens.Welrator.PlcLanguages.VatService.Views
{
  /// <summary>
  /// Corresponding to the IDomainGridObjectFactory interface and extends the VarTableView object.
  /// </summary>
  internal class VarTableViewDomainGridObjectFactory : VarTableView, IDomainGridObjectFactory
  {
    #region Fields

    private IDomainGridObjectCollectionContext m_CollContext;
    private ILocalSelectionProvider m_GridSelectionProvider;
    private Automation.DomainServices.DomainGrid.DomainGrid m_DomainGrid;
    private EventHandler m_ViewFrameClosed;
    private string m_CurrentColId;

    #endregion

    #region Properties

    internal IDomainGridObjectCollectionContext CollContext
    {
      get { return m_CollContext; }
      set { m_CollContext = value; }
    }

    internal ILocalSelectionProvider GridSelectionProvider
    {
      get { return m_GridSelectionProvider; }
      set { m_GridSelectionProvider = value; }
    }

    public override Automation.DomainServices.DomainGrid.DomainGrid DomainGrid
    {
      get { return m_DomainGrid; }
      set { AssignDomainGrid(value); }
    }

    internal string CurrentColId
    {
      get { return m_CurrentColId; }
      set { m_CurrentColId = value; }
    }
    #endregion

    public VarTableViewDomainGridObjectFactory()
    {
      //Default is false
      SignInForMarkJobResults = false;

      //Default is true
      SignInForMnemonicChange = true;
    }



    /// <summary>
    /// Called for Monitor job restart without stopping.
    /// </summary>
    /// <param name="sWaitTime">a wait time for stat a monitor job (should be constant during a session).</param>
    /// <returns>success or error.</returns>
    public long RestartMonitor(string sWaitTime)
    {
      this.MonitorWaitTime = Convert.ToInt32(sWaitTime);

      if (this.Table != null)
      {
        // Bug 9669073 - Undoing all actions results in deactivation of cyclic monitoring
        if (this.Service.UndoState.IsUndoRedoInPersistenceActive)
        {
          return 1;
        }

        if (this.IsMonitorRunning(string.Empty) == 1)
        {
          // Restarting only happens while monitoring runs and the visible area has changed since
          // the last start; otherwise the running jobs are kept as they are.
          if (this.Table.HasClientAreaChangedSinceLastMonitorStart)
          {
            this.Table.InitiateRestartOfMonitorJobsBeforeBusinessLogicOperationStarts();
            this.Table.ConfirmRestartOfMonitorJobsAfterBusinessLogicOperationFinished();
          }
        }
      }
      return 1;
    }

    /// <summary>
    /// Toogle the Monitor value.
    /// </summary>
    /// <param name="sWaitTime">A wait time for stat a monitor job (should be constant during a session).</param>
    /// <returns>Success or error.</returns>
    public long Monitor(string sWaitTime)
    {
      // The wait time is parsed before any check, so a value that is not a number throws even when
      // there is no table.
      this.MonitorWaitTime = Convert.ToInt32(sWaitTime);

      if (this.Table == null)
      {
        return 1;
      }

      if (this.Table.IsMonOptLevelChangeInProgress)
      {
        return 1;
      }

      // check for monitor state
      if (this.IsMonitorRunning(string.Empty) == 0)
      {
        return this.StartMonitorJobs();
      }
      else
      {
        return this.StopMonitorJobs();
      }
    }

    /// <summary>
    /// Monitors the values once.
    /// </summary>
    /// <param name="sWaitTime">a wait time for stat a monitor job (should be constant during a session).</param>
    /// <returns>Success or error.</returns>
    public long MonitorOnce(string sWaitTime)
    {
      if (this.Table == null)
      {
        return 1;
      }

      if (this.Table.IsMonOptLevelChangeInProgress)
      {
        return 1;
      }

      // Returns 0 when Monitor now is disabled, unlike the 1 returned for a missing table or a
      // level change in progress.
      if (!MonitorNowEnabled)
      {
        return 0;
      }

      this.MonitorNowWaitTime = Convert.ToInt32(sWaitTime);
      return this.StartMonitorOnce();
    }

    #region Monitor functions

    /// <summary>
    /// Checks for conditions, which are not to be executed. Checks user group rights for the monitoring commands.
    /// </summary>
    /// <param name="commandId">running command id.</param>
    /// <returns>true if a command is not to be executed.</returns>
    internal bool IsMonitorAllowedToProcessWithAccessRights(string commandId)
    {
      IEditorAccessControl accessControl = ((IServiceProvider)Service).GetService(typeof(IEditorAccessControl)) as IEditorAccessControl;
      // True means the command should not run: access control exists, write access is denied and
      // the command is one of the two monitor commands; without an access control service nothing
      // is blocked.
      bool ret = accessControl != null &&
                  !accessControl.IsWriteAccessGranted() &&
                  (commandId == "IECPL.VATViewer.Monitor" || commandId == "IECPL.VATViewer.MonitorOnce");

      return ret;
    }
    #endregion

    #region Public methods
    /// <summary>
    /// Gets the current column identifier.
    /// </summary>
    /// <returns>the current column identifier.</returns>
    public string ServiceGetColWidth()
    {
      return this.CurrentColId;
    }

    /// <summary>
    /// Get the width of a column identificated by it's identifier.
    /// </summary>
    /// <param name="columnId">column identifier.</param>
    /// <returns>width of the column.</returns>
    public long GetColWidth(string columnId)
    {
      if (this.Table == null)
      {
        return 0;
      }
      long colWidth = ((IVarTableLayout)this.Table).GetColumnWidth(columnId);
      return colWidth;
    }

    public virtual IDomainGridObjectCollection GetRootItems(
      object context,
      string policy,
      IDomainGridObjectCollectionContext collContext)
    {
      throw new VatServiceException("This method has to be overwritten in the derived classes.");
    }

    /// <summary>
    /// Initialize the View Object Factory.
    /// </summary>
    /// <param name="policy">need a policy (runs under UMAC or DG policy).</param>
    public virtual void Initialize(string policy)
    {
    }

    /// <summary>
    /// Ask if a item is responsible to display by this view, not to be used in VAT Service.
    /// </summary>
    /// <param name="item">the possible responsible item.</param>
    /// <returns>true if item is a VarLine childs to the VarTable.</returns>
    public virtual bool IsResponsibleForItem(IDomainGridObject item)
    {
      if (item == null)
      {
        return false;
      }
      // A direct cast is used, so an item that is not a VarLine throws instead of returning false.
      VarLine varLine = (VarLine)item;

      if (varLine.Table != Table)
      {
        return false;
      }

      return true;
    }

    public virtual IDomainGridObject Lookup(object context, object id)
    {
      return null;
    }

    public virtual object CreateSortCondition(SortOrder[] sortOrders, object context, string policy)
    {
      throw new NotImplementedException("The method or operation is not implemented.");
    }

    public override object GetService(Type serviceType)
    {
      if (serviceType == typeof(IDomainGridObjectFactory))
      {
        return this;
      }

      return base.GetService(serviceType);
    }

    public override void InitView(ICoreObject context, string policy, IDomainGridObjectCollectionContext collContext)
    {
      base.InitView(context, policy, collContext);

      this.CollContext = collContext;

      // The grid is only reassigned when it differs, so repeated InitView calls with the same
      // context do not unsubscribe and resubscribe the frame handler.
      if (this.DomainGrid == null || this.DomainGrid != collContext.AssociatedDomainGrid)
      {
        this.DomainGrid = (Automation.DomainServices.DomainGrid.DomainGrid)collContext.AssociatedDomainGrid;

      }
    }

    public override bool DisplayFormatCol
    {
      get
      {
        if (this.Table == null)
        {
          return false;
        }
        return ((IVarTableLayout)this.Table).GetColumnVisibility("Format");
      }
      internal set
      {
        if (this.Table == null)
        {
          return;
        }
        ICommand command = Service.CommandProcessor.CreateCommand("IECPL.VatService.SetColumnVisibility");
        command.Arguments.Add("Format", value);
        IList commandObjs = new List<VarTable>(1);
        commandObjs.Add(this.Table);
        command.CommandObjects = commandObjs;
        command.CommandTarget = Service;
        Service.CommandProcessor.Execute(command);
      }
    }

    public override bool MonitorCol
    {
      get
      {
        if (this.Table == null)
        {
          return false;
        }
        return ((IVarTableLayout)this.Table).GetColumnVisibility("MonitorValue");
      }
      internal set
      {
        if (this.Table == null)
        {
          return;
        }
        ICommand command = Service.CommandProcessor.CreateCommand("IECPL.VatService.SetColumnVisibility");
        command.Arguments.Add("MonitorValue", value);
        // In expert mode the trigger column follows the monitor value column in the same command,
        // so both are shown or hidden together.
        if (this.Expert)
        {
          command.Arguments.Add("MonitorTrigger", value);
        }
        IList commandObjs = new List<VarTable>(1);
        commandObjs.Add(this.Table);
        command.CommandObjects = commandObjs;
        command.CommandTarget = Service;
        Service.CommandProcessor.Execute(command);
      }
    }

    public override bool TagCommentCol
    {
      get
      {
        if (this.Table == null)
        {
          return false;
        }
        return ((IVarTableLayout)this.Table).GetColumnVisibility("TagComment");
      }
      internal set
      {
        if (this.Table == null)
        {
          return;
        }
        ICommand command = Service.CommandProcessor.CreateCommand("IECPL.VatService.SetColumnVisibility");
        command.Arguments.Add("TagComment", value);
        IList commandObjs = new List<VarTable>(1);
        commandObjs.Add(this.Table);
        command.CommandObjects = commandObjs;
        command.CommandTarget = Service;
        Service.CommandProcessor.Execute(command);
      }
    }
    /// <summary>
    /// Show or hide the display format column.
    /// </summary>
    /// <returns>the visibility state.</returns>
    public override long ServiceHideColumnDisplayFormat()
    {
      if (this.Table == null)
      {
        return 0;
      }
      // Returns 1 when the column is hidden and 0 when it is shown or there is no table.
      if (!DisplayFormatCol)
        return 1;
      return 0;
    }

    /// <summary>
    /// Show or hide the monitor values column.
    /// </summary>
    /// <returns>the visibility state.</returns>
    public override long ServiceHideColumnMonitorValue()
    {
      if (this.Table == null)
      {
        return 0;
      }
      if (!MonitorCol)
        return 1;
      return 0;
    }

    /// <summary>
    /// Called when the menu entry "Monitor" is clicked in the right mouse menu and also for the Monitor button
    ///  in the icon menu.
    /// </summary>
    /// <returns>the enabled state of the "Monitoring Values" column (1 if the column will be displayed).</returns>
    public override long EnableMonitor()
    {
      // Return codes: 1 shown, 0 hidden, and 3 or 2 for the same two cases in expert mode, where
      // the trigger column is toggled as well.
      if (!MonitorCol)
      {
        MonitorCol = true;
        if (Expert)
          return 3;
        return 1;
      }
      MonitorCol = false;
      if (Expert)
        return 2;
      return 0;
    }

    /// <summary>
    /// Toggle the visibility columns.
    /// </summary>
    /// <param name="colId">column identifier.</param>
    /// <returns>null.</returns>
    public override object ShowHideColumn(string colId)
    {
      switch (colId)
      {
        case "Format":
          if (DisplayFormatCol)
            this.DisplayFormatCol = false;
          else
            this.DisplayFormatCol = true;
          break;

        case "TagComment":
          if (this.TagCommentCol)
            this.TagCommentCol = false;
          else
            this.TagCommentCol = true;
          break;
      }
      return null;
    }

    /// <summary>
    /// Show or hide the tag comment column.
    /// </summary>
    /// <returns>the visibility state.</returns>
    public override long ServiceHideColumnTagComment()
    {
      if (this.Table == null)
      {
        return 0;
      }
      if (!TagCommentCol)
        return 1;
      return 0;
    }

    public virtual void ServiceInitColWidth()
    {
      if (this.DomainGrid == null)
      {
        return;
      }
      this.SignInGridColumnChangedEvents();
    }

    /// <summary>
    /// Signs in for column changed events.
    /// </summary>
    private void SignInGridColumnChangedEvents()
    {
      IGrid grid = this.DomainGrid.GetService(typeof(IGrid)) as IGrid;

      if (grid != null)
      {
        CompleteColumnCache completeCol = grid.Body.Columns as CompleteColumnCache;

        this.SignInGridColumnChangedEventFor(completeCol);
      }
    }

    /// <summary>
    /// Signs in for column changed events for a certain CompleteColumnCache.
    /// </summary>
    /// <param name="colCache">CompleteColumnCache to sign in.</param>
    private void SignInGridColumnChangedEventFor(CompleteColumnCache colCache)
    {
      if (colCache != null)
      {
        colCache.ColumnChangedEvent += this.OnGridBodyColumnChanged;
      }
    }

    /// <summary>
    /// Signs out for column changed events.
    /// </summary>
    private void SignOutGridColumnChangedEvents()
    {
      IGrid grid = DomainGrid.GetService(typeof(IGrid)) as IGrid;

      if (grid != null)
      {
        CompleteColumnCache completeCol = grid.Body.Columns as CompleteColumnCache;

        this.SignOutGridColumnChangeEventFor(completeCol);
      }
    }

    /// <summary>
    /// Signs out for column changed events for a certain CompleteColumnCache.
    /// </summary>
    /// <param name="colCache">CompleteColumnCache to sign in.</param>
    private void SignOutGridColumnChangeEventFor(CompleteColumnCache colCache)
    {
      if (colCache != null)
      {
        colCache.ColumnChangedEvent -= this.OnGridBodyColumnChanged;
      }
    }

    /// <summary>
    /// Get the name of the VarTable to give the name to the Grid.
    /// </summary>
    /// <returns>the Name</returns>
    public override object GetTableName()
    {
      if (this.Table != null)
      {
        return ((IVarTable)this.Table).Name;
      }
      else
      {
        return string.Empty;
      }
    }

    /// <summary>
    /// Cut out the area to monitored with the related VarLines (Monitor and/or Force).
    ///  Cut out the area to monitored with the related VarLines (Monitor and/or Force)
    /// </summary>
    /// <param name="sStartRow">start row index.</param>
    /// <param name="sEndRow">end row index.</param>
    /// <returns>0.</returns>
    public override long SetClientArea(string sStartRow, string sEndRow)
    {
      int startRow = Convert.ToInt32(sStartRow);
      int endRow = Convert.ToInt32(sEndRow);
      if (this.Table != null)
      {
        // Bug 6881370
        if (Table.CurrentTopRow == startRow)
        {
          if (Table.CurrentBottomRow == endRow || Table.CurrentBottomRow == endRow + 1)
          {
            return 0;
          }
        }

        // Changing the client area is bracketed by initiate and confirm restart, so that monitor
        // jobs are rebuilt for the new visible rows after the layout change.
        this.Table.InitiateRestartOfMonitorJobsBeforeBusinessLogicOperationStarts();
        ((IVarTableLayout)this.Table).SetClientArea(startRow, endRow);
        this.Table.ConfirmRestartOfMonitorJobsAfterBusinessLogicOperationFinished();
      }
      return 0;
    }

    public override void SetRestoreCellLayout(string LoadStoredCol, string LoadStoredRow)
    {
      if ((this.Table != null))
      {
        if (!String.IsNullOrEmpty(LoadStoredCol) && LoadStoredCol != "-1")
        {
          int storedRow = Convert.ToInt32(LoadStoredRow);
          // The stored row is only used when it is inside the collection; a stored column of -1 or
          // empty means no layout to restore.
          if (((IVarTable)this.Table).VarLineCollection.Count > storedRow)
          {
            if (((IVarTable)this.Table).VarLineCollection[storedRow] != null)
            {
              ((VarLine)((IVarTable)this.Table).VarLineCollection[storedRow]).VarLineView.RestoreCellLayoutAttributeId =
                                                                                                                      LoadStoredCol;
              ((VarLine)((IVarTable)this.Table).VarLineCollection[storedRow]).VarLineView.
                DoUpdatedAttributteChange(LoadStoredCol);
            }
          }
        }
      }
    }
    /// <summary>
    /// method to update all visible lines
    /// </summary>
    public override void UpdateAllVisibleLines()
    {
      UpdateAllVisibleChildren(((IVarTable)Table).VarLineCollection);
    }

    /// <summary>
    /// method to update all visible comments
    /// </summary>
    public override void UpdateAllVisibleComments()
    {
      VarLine varLine = null;
      // The bottom row is exclusive: with top 5 and bottom 10, rows 5 to 9 are updated.
      for (int i = Table.CurrentTopRow; i < Table.CurrentBottomRow; i++)
      {
        varLine = ((IVarTable)Table).VarLineCollection[i] as VarLine;
        if (varLine != null)
        {
          varLine.VarLineView.DoUpdatedCommentChange();
        }
      }
    }
    #endregion

    #region Assign the DomainGrid and DomainGridCollectionContext

    /// <summary>
    /// Assign the DomainGrid for subscription and unsubscription from DomainGrid Closed event.
    /// </summary>
    /// <param name="value">DomainGrid object</param>
    internal virtual void AssignDomainGrid(Automation.DomainServices.DomainGrid.DomainGrid value)
    {
      #region m_DomainGrid = null and Assign value=DomainGrid

      // Four cases of old and new grid: none to some subscribes, some to some unsubscribes from
      // the old frame and subscribes to the new one, some to none only unsubscribes, and none to
      // none does nothing.
      if (null == m_DomainGrid && null != value)
      {
        m_DomainGrid = value;
        if (null != DomainGrid)
        {
          // TargetEditorDisposed is reset to false only once a grid is present again; the replace
          // and clear branches set it to true first.
          this.TargetEditorDisposed = false;
          IServiceProvider serviceProvider = DomainGrid;
          this.GridSelectionProvider = serviceProvider.GetService(typeof(ILocalSelectionProvider)) as ILocalSelectionProvider;
          if (null != DomainGrid.ViewFrame)
          {
            // The Closed handler is created once and reused, so the same delegate instance can
            // later be removed with -=.
            if (m_ViewFrameClosed == null)
            {
              m_ViewFrameClosed = new EventHandler(this.OnViewFrameClosed);
            }
            IFrame viewFrame = (IFrame)DomainGrid.ViewFrame;
            viewFrame.Closed += m_ViewFrameClosed;
          }
        }
      }
      #endregion
      else if (null != m_DomainGrid && null != value)
      {
        #region m_DomainGrid != null and Assign Value=DomainGrid

        this.TargetEditorDisposed = true;
        this.GridSelectionProvider = null;
        // Unsubscription must run while m_DomainGrid still holds the old grid, because DomainGrid
        // reads that field; clearing it first would lose the old frame.
        if (null != DomainGrid.ViewFrame)
        {
          if (null != m_ViewFrameClosed)
          {
            IFrame viewFrame = (IFrame)DomainGrid.ViewFrame;
            viewFrame.Closed -= m_ViewFrameClosed;
            m_ViewFrameClosed = null;
          }
        }
        m_DomainGrid = null;
        m_DomainGrid = value;
        if (null != DomainGrid)
        {
          this.TargetEditorDisposed = false;
          IServiceProvider serviceProvider = DomainGrid;
          this.GridSelectionProvider = serviceProvider.GetService(typeof(ILocalSelectionProvider)) as ILocalSelectionProvider;
          if (null != DomainGrid.ViewFrame)
          {
            if (m_ViewFrameClosed == null)
            {
              m_ViewFrameClosed = new EventHandler(this.OnViewFrameClosed);
            }
            IFrame viewFrame = (IFrame)DomainGrid.ViewFrame;
            viewFrame.Closed += m_ViewFrameClosed;
          }
        }
        #endregion
      }
      else if (null != m_DomainGrid && null == value)
      {
        #region m_DomainGrid != null but Assign Value= null

        this.TargetEditorDisposed = true;
        this.GridSelectionProvider = null;
        if (null != DomainGrid.ViewFrame)
        {
          if (null != m_ViewFrameClosed)
          {
            IFrame viewFrame = (IFrame)DomainGrid.ViewFrame;
            viewFrame.Closed -= m_ViewFrameClosed;
            m_ViewFrameClosed = null;
          }
        }
        m_DomainGrid = null;
        #endregion
      }
    }

    #endregion

    #region Methods to update the Grid
    /// <summary>
    /// Updates the VarLine Status and Force
    /// </summary>
    internal void UpdateGridComplete()
    {
      if (((IVarTable)this.Table).VarLineCollection != null && ((IVarTable)this.Table).VarLineCollection.Count > 0)
      {
        int curTopRow = this.Table.CurrentTopRow;
        int curBottomRow = this.Table.CurrentBottomRow;
        // Only rows from the current top up to but not including the bottom are refreshed; an
        // equal top and bottom refresh nothing.
        for (int row = curTopRow; row < curBottomRow; row++)
        {
          VarLine varLine = (VarLine)((IVarTable)this.Table).VarLineCollection[row];
          if (varLine != null)
          {
            varLine.VarLineView.DoUpdatedLineChange();
          }
        }
      }
    }
    #endregion


    #region Job execution

    /// <summary>
    /// check monitor available (controller not halted and job not part of the unsupported ones).
    /// </summary>
    /// <returns>true if monitor available.</returns>
    public override bool CanMonitor()
    {
      return base.CanMonitor() && CanStartMonitor();
    }

    /// <summary>
    /// check monitor now available (controller not halted and job not part of the unsupported ones).
    /// </summary>
    /// <returns>true if monitor now available.</returns>
    public override bool CanMonitorNow()
    {
      return base.CanMonitorNow() && CanStartMonitor();
    }

    /// <summary>
    /// Starts the Monitoring, creates a job per selected device, if it doesn't exist, deactivates the Monitor button
    /// and passes the job(s) to the Job Manager, otherwise stop the Monitor jobs(s) and enables the Monitor button.
    /// </summary>
    /// <returns>Returns success or failure.</returns>
    public override long StartMonitorJobs()
    {
      if (this.Table == null)
      {
        return 1;
      }

      if (this.Table.IsMonOptLevelChangeInProgress)
      {
        return 1;
      }

      if (!((IVarTable)this.Table).IsMonitoring)
      {
        this.StartMonitorJob = true;
        if (!this.ReadyForMonitor)
        {
          // The further processing of starting the job is initiated within the connection event handler
          if (ConnectVatDevicesForMonitor())
          {
            // The button is only disabled when there is at least one line, a non-empty visible
            // range and something to monitor; otherwise no job would re-enable it.
            if (((IVarTable)Table).VarLineCollection.Count > 0 && Table.CurrentTopRow != Table.CurrentBottomRow && Table.ContainsLinesToMonitor)
            {
              this.DisableMonitorButton();
            }
            this.StartMonitorJob = true;

            return 0;
          }
          // The toggle could be triggered through a direct call of the command processor. In this case
          // the devices aren't connected. We have to return without doing any further processing
          else if (!this.ReadyForMonitor)
          {
            return 0;
          }
        }

        if (((IVarTable)Table).VarLineCollection.Count > 0 && Table.CurrentTopRow != Table.CurrentBottomRow && Table.ContainsLinesToMonitor)
        {
          this.DisableMonitorButton();
        }

        // The cyclic flag is set before the jobs start so that results arriving for these jobs see
        // monitoring as active.
        this.MonitorCyclicIsActive = true;

        ((IVarTable)this.Table).StartJobs(VatJob.MON, this.MonitorWaitTime);
      }

      else
      {
        // If the table is already monitoring, calling this method stops the jobs instead, so it
        // works as a toggle.
        this.StopMonitorJobs();
      }
      return 0;
    }

    /// <summary>
    /// Called when the menu entry "Single Shot" is clicked in the right mouse menu and also for the Single Shot button
    /// in the icon menu.
    /// </summary>
    /// <returns>0 if success.</returns>
    public override long StartMonitorOnce()
    {
      if (Table == null)
      {
        return 1;
      }

      this.StartMonitorSingleShot = true;

      if (!this.ReadyForMonitor)
      {
        // The further processing of starting the job is initiated within the connection event handler
        if (ConnectVatDevicesForMonitor())
        {
          if (((IVarTable)Table).VarLineCollection.Count > 0 && Table.CurrentTopRow != Table.CurrentBottomRow && Table.ContainsLinesToMonitor)
          {
            this.DisableMonitorNowButton();
          }
          this.StartMonitorSingleShot = true;

          return 0;
        }
        // The toggle could be triggered through a direct call of the command processor. In this case
        // the devices aren't connected. We have to return without doing any further processing
        else if (!this.ReadyForMonitor)
        {
          return 0;
        }
      }


      // The single shot only runs with lines in a non-empty visible range; otherwise 1 is returned
      // and the Monitor now button is left unchanged.
      if (((IVarTable)Table).VarLineCollection.Count > 0 && Table.CurrentTopRow != Table.CurrentBottomRow && Table.ContainsLinesToMonitor)
      {
        this.DisableMonitorNowButton();
        ((IVarTable)this.Table).SingleShot(VatJob.MON, this.MonitorNowWaitTime, (IVarLine[])null);
        return 0;
      }
      else
      {
        return 1;
      }
    }
    #endregion

    #region Notify methods

    /// <summary>
    /// Notify the UI about the monitor job status result.
    /// </summary>
    /// <param name="job">the monitor job object.</param>
    /// <param name="varJobResultArgs">the monitor job result arguments.</param>
    public override void OnMonitorJobResult(VarMonitorJob job, JobResultArgs varJobResultArgs)
    {
      if (IsClosing || IsDisposed)
      {
        return;
      }

      if (job == null)
      {
        return;
      }
      if (Table == null)
      {
        return;
      }
      // The base handler runs before the per-result processing below, and only after the closing,
      // disposed, null job and null table checks.
      base.OnMonitorJobResult(job, varJobResultArgs);
      switch (varJobResultArgs.Result)
      {
        case JobResult.OK:
          #region JobResult.OK
          if (varJobResultArgs.Changes > 0)
          {
            // Single-shot results are recognised by either the job flag or the predefined
            // single-shot trigger; the changed lines are collected and updated again after a one
            // second timer.
            if (job.SingleShot || job.Trigger == this.Table.GetTriggerByName(PreDefinedTrigger.VarTrigSnglShot.ToString()))
            {
              int count = job.VarValues.Count;
              for (int i = 0; i < count; i++)
              {
                VarLine varLine = (VarLine)job.VarValues[i];
                if (varLine != null && !varLine.IsDeleting && !varLine.IsDisposed)
                {
                  varLine.VarLineView.DoMonitorChange(varJobResultArgs.Result, true);
                  this.MonitorSingleShotVarLines.Add(varLine);
                }
              }
              // When no line in the result could be updated, no timer is started and the Monitor
              // now button is enabled again at once.
              if (MonitorSingleShotVarLines != null && MonitorSingleShotVarLines.Count > 0)
              {
                ISynchronizedSingleshotTimer singleShotTimer = Service.TimerFactory.CreateSynchronizedSingleshotTimer();
                singleShotTimer.Tick += TimerEventProcessorMonitorSingleShot;
                singleShotTimer.Start(1000);
              }
              else
              {
                EnableMonitorNowButton();
              }
            }
            else if (job.VarJobExecutionMode == ExecutionMode.Once)
            {
              int count = job.VarValues.Count;
              for (int i = 0; i < count; i++)
              {
                VarLine varLine = (VarLine)job.VarValues[i];
                if (varLine != null && !varLine.IsDeleting && !varLine.IsDisposed)
                {
                  varLine.VarLineView.DoMonitorChange(varJobResultArgs.Result, false);
                  this.MonitorOnceVarLines.Add(varLine);
                }
              }
              // Monitor-once results follow the same pattern as single shot but use their own line
              // list and timer handler, and re-enable the Monitor button instead.
              if (MonitorOnceVarLines != null && MonitorOnceVarLines.Count > 0)
              {
                ISynchronizedSingleshotTimer singleShotTimer = Service.TimerFactory.CreateSynchronizedSingleshotTimer();
                singleShotTimer.Tick += TimerEventProcessorMonitorOnce;
                singleShotTimer.Start(1000);
              }
              else
              {
                EnableMonitorButton();
              }
              this.GridActionHandler.InvokeGridAction("UpdateToolbar");
            }
            else
            {
              int count = job.VarValues.Count;
              for (int i = 0; i < count; i++)
              {
                VarLine varLine = (VarLine)job.VarValues[i];
                if (varLine != null && !varLine.IsDeleting && !varLine.IsDisposed)
                {
                  IVarValueInternal monValue = varLine.MonitorValue;
                  // Because && binds tighter than ||, a line is redrawn either when its monitor
                  // value changed or on any line before the job's first run has finished, even
                  // with a null value.
                  if (monValue != null && monValue.HasChangeCounterChanged || !job.FirstRunFinished)
                  {
                    varLine.VarLineView.DoMonitorChange(varJobResultArgs.Result, false);
                  }
                }
              }
            }
          }
          // The job limit state is updated for every OK result, including those with zero changes.
          this.UpdateMonitorJobLimitationExceeded();
          #endregion
          break;
        case JobResult.CANTEXEC:
          #region JobResult.CANTEXEC

          if (job.Trigger.Name == PreDefinedTrigger.ForceTrig.ToString() || job.Trigger.Name == PreDefinedTrigger.ForceTrigOnce.ToString() ||
              job.Trigger.Name == PreDefinedTrigger.VarTrigUserPrg.ToString() || job.Trigger.Name == PreDefinedTrigger.VarTrigUserPrgSingleShot.ToString())
          {
            // For force and user program triggers, lines are only redrawn with the failure result
            // when the device is stopped or halted.
            if (job.VatDevice.CurrentOperatingState.IsStoppedOrHalted)
            {
              int count = job.VarValues.Count;
              for (int i = 0; i < count; i++)
              {
                VarLine varLine = (VarLine)job.VarValues[i];
                if (!varLine.IsDisposed && !varLine.IsDeleting && !varLine.IsDisposed)
                {
                  varLine.VarLineView.DoMonitorChange(varJobResultArgs.Result, false);
                }
              }
            }
          }
          // Apart from single-shot jobs, the Monitor button is enabled again only when the job
          // failed before finishing its first run.
          if ((job.Trigger.Name != PreDefinedTrigger.VarTrigSnglShot.ToString()) && !job.FirstRunFinished)
          {
            EnableMonitorButton();
          }
          #endregion
          break;
        case JobResult.JOBTABLE_EXCEED:
          #region JobResult.JOBTABLE_EXCEED
          // Only when the job has been removed are its former lines redrawn; the Monitor button is
          // enabled again in every case.
          if (job.IsJobRemoved)
          {
            int count = job.OldLineList.Count;
            for (int i = 0; i < count; i++)
            {
              VarLine varLine = (VarLine)job.OldLineList[i];
              if (varLine != null && !varLine.IsDisposed && !varLine.IsDeleting)
              {
                varLine.VarLineView.DoMonitorChange(varJobResultArgs.Result, false);
              }
            }
          }
          EnableMonitorButton();
          #endregion
          break;
        // Terminated and cycle-too-long results cause no UI change here beyond the base handler.
        case JobResult.TERMINATED:
        case JobResult.CycleTooLong:
          break;
        case JobResult.ERROR:
          if (job.IsJobRemoved && job.OldLineList != null && job.OldLineList.Count > 0)
          {
            int count = job.OldLineList.Count;
            for (int i = 0; i < count; i++)
            {
              VarLine varLine = (VarLine)job.OldLineList[i];
              if (varLine != null && !varLine.IsDisposed && !varLine.IsDeleting)
              {
                varLine.VarLineView.DoMonitorChange(varJobResultArgs.Result, false);
              }
            }
          }
          EnableMonitorButton();
          break;
      }
    }

    /// <summary>
    /// Update all visible lines monitor values.
    /// </summary>
    public override void UpdateMonitorValueAllVisibleLines()
    {
      if (this.Table == null)
      {
        return;
      }
      int curTopRow = this.Table.CurrentTopRow;
      int curBottomRow = this.Table.CurrentBottomRow;
      for (int row = curTopRow; row < curBottomRow; row++)
      {
        VarLine varLine = ((IVarTable)this.Table).VarLineCollection[row] as VarLine;
        if (varLine != null)
        {
          varLine.VarLineView.DoUpdatedMonitorValueChange();
        }
      }
    }

    /// <summary>
    /// update all visible lines force state.
    /// not in use.
    /// </summary>
    public override void UpdateForceStateAllVisibleLines()
    {

    }

    /// <summary>
    /// Update the Force Value all specific VarLine in the job only.
    /// </summary>
    /// <param name="job">contains updated forced VarLines.</param>
    public override void UpdateForceStateForcedLines(VarJob job)
    {
      if (job == null)
      {
        return;
      }

      if (job.VarValues == null)
      {
        return;
      }

      int count = job.VarValues.Count;
      for (int i = 0; i < count; i++)
      {
        VarLine varLine = (VarLine)job.VarValues[i];
        //Jobs 'running first' => "FirstRunFinished" = "FALSE" and "first" ChangeCounter (HasChangeCounterChanged) =0
        //are not to display!!! ("True,0" are not displayed)!!!
        //Example: Value Controller and force Value Controller could have TRUE, but Controller/Index false
        //         to display!

        if (varLine.ForceValue.HasChangeCounterChanged || !job.FirstRunFinished)
        {
          VarLine referenedLine = varLine.ReferencedLine as VarLine;
          if (referenedLine != null)
          {
            if (referenedLine.Table == this.Table)
            {
              referenedLine.VarLineView.DoMonitorThroughForcenChange(varLine.ForceValue.JobValue);
            }
          }
        }
      }
    }
    #endregion

    #region Events

    public override void EnableJobLimitationExceededEvent()
    {
      if (Table != null)
      {
        Table.EnableJobLimitationExceededEvent();
      }
    }

    public override void DisableJobLimitationExceededEvent()
    {
      if (Table != null)
      {
        Table.DisableJobLimitationExceededEvent();
      }
    }

    public override void OnAutoFillBegin()
    {
      if (IsClosing || IsDisposed)
      {
        return;
      }
      AutoFillCommandAuthorizationHelper.Begin();
      // Auto fill opens a restart bracket that OnAutoFillEnd confirms; both are skipped while
      // closing or disposed, so a begin without an end can happen.
      Table.InitiateRestartOfMonitorJobsBeforeBusinessLogicOperationStarts();

      EnableJobLimitationExceededEvent();
    }

    public override void OnAutoFillEnd()
    {
      if (IsClosing || IsDisposed)
      {
        return;
      }
      // The restart is confirmed before the job limit event is disabled and the limit and status
      // columns are refreshed; the authorization helper ends last, mirroring Begin.
      Table.ConfirmRestartOfMonitorJobsAfterBusinessLogicOperationFinished();
      DisableJobLimitationExceededEvent();
      UpdateJobLimitationExceeded();
      UpdateGridStatusColumns();

      AutoFillCommandAuthorizationHelper.End();
    }

    public override void OnMnemonicChangedEventHandler(object sender, Automation.CommonServices.SettingsService.SettingChangedEventArgs e)
    {
      if (IsClosing || IsDisposed)
      {
        return;
      }
      if (sender == null)
      {
        return;
      }
      if (e == null)
      {
        return;
      }
      UpdateGridMnemonic();
    }

    #endregion

    #region Dispose

    public override void Dispose(bool cleanManagedResources)
    {
      try
      {
        if (this.DomainGrid != null)
        {
          SignOutGridColumnChangedEvents();
          // Setting the property goes through AssignDomainGrid with null, which detaches the view
          // frame Closed handler; this must come after the column events are signed out, because
          // that step reads DomainGrid.
          DomainGrid = null;
          m_ViewFrameClosed = null;
          ViewFrameAlreadyClosed = true;
          m_GridSelectionProvider = null;
        }
        this.m_CollContext = null;
      }
      finally
      {
        base.Dispose(cleanManagedResources);
      }
    }

    #endregion

    private bool CanStartMonitor()
    {
      if (Table == null)
      {
        return false;
      }
      // When the user chose to go online as monitoring starts, connection and job support are not
      // checked here, so monitoring may be offered while the device is still offline.
      if (!GoOnlineIfMonitorStarts) // if user wants to go online if monitor start, not check here
      {
        if (!((IVarTable)Table).Device.IsConnected() || !((IVarTable)Table).Device.CanJob(VarJobBase.GetDebugJobType(VatJob.MON)))
        {
          return false;
        }
      }

      return true;
    }

    /// <summary>
    /// method to check all lines.
    /// </summary>
    /// <param name="parentCollection">contains VarLines</param>
    private void UpdateAllVisibleChildren(IEnumerable parentCollection)
    {
      foreach (IVarLine varLineCollection in parentCollection)
      {
        VarLine varLine = (VarLine)varLineCollection;
        if (varLine != null)
        {
          if (varLine.VarLineCollection != null && varLine.VarLineCollection.Count > 0)
          {
            // Child lines are updated before their parent, going through the whole tree rather
            // than only the visible rows.
            UpdateAllVisibleChildren(varLine.VarLineCollection);
          }
          varLine.VarLineView.DoUpdatedLineChange();
        }
      }
    }

   
    /// <summary>
    /// method to update all mnemonics.
    /// </summary>
    private void UpdateGridMnemonic()
    {
      if (((IVarTable)this.Table).VarLineCollection != null && ((IVarTable)this.Table).VarLineCollection.Count > 0)
      {
        int curTopRow = this.Table.CurrentTopRow;
        int curBottomRow = this.Table.CurrentBottomRow;
        for (int row = curTopRow; row < curBottomRow; row++)
        {
          VarLine varLine = (VarLine)((IVarTable)this.Table).VarLineCollection[row];
          if (varLine != null)
          {
            varLine.VarLineView.DoUpdatedAddressChangeOnMnemonicChange();
          }
        }
      }
    }

    /// <summary>
    /// Called when a column is changed.
    /// </summary>
    /// <param name="sender">the source of the event.</param>
    /// <param name="e">column changed event arguments.</param>
    private void OnGridBodyColumnChanged(object sender, ColumnChangedEventArgs e)
    {
      // While undo or redo is restoring persisted state, column change events are ignored so that
      // restoring widths does not issue new width commands on top of the undo operation.
      if (this.Service.UndoState.IsUndoRedoInPersistenceActive) // Bug 9502473
      {
        return;
      }
      if (e == null)
      {
        return;
      }
      if (e.Columns == null)
      {
        return;
      }

      // On a read-only table the widths are not written through commands; only the changed column
      // ids are passed on to the layout settings, and the method returns before any command is
      // created.
      if (((IVarTable)this.Table).IsReadOnly == true)
      {
        List<string> colAttrIds = new List<string>();
        foreach (Column column in e.Columns)
        {
          colAttrIds.Add(column.Identifier);
        }
        this.Table.VarTableView.UpdateLayoutSettings(colAttrIds);
        return;
      }

      foreach (Column column in e.Columns)
      {
        // A width of -1 is skipped, and a column whose stored width already equals the grid width
        // creates no command, so a resize that changes nothing adds no entry to the command
        // history.
        if ((column.Width != -1) && (((IVarTableLayout)this.Table).GetColumnWidth(column.Identifier) != column.Width))
        {
          ICommand command = Service.CommandProcessor.CreateCommand("IECPL.VatService.SetColumnWidth");
          command.Arguments.Add(column.Identifier, column.Width);
          IList commandObjs = new List<VarTable>(1);
          commandObjs.Add(this.Table);
          command.CommandObjects = commandObjs;
          command.CommandTarget = Service;
          Service.CommandProcessor.Execute(command);
        }
      }
    }
  }
}
