/*
 * Base view over a variable table. It holds the monitoring state of one view and routes device,
 * job, undo and access events from the table to its handlers. ConnectVatDevicesForMonitor queues
 * an offline device on a go-online command and counts the connections still pending. The Connected
 * event counts them down and starts the requested monitor, modify or force job once the count is
 * zero and all visible operands are ready; OnDataBlockCompareStateChanged retries those checks
 * later. Results, disconnects and access errors reset flags and refresh the toolbar through grid
 * actions, so InitView must run first. Modify and force members throw on set here.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing.Design;

using System.ComponentModel.Design;
using System.Threading;
using System.Windows.Forms;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.Undo;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainObject;
using Siemens.Automation.DomainServices;

using Siemens.Automation.FrameApplication;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Openness.Internal;
using Siemens.Automation.Opns.State;
using Siemens.Automation.ReleaseManagement;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.Umac.BL;
using Siemens.Automation.Utilities;

using Siemens.Welrator.Hwcn;
using Siemens.Welrator.Lang.CrossReference.Itf;
using Siemens.Welrator.Lang.Debug.Interfaces;
using Siemens.Welrator.Lang.Documents;
using Siemens.Welrator.Lang.Infrastructure.Itf;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.Model.Debugging;
using Siemens.Welrator.Lang.Model.Programming;
using Siemens.Welrator.Lang.PLInterface;
using Siemens.Welrator.Lang.PLInterface.CrossReferencePanel;
using Siemens.Welrator.Lang.PLInterface.Model;
using Siemens.Welrator.Lang.PLInternal;
using Siemens.Welrator.Lang.PLRegEx;
using Siemens.Welrator.Lang.Symbols.Itf;
using Siemens.Welrator.Lang.VatService;
using Siemens.Welrator.Lang.VatService.CommandObservation;
using Siemens.Welrator.Lang.VatService.Helpers.Grid;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;
using VatHelpers = Siemens.Welrator.Lang.VatService.Helpers;
using PLDebug = Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.PlcLanguages.VatService.Views
{
    /// <summary>
    /// Abstract base whose DomainGrid, UpdateMonitorValueAllVisibleLines, InitializeColumnSettings
    /// and modify/force setters throw or do nothing, so a usable view overrides them; Table,
    /// IsClosing, Detaching and TargetEditorDisposed are used here but come from the inherited
    /// VarTableViewDlc side.
    /// </summary>
    internal abstract class VarTableView : VarTableViewDlc, IVarTableView
    {
        #region private members

        private bool m_HasFocus = false;
        /// <summary>
        /// Set when the hosting view frame closes; OnVarJobResult then drops job results that still
        /// arrive instead of touching a closed grid.
        /// </summary>
        private bool m_ViewFrameAlreadyClosed = false;

        /// <summary>
        /// Each SignInFor flag decides whether SignInEvents subscribes, and SignOutEvents
        /// unsubscribes, one table event. The constructor turns most of them on, while this one and
        /// the mark-job flag stay false unless a derived class sets them. Because unsubscribing
        /// reads the same flags, their values must not change between sign-in and sign-out.
        /// </summary>
        private bool m_SignInForVarTableDeletedEvent = false;
        private bool m_SignInForVarTableReadOnlyChangedEvent = false;
        private bool m_SignInForUndoEvents = false;
        private bool m_SignInForDeviceConnectionStateChange = false;
        private bool m_SignInForDeviceConditionChange = false;
        private bool m_SignInForPeripheralOutputsChange = false;
        private bool m_SignInForMonitorJobResults = false;
        private bool m_SignInForModifyJobResults = false;
        private bool m_SignInForForceJobResults = false;
        private bool m_SignInForJobLimitationExceeded = false;
        private bool m_SignInForDeleteForceJobLimitationExceededLine = false;
        private bool m_SignInForMarkJobResults = false;

        /// <summary>
        /// Created once in InitView; every toolbar, cursor and read-only update goes through it, so
        /// those calls hit a null reference until InitView has run.
        /// </summary>
        private GridActionHandler m_GridActionHandler = null;

        /// <summary>
        /// Row number stored by InvokeGridActionSetCursorToColumnAndRow and handed out by
        /// GetValueRowId; zero until the first call.
        /// </summary>
        private int m_RowIdToSetCursorTo;

        /// <summary>
        /// Set by the Disconnecting event so the Offline event that follows is treated as a
        /// requested disconnect and raises no lost-connection action.
        /// </summary>
        private bool m_Disconnecting = false;
        /// <summary>
        /// True between the Connected and Disconnected events; OnDataBlockCompareStateChanged
        /// ignores changes while it is false, and the Offline handler uses it to tell a dropped
        /// connection from an Offline event that arrives while already offline.
        /// </summary>
        private bool m_IsOnline = false;

        /// <summary>
        /// Line reported by the latest monitor job limitation event;
        /// InvokeGridActionMonitorJobLimitationExcceded copies its number into the next field and
        /// then clears it, so the grid action fires once per report.
        /// </summary>
        private IVarLine m_MonitorJobLimitationExceededLine = null;
        private int m_MonitorJobLimitationExceededLineNum;

        /// <summary>
        /// Both wait times count in 100 ms units, so a value of 10 stands for one second; this
        /// class only stores them and resets them to 0 in Dispose.
        /// </summary>
        private int m_MonitorWaitTime = 0; // in 100 ms
        private int m_MonitorNowWaitTime = 0; // in 100 ms

        /// <summary>
        /// Mirrors whether cyclic monitoring runs; IsMonitorRunning reports it, and the lambda
        /// registered in InitView lets the table read its current value.
        /// </summary>
        private bool m_MonitorCyclicIsActive;
        /// <summary>
        /// Pending requests: StartMonitorJob asks for cyclic monitoring and StartMonitorSingleShot
        /// for a one-time read once the pending connection is up. Each is cleared after its start
        /// method runs, or when the device goes offline.
        /// </summary>
        private bool m_StartMonitorJob;
        private bool m_StartMonitorSingleShot;
        /// <summary>
        /// These track a connection started by ConnectVatDevicesForMonitor. The counter is reset to
        /// 0 and raised to 1 for a connecting or queued device, the Connected event lowers it, and
        /// a pending request starts only when it is 0 while the flag is still set.
        /// </summary>
        private bool m_NewConnectionInitiatedMonitor;
        private int m_DevicesOnlineCounterForMonitor;
        /// <summary>
        /// Set when monitoring may start right away, either because the device was already
        /// connected or because a deferred start has just fired; cleared on disconnect and in
        /// Dispose.
        /// </summary>
        private bool m_ReadyForMonitor;
        private bool m_RestartMonitorJobs;

        /// <summary>
        /// Toolbar enable states. EnableMonitorButton sets m_MonitorEnabled back only once all
        /// monitor jobs are installed and removed, while the Monitor Now state has no such
        /// condition.
        /// </summary>
        private bool m_MonitorEnabled;
        private bool m_MonitorNowEnabled;

        /// <summary>
        /// Lines whose monitor values were read once. The timer handlers redraw them as stopped and
        /// empty the lists; Dispose clears and nulls them.
        /// </summary>
        private List<IVarLine> m_MonitorSingleShotVarLines = new List<IVarLine>();
        private List<IVarLine> m_MonitorOnceVarLines = new List<IVarLine>();

        /// <summary>
        /// Static, so it is shared by every view and read through GoOnlineIfMonitorStarts; when
        /// false, ConnectVatDevicesForMonitor leaves an offline device offline instead of queuing a
        /// go-online command.
        /// </summary>
        private static bool m_GoOnlineIfMonitorStarts = true;

        #endregion

        #region initialization

        #region constructors and destructors

        /// <summary>
        /// Both monitor buttons start enabled and most event subscriptions are requested. The flags
        /// take effect only when SignInEvents runs, so changing one before then changes what gets
        /// subscribed.
        /// </summary>
        public VarTableView()
        {

            m_MonitorEnabled = true;
            m_MonitorNowEnabled = true;

            SignInForUndoEvents = true;
            SignInForVarTableReadOnlyChangedEvent = true;
            SignInForDeviceConnectionStateChange = true;
            SignInForDeviceConditionChange = true;
            SignInForPeripheralOutputsChange = true;
            SignInForMonitorJobResults = true;
            SignInForModifyJobResults = true;
            SignInForForceJobResults = true;
            SignInForJobLimitationExceeded = true;
            SignInForDeleteForceJobLimitationExceededLine = true;
            SignInForLegitimationErrorEvents = true;
        }
        #endregion

        #region public methods

        /// <summary>
        /// check for the current visible lines if debug data changed and if so,
        /// update the data
        /// </summary>
        /// 
        public void UpdateGridStatusColumns()
        {
            IVarLine varLine;

            // Walks the visible rows from CurrentTopRow up to, but not including,
            // CurrentBottomRow, and stops at the end of the line collection. With top 5, bottom 10
            // and 7 lines, rows 5 and 6 are refreshed and the loop returns at 7.
            for (int lineNum = this.Table.CurrentTopRow; lineNum < this.Table.CurrentBottomRow; lineNum++)
            {
                if (lineNum >= ((IVarTable)this.Table).VarLineCollection.Count)
                    return;

                // Each line's own view recomputes its status cells, so only rows on screen are
                // refreshed.
                varLine = ((IVarTable)this.Table).VarLineCollection[lineNum];
                (varLine as Siemens.Welrator.PlcLanguages.VatService.Businesslogic.VarLine).VarLineView.DoUpdatedStatusChange();

            }
        }



        /// <summary>
        /// Both base accessors throw, so a derived view must override this property;
        /// GetViewContext, CreateGoOnlineCommand, OnViewFrameClosed,
        /// InvokeGridActionEditReferenceCell and the explicit IVarTableView.DomainGrid all go
        /// through it.
        /// </summary>
        public virtual Siemens.Automation.DomainServices.DomainGrid.DomainGrid DomainGrid
        {
            get
            {
                throw new Siemens.Welrator.PlcLanguages.VatService.Exceptions.VatServiceException(
                    "This method has to be overwritten in the derived classes.");
            }
            set
            {
                throw new Siemens.Welrator.PlcLanguages.VatService.Exceptions.VatServiceException(
                    "This method has to be overwritten in the derived classes.");
            }
        }
        /// <summary>
        /// Returns false whenever the table's running modify jobs include failsafe operands,
        /// whatever the expert mode; otherwise it returns the text form of Expert, which is "false"
        /// in this base class.
        /// </summary>
        public object GetShowNever()
        {

            if (this.Table != null && ((IVarTable)this.Table).RunningModifyJobsContainFailsafeOperands)
            {
                return false;
            }
            else
                return Expert == true ? "true" : "false";
        }

        /// <summary>
        /// A null argument leaves the current target unchanged; any other value is cast to
        /// ICommandTarget, so a value of another type throws InvalidCastException.
        /// </summary>
        public long SetTargetID(object targetID)
        {
            if (targetID != null)
                this.TargetID = (Siemens.Automation.CommonServices.ICommandTarget)targetID;
            return 0; // no usage of this return value in Script
        }

        /// <summary>
        /// remember that this view has got the focus
        /// </summary>
        public void SetGotFocus()
        {
            HasFocus = true;
        }

        public void SetLostFocus()
        {
            HasFocus = false;
        }

        /// <summary>
        /// A second call, or a call after disposal, returns true without further work. IsClosing is
        /// set before Dispose so that the IsClosing checks at the top of every event handler drop
        /// events arriving while disposal is under way.
        /// </summary>
        public bool Close()
        {
            if (this.IsClosing)
                return true; // no further action needed

            if (IsDisposed)
                return true; // nothing to dispose

            IsClosing = true;

            this.Dispose(); // delayed disposing
            return true;
        }

        /// <summary>
        /// Fixed at 100 rows, whatever the actual grid height.
        /// </summary>
        public int GetMaxNumberOfVisibleRowsInGrid()
        {
            int numGridRows = 100;
            return numGridRows;
        }

        /// <summary>
        /// Null input and objects that are not line views, as well as lines without an address, all
        /// yield an empty string; otherwise the data block name is read from the address.
        /// </summary>
        public virtual object GetDBName(object domainGridObject)
        {
            String result;

            result = String.Empty;

            if (domainGridObject == null)
                return result;

            IVarLineView domainGridObjLineView = domainGridObject as IVarLineView;
            if (domainGridObjLineView == null)
                return result;

            IVarLine line = domainGridObjLineView.Line;
            if (line == null || line.Address == null)
                return result;

            // Assumes the line's address is a VarAddress; a missing address returns an empty
            // string, as in GetForcingAddresses.
            result = ((VarAddress)line.Address).DataBlockName;
            return result;
        }


        /// <summary>
        /// Prefers the Address attribute and falls back to TagName when Address is null or empty.
        /// For example, an object with an empty Address and a set TagName returns the tag name;
        /// null or non-grid objects give an empty string.
        /// </summary>
        public virtual object GetAddressOrTagName(object domainGridObject)
        {
            String result;

            result = String.Empty;

            if (domainGridObject == null)
                return result;

            IDomainGridObject domainGridObj = domainGridObject as IDomainGridObject;
            if (domainGridObj == null)
                return result;

            result = domainGridObj.GetStringAttribute("Address");

            if (String.IsNullOrEmpty(result))
                result = domainGridObj.GetStringAttribute("TagName");

            return result;
        }


        /// <summary>
        /// Builds a fresh command bound to the project view context. GetViewContext throws when no
        /// project context can be found, so this call can fail before any device is queued.
        /// </summary>
        public void CreateGoOnlineCommand()
        {
            GoOnlineCommand = Service.CommandProcessor.CreateCommand("Application.GoOnline");
            IWorkingContext currentContext = GetViewContext();
            GoOnlineCommand.WorkingContext = currentContext;
        }


        /// <summary>
        /// Creates the command and its object list on first use, then appends to them. Devices
        /// collect on the same command until ExecuteGoOnlineCommand runs it and drops it; adding
        /// the same device twice adds its target twice.
        /// </summary>
        public void AddVatDeviceForGoOnlineCommand(IVatDevice iVatDevice)
        {
            if (null == GoOnlineCommand)
                CreateGoOnlineCommand();
            if (GoOnlineCommand.CommandObjects == null)
                GoOnlineCommand.CommandObjects = new List<ICoreObject>();
            // The controller target is added rather than the device, and ExecuteGoOnlineCommand
            // maps each core object back to a device through GetVatDevice when the command fails.
            GoOnlineCommand.CommandObjects.Add(((VatDevice)iVatDevice).ControllerTarget);
        }

        /// <summary>
        /// Execute GoOnline-Command
        /// </summary>
        /// <returns>true if any Go-Online command was executed; false if no command was execited because that is not necessary</returns>
        public bool ExecuteGoOnlineCommand()
        {
            if (Detaching)
                return false; //We do not want any interstate changes if we are shutting down. At least by now the go-onlincommand will crash if it is called again during detaching.

            bool bResult = false;
            // Only a command with at least one queued object runs; with none, the method still
            // discards GoOnlineCommand and returns false.
            if ((GoOnlineCommand != null) && (GoOnlineCommand.CommandObjects != null) && (GoOnlineCommand.CommandObjects.Count > 0))
            {
                bResult = true;
                // Execute returns the command object to keep, and it replaces the stored one so
                // the checks below read the executed state.
                GoOnlineCommand = Service.CommandProcessor.Execute(GoOnlineCommand);
                // The command counts as online only if both its return code and the online state
                // of its objects pass; either one failing is enough to report failure.
                bool bOnline = ObserveGoOnlineCommand.EvaluateGoOnlineCommandReturnCode(GoOnlineCommand);
                bOnline &= EvaluateOnlineStateOfCommandObjects(GoOnlineCommand);
                if (!bOnline)
                {
                    bResult = false;
                    if ((GoOnlineCommand.CommandObjects != null) && (GoOnlineCommand.CommandObjects.Count > 0))
                    {
                        // On failure, each command object that maps to this table's device gets a
                        // made-up Disconnected result. OnConnectionStateChangeOffline then resets
                        // the monitor flags and buttons as if the connection had dropped, while
                        // objects of other devices are left alone.
                        for (int iIndex = 0; iIndex < GoOnlineCommand.CommandObjects.Count; iIndex++)
                        {
                            if (GoOnlineCommand.CommandObjects[iIndex] is Siemens.Automation.ObjectFrame.ICoreObject)
                            {
                                ICoreObject cr = (Siemens.Automation.ObjectFrame.ICoreObject)GoOnlineCommand.CommandObjects[iIndex];
                                IVatDevice iVatDevice = Service.GetVatDevice(cr);
                                if ((null != iVatDevice) && (((IVarTable)Table).Device == iVatDevice))
                                {
                                    PLDebug.DeviceResultArgs resultArgs = new PLDebug.DeviceResultArgs();
                                    resultArgs.ErrorMessage = null;
                                    resultArgs.ConnectionState = PLDebug.ConnectionState.Disconnected;
                                    OnConnectionStateChangeOffline(iVatDevice, resultArgs);
                                }
                            }
                        }
                    }
                }
            }

            GoOnlineCommand = null; // when another Go online command is created, this is a new command object and not the old, now currently executed.
            return bResult;
        }

        /// <summary>
        /// Returns false as soon as any core object is in either of the two listed online states. A
        /// null command, another command id or an empty object list returns true.
        /// </summary>
        public bool EvaluateOnlineStateOfCommandObjects(ICommand command)
        {
            if ((command != null) && (command.CommandID == "Application.GoOnline") && (command.CommandObjects != null) && (command.CommandObjects.Count > 0))
            {
                for (int iIndex = 0; iIndex < command.CommandObjects.Count; iIndex++)
                {
                    if (command.CommandObjects[iIndex] is Siemens.Automation.ObjectFrame.ICoreObject)
                    {
                        ICoreObject cr = (Siemens.Automation.ObjectFrame.ICoreObject)command.CommandObjects[iIndex];
                        var onlineState = Service.OnlineService.GetOnlineState(cr);
                        if (onlineState == TargetOnlineState.OnlineButALLOverviewMaintenance || onlineState == TargetOnlineState.OnlineButExternalDataChange)
                            return false;
                    }
                }
            }
            return true;
        }

        #endregion


        public object GetValueRowId()
        {
            return m_RowIdToSetCursorTo;
        }

        /// <summary>
        /// Passes the debug service's synchronizer job ids through unchanged.
        /// </summary>
        public object GetJobId()
        {
            return Service.DebugService.SynchronizerJobIds;
        }

        #region Enable/disable buttons
        /// <summary>
        /// Re-enables Monitor only when every monitor job is both installed and removed, the same
        /// test CanMonitor applies. The toolbar is refreshed in every case, so it shows the current
        /// flag even when nothing changed.
        /// </summary>
        public void EnableMonitorButton()
        {
            if (!m_MonitorEnabled)
            {
                if (Table.AllMonitorJobsInstalled() && Table.AllMonitorJobsRemoved())
                    m_MonitorEnabled = true;
            }
            this.GridActionHandler.InvokeGridAction("UpdateToolbar");
        }
        /// <summary>
        /// Always leaves the flag false and refreshes the toolbar. StopMonitorJobs calls this, so
        /// the button stays off until EnableMonitorButton finds all jobs settled.
        /// </summary>
        public void DisableMonitorButton()
        {
            if (m_MonitorEnabled)
                m_MonitorEnabled = false;
            this.GridActionHandler.InvokeGridAction("UpdateToolbar");
        }

        /// <summary>
        /// Unlike EnableMonitorButton, this has no job precondition.
        /// </summary>
        public void EnableMonitorNowButton()
        {
            if (!m_MonitorNowEnabled)
                m_MonitorNowEnabled = true;
            this.GridActionHandler.InvokeGridAction("UpdateToolbar");
        }
        public void DisableMonitorNowButton()
        {
            if (m_MonitorNowEnabled)
                m_MonitorNowEnabled = false;
            this.GridActionHandler.InvokeGridAction("UpdateToolbar");
        }

        /// <summary>
        /// Runs when the single-shot timer expires. The one-shot values are cleared first, then the
        /// timer is stopped.
        /// </summary>
        public void TimerEventProcessorMonitorSingleShot(Lang.VatService.Helpers.Timer.ISynchronizedSingleshotTimer synchronizedSingleshotTimer)
        {
            OnRemoveMonitorValuesSingleShot();
            CleanUpTimer(synchronizedSingleshotTimer);
        }

        /// <summary>
        /// Same order for the monitor-once timer, whose removal handler also resynchronizes the
        /// cyclic-monitoring flag.
        /// </summary>
        public void TimerEventProcessorMonitorOnce(Lang.VatService.Helpers.Timer.ISynchronizedSingleshotTimer synchronizedSingleshotTimer)
        {
            OnRemoveMonitorValuesOnce();
            CleanUpTimer(synchronizedSingleshotTimer);
        }

        /// <summary>
        /// Accepts null so callers need not check; stopping the timer is the only cleanup.
        /// </summary>
        internal static void CleanUpTimer(Lang.VatService.Helpers.Timer.ISynchronizedSingleshotTimer synchronizedSingleshotTimer)
        {
            if (synchronizedSingleshotTimer == null)
                return;

            synchronizedSingleshotTimer.Stop();
            return;
        }
        #endregion

        #endregion

        /// <summary>
        /// Retries the deferred job starts of OnConnectionStateChangeOnline without touching the
        /// counters. This covers the case where the connection was already up but
        /// AllVisibleOperandsReadyForTIS still returned false. Nothing happens while closing,
        /// disposed or offline.
        /// </summary>
        public void OnDataBlockCompareStateChanged()
        {
            if (this.IsClosing || this.IsDisposed)
                return;
            if (!IsOnline)
                return;

            //  ReadyForTIS ...
            if (m_StartMonitorJob && m_NewConnectionInitiatedMonitor && (m_DevicesOnlineCounterForMonitor == 0) && (this.Table.AllVisibleOperandsReadyForTIS()))
            {
                // Start MonitorCyclic
                m_ReadyForMonitor = true;
                // The flag is cleared before the start so the single-shot check below, which also
                // needs it, cannot start a second job for the same connection. If both requests
                // are set, only cyclic monitoring starts and StartMonitorSingleShot stays set.
                this.m_NewConnectionInitiatedMonitor = false;
                StartMonitorJobs();
                m_StartMonitorJob = false;
            }
            if (m_StartMonitorSingleShot && m_NewConnectionInitiatedMonitor && (m_DevicesOnlineCounterForMonitor == 0) && (this.Table.AllVisibleOperandsReadyForTIS()))
            {
                // Start MonitorOnce
                m_ReadyForMonitor = true;
                this.m_NewConnectionInitiatedMonitor = false;
                StartMonitorOnce();
                m_StartMonitorSingleShot = false;
            }

            // Runs on every compare-state change while online, whether or not a job started; the
            // base implementation throws, so derived views must override it.
            UpdateMonitorValueAllVisibleLines();


            // With the base modify and force getters, which return false, these branches never
            // fire; they act only where the flags and counters are overridden.
            if (this.StartModifyJob && this.NewConnectionInitiatedModify && (this.DevicesOnlineCounterForModify == 0) && (this.Table.AllVisibleOperandsReadyForTIS()))
            {
                // Start ModifyCyclic
                this.ReadyForModify = true;
                this.NewConnectionInitiatedModify = false;
                this.StartModifyJobs();
                this.StartModifyJob = false;
            }
            if (this.StartModifySingleShot && this.NewConnectionInitiatedModify && (this.DevicesOnlineCounterForModify == 0) && (this.Table.AllVisibleOperandsReadyForTIS()))
            {
                // Start ModifyOnce
                this.ReadyForModify = true;
                // As with monitoring, clearing NewConnectionInitiatedModify lets at most one of
                // the cyclic, once, once-to-zero and once-to-one starts run per connection, in
                // that order.
                this.NewConnectionInitiatedModify = false;
                this.StartModifyOnce();
                this.StartModifySingleShot = false;
            }
            if (this.StartModifyOnceToZeroFlag && this.NewConnectionInitiatedModify && (this.DevicesOnlineCounterForModify == 0) && (this.Table.AllVisibleOperandsReadyForTIS()))
            {
                // Start ModifyOnce
                this.ReadyForModify = true;
                this.NewConnectionInitiatedModify = false;
                this.StartModifyOnceToZero();
                this.StartModifyOnceToZeroFlag = false;
            }
            if (this.StartModifyOnceToOneFlag && this.NewConnectionInitiatedModify && (this.DevicesOnlineCounterForModify == 0) && (this.Table.AllVisibleOperandsReadyForTIS()))
            {
                // Start ModifyOnce
                this.ReadyForModify = true;
                this.NewConnectionInitiatedModify = false;
                this.StartModifyOnceToOne();
                this.StartModifyOnceToOneFlag = false;
            }


            if (this.StartForceJob && this.NewConnectionInitiatedForce && (this.DevicesOnlineCounterForForce == 0) && (this.Table.AllVisibleOperandsReadyForTIS()))
            {
                // Start ForceCyclic
                this.ReadyForForce = true;
                // Force clears its request flag before calling StartForceJobs, the reverse of the
                // monitor and modify branches.
                this.NewConnectionInitiatedForce = false;
                this.StartForceJob = false;
                this.StartForceJobs();
            }
        }


        /// <summary>
        /// Empty string when there is no table or no device.
        /// </summary>
        public object GetPlcName()
        {
            if (this.Table == null || ((IVarTable)this.Table).Device == null)
                return String.Empty;

            return ((IVarTable)this.Table).Device.DeviceString;
        }

        #region properties

        #region 2013 new interface
        /// <summary>
        /// property identifies if the view is currently active
        /// </summary>
        bool IVarTableView.IsActive
        {
            // All four conditions must hold, so a view that is detaching or whose target editor is
            // gone reports inactive even before it starts closing.
            get
            {
                return !this.IsClosing && !this.IsDisposed && !Detaching && !TargetEditorDisposed; // we cannot Dispose during the Dispose process ... this happens during e.g. Force-Job line-Execution
            }
        }

        /// <summary>
        /// property identifies if the view is currently initialized
        /// </summary>
        bool IVarTableView.IsCurrentlyInitialized
        {
            get
            {
                return this.IsCurrentlyInitialized;
            }
        }
        /// <summary>
        /// property returns the DomainGrid
        /// </summary>
        Siemens.Automation.DomainServices.DomainGrid.IDomainGrid IVarTableView.DomainGrid
        {
            get
            {
                return this.DomainGrid;
            }
        }

        #endregion




        #region properties for MonitorValue (methods is in the subclasses)
        public bool HasFocus
        {
            get
            {
                return this.m_HasFocus;
            }
            set
            {
                this.m_HasFocus = value;
            }
        }

        public bool ViewFrameAlreadyClosed
        {
            get
            {
                return this.m_ViewFrameAlreadyClosed;
            }
            set
            {
                this.m_ViewFrameAlreadyClosed = value;
            }
        }

        public bool SignInForVarTableDeletedEvent
        {
            get
            {
                return this.m_SignInForVarTableDeletedEvent;
            }
            set
            {
                this.m_SignInForVarTableDeletedEvent = value;
            }
        }

        public bool SignInForVarTableReadOnlyChangedEvent
        {
            get
            {
                return this.m_SignInForVarTableReadOnlyChangedEvent;
            }
            set
            {
                this.m_SignInForVarTableReadOnlyChangedEvent = value;
            }
        }

        public bool SignInForUndoEvents
        {
            get
            {
                return this.m_SignInForUndoEvents;
            }
            set
            {
                this.m_SignInForUndoEvents = value;
            }
        }

        public bool SignInForDeviceConnectionStateChange
        {
            get
            {
                return this.m_SignInForDeviceConnectionStateChange;
            }
            set
            {
                this.m_SignInForDeviceConnectionStateChange = value;
            }
        }

        public bool SignInForDeviceConditionChange
        {
            get
            {
                return this.m_SignInForDeviceConditionChange;
            }
            set
            {
                this.m_SignInForDeviceConditionChange = value;
            }
        }

        public bool SignInForPeripheralOutputsChange
        {
            get
            {
                return this.m_SignInForPeripheralOutputsChange;
            }
            set
            {
                this.m_SignInForPeripheralOutputsChange = value;
            }
        }

        public bool SignInForMonitorJobResults
        {
            get
            {
                return this.m_SignInForMonitorJobResults;
            }
            set
            {
                this.m_SignInForMonitorJobResults = value;
            }
        }

        public bool SignInForModifyJobResults
        {
            get
            {
                return this.m_SignInForModifyJobResults;
            }
            set
            {
                this.m_SignInForModifyJobResults = value;
            }
        }

        public bool SignInForForceJobResults
        {
            get
            {
                return this.m_SignInForForceJobResults;
            }
            set
            {
                this.m_SignInForForceJobResults = value;
            }
        }

        public bool SignInForJobLimitationExceeded
        {
            get
            {
                return this.m_SignInForJobLimitationExceeded;
            }
            set
            {
                this.m_SignInForJobLimitationExceeded = value;
            }
        }

        public bool SignInForDeleteForceJobLimitationExceededLine
        {
            get
            {
                return this.m_SignInForDeleteForceJobLimitationExceededLine;
            }
            set
            {
                this.m_SignInForDeleteForceJobLimitationExceededLine = value;
            }
        }

        public bool SignInForMarkJobResults
        {
            get
            {
                return this.m_SignInForMarkJobResults;
            }
            set
            {
                this.m_SignInForMarkJobResults = value;
            }
        }

        /// <summary>
        /// An auto-property set true by the constructor; unlike several other sign-in flags,
        /// Dispose does not reset it.
        /// </summary>
        public bool SignInForLegitimationErrorEvents { get; set; }

        public IGridActionHandler GridActionHandler
        {
            get
            {
                return this.m_GridActionHandler;
            }
        }

        /// <summary>
        /// Read-only access to the static switch shared by all views.
        /// </summary>
        internal static bool GoOnlineIfMonitorStarts
        {
            get
            {
                return m_GoOnlineIfMonitorStarts;
            }
        }

        public bool Disconnecting
        {
            get { return m_Disconnecting; }
            set { m_Disconnecting = value; }
        }
        public bool IsOnline
        {
            get { return m_IsOnline; }
            set { m_IsOnline = value; }
        }

        public int MonitorWaitTime
        {
            get
            {
                return this.m_MonitorWaitTime;
            }
            set
            {
                this.m_MonitorWaitTime = value;
            }
        }

        public int MonitorNowWaitTime
        {
            get
            {
                return this.m_MonitorNowWaitTime;
            }
            set
            {
                this.m_MonitorNowWaitTime = value;
            }
        }

        public bool MonitorCyclicIsActive
        {
            get
            {
                return this.m_MonitorCyclicIsActive;
            }
            set
            {
                this.m_MonitorCyclicIsActive = value;
            }
        }

        public bool StartMonitorJob
        {
            get
            {
                return this.m_StartMonitorJob;
            }
            set
            {
                this.m_StartMonitorJob = value;
            }
        }

        public bool StartMonitorSingleShot
        {
            get
            {
                return this.m_StartMonitorSingleShot;
            }
            set
            {
                this.m_StartMonitorSingleShot = value;
            }
        }

        public bool NewConnectionInitiatedMonitor
        {
            get
            {
                return this.m_NewConnectionInitiatedMonitor;
            }
            set
            {
                this.m_NewConnectionInitiatedMonitor = value;
            }
        }

        public int DevicesOnlineCounterForMonitor
        {
            get
            {
                return this.m_DevicesOnlineCounterForMonitor;
            }
            set
            {
                this.m_DevicesOnlineCounterForMonitor = value;
            }
        }

        public bool ReadyForMonitor
        {
            get
            {
                return this.m_ReadyForMonitor;
            }
            set
            {
                this.m_ReadyForMonitor = value;
            }
        }

        public bool RestartMonitorJobs
        {
            get
            {
                return this.m_RestartMonitorJobs;
            }
            set
            {
                this.m_RestartMonitorJobs = value;
            }
        }

        public bool MonitorEnabled
        {
            get
            {
                return this.m_MonitorEnabled;
            }
            set
            {
                this.m_MonitorEnabled = value;
            }
        }

        public bool MonitorNowEnabled
        {
            get
            {
                return this.m_MonitorNowEnabled;
            }
            set
            {
                this.m_MonitorNowEnabled = value;
            }
        }
        public List<IVarLine> MonitorSingleShotVarLines
        {
            get
            {
                return this.m_MonitorSingleShotVarLines;
            }
            set
            {
                this.m_MonitorSingleShotVarLines = value;
            }
        }

        public List<IVarLine> MonitorOnceVarLines
        {
            get
            {
                return this.m_MonitorOnceVarLines;
            }
            set
            {
                this.m_MonitorOnceVarLines = value;
            }
        }
        #endregion properties for MonitorValue
        #endregion

        /// <summary>
        /// Base initialization runs first. The table then gets a lambda that reads
        /// MonitorCyclicIsActive on each call rather than a snapshot. The handler is created only
        /// once, so a repeated InitView keeps the existing one.
        /// </summary>
        public override void InitView(ICoreObject context, string policy, IDomainGridObjectCollectionContext collContext)
        {
            base.InitView(context, policy, collContext);

            this.Table.SetMonitorCyclicIsActivIndicator(() => this.MonitorCyclicIsActive);

            if (m_GridActionHandler == null)
                m_GridActionHandler = new GridActionHandler(this);
        }

        #region common layou settings
        /// <summary>
        /// These base column-visibility properties report false and ignore assignments; overrides
        /// supply the real layout.
        /// </summary>
        public virtual bool DisplayFormatCol
        {
            get
            {
                return false;
            }
            internal set
            {

            }
        }

        public virtual bool MonitorCol
        {
            get
            {
                return false;
            }
            internal set
            {

            }
        }

        public virtual bool ModifyCol
        {
            get
            {
                return false;
            }
            internal set
            {
            }
        }

        public virtual bool ForceCol
        {
            get
            {
                return false;
            }
            internal set
            {
            }
        }

        public virtual bool Expert
        {
            get
            {
                return false;
            }
            internal set
            {
            }
        }

        public virtual bool TagCommentCol
        {
            get
            {
                return false;
            }
            internal set
            {

            }
        }



        /// <summary>
        /// Script-facing hooks that do nothing and return 0 in the base; the long results are not
        /// interpreted in this class.
        /// </summary>
        public virtual long ServiceHideColumnModify()
        {
            return 0;
        }
        public virtual long ServiceHideColumnForce()
        {
            return 0;
        }
        public virtual long ServiceHideColumnDisplayFormat()
        {
            return 0;
        }

        public virtual long ServiceHideColumnMonitorValue()
        {
            return 0;
        }

        public virtual long ServiceHideColumnExpandMode()
        {
            return 0;
        }

        public virtual long EnableExpertMode()
        {
            return 0;
        }

        public virtual long EnableMonitor()
        {
            return 0;
        }

        public virtual long EnableModify()
        {
            return 0;
        }
        public virtual long ShowModifyColumn()
        {
            return 0;
        }
        public virtual long EnableForce()
        {
            return 0;
        }
        public virtual long ShowForceColumn()
        {
            return 0;
        }

        public virtual object ShowHideColumn(String colId)
        {
            return null;
        }

        public virtual long ServiceHideColumnTagComment()
        {
            return 0;
        }

        public virtual void UpdateLayoutSettings(List<string> changedColumns)
        {

        }

        /// <summary>
        /// Throws in the base; a derived view has to implement it.
        /// </summary>
        public virtual void InitializeColumnSettings()
        {
            throw new Siemens.Welrator.PlcLanguages.VatService.Exceptions.VatServiceException(
                    "This method has to be overwritten in the derived classes.");
        }
        #endregion


        /// <summary>
        /// Base defaults for script calls: an empty table name, no command decision, and layout
        /// calls that do nothing and return 0.
        /// </summary>
        public virtual object GetTableName()
        {
            return String.Empty;
        }
        public virtual object CanDisplayCommand(String CommandID, ICommandUIUpdate updateUI)
        {
            return null;
        }

        public virtual long SetClientArea(String sStartRow, String sEndRow)
        {
            return 0;
        }

        public long SetCurrentCell(String sColID, String sRowID)
        {
            return 0;
        }


        public virtual bool CanClose()
        {
            return true;
        }

        public virtual object ServiceAnswerNo()
        {
            return "No";
        }

        public virtual long CanCloseMessageBox()
        {
            return 0;
        }




        public virtual void SetRestoreCellLayout(String LoadStoredCol, String LoadStoredRow)
        {

        }

        public virtual void UpdateAllVisibleLines()
        {

        }

        public virtual void UpdateAllVisibleComments()
        {

        }


        /// <summary>
        /// Marks the frame closed first, so OnVarJobResult ignores results still in flight. It then
        /// stops monitoring only if the table reports it running; modify and force jobs are left
        /// untouched.
        /// </summary>
        public virtual void OnViewFrameClosed(object sender, EventArgs e)
        {
            if (this.IsClosing || this.IsDisposed)
                return;

            ViewFrameAlreadyClosed = true;

            // The DomainGrid assignment below relies on a derived setter, because the base setter
            // throws.
            if (this.Table != null)
            {
                if (((IVarTable)this.Table).IsMonitoring)
                    ((IVarTable)this.Table).StopJobs(VatJob.Monitor);
                // if watch table is not being closed - e.g. if project view is switched, jobs should be stopped ...
            }

            this.DomainGrid = null; // ViewFrame has to be set to null so that a new one can be re-created 
        }

        #region register events
        public virtual void OnVarTableDeleted(object sender, VarTableEventArgs e)
        {
        }

        /// <summary>
        /// Private handler that reapplies the grid's read-only state whenever the table's read-only
        /// flag flips.
        /// </summary>
        void OnVarTableReadOnlyChanged(object sender)
        {
            ServiceSetReadOnlyMode();
        }



        /// <summary>
        /// The parameter defaults let it be called directly. The limitation event is disabled again
        /// first, after OnUndoExecuting enabled it; then limitation marks, visible lines and the
        /// read-only state are refreshed, in that order.
        /// </summary>
        public virtual void OnUndoExecuted(object sender = null, UndoEventArgs e = null)
        {
            if (this.IsClosing || this.IsDisposed)
                return;

            this.DisableJobLimitationExceededEvent();

            UpdateJobLimitationExceeded();
            UpdateAllVisibleLines();
            ServiceSetReadOnlyMode();
        }


        /// <summary>
        /// only support some of the benefits of general start edit functionality via Undo - manager
        /// still changes have to be confirmed via enter key at a later time ... which we do not get as an Undo - event,
        /// so we could not start editing at a specific point of time
        /// </summary>
        public void ServiceSetReadOnlyMode()
        {
            // Chooses one of two grid actions from the table's current read-only flag, so it can
            // be called after any change that may affect read-only state.
            if (((IVarTable)Table).IsReadOnly)
                this.GridActionHandler.InvokeGridAction("SetGridReadOnly");
            else
                this.GridActionHandler.InvokeGridAction("UndoSetGridReadOnly");
        }


        /// <summary>
        /// Enabling here pairs with the disable at the start of OnUndoExecuted; both hooks are
        /// empty in the base.
        /// </summary>
        public virtual void OnUndoExecuting(object sender, UndoEventArgs e)
        {
            if (this.IsClosing || this.IsDisposed)
                return;

            this.EnableJobLimitationExceededEvent();
        }
        #endregion

        #region methods for MonitorValue

        /// <summary>
        /// Clears the pending flag, then classifies the table's single device. A connecting device
        /// is waited for with counter 1 and nothing queued; a disconnected one is queued to go
        /// online with counter 1; a connected one is ready now with counter 0. Returns true when a
        /// command ran and came online or a connection was already in progress. An already
        /// connected device returns false with ReadyForMonitor set.
        /// </summary>
        public virtual bool ConnectVatDevicesForMonitor()
        {
            bool bResult = false;
            bool bConnecting = false;
            m_NewConnectionInitiatedMonitor = false;

            if (this.TargetEditorDisposed) // Special case: it is possible that to add a target device during Download it might happen that the TargetEditor is disposed
            {
                // Nothing to do, because Download will detect errors anyway...                
                return false;
            }

            if (((IVarTable)this.Table).Device == null)
            {
                return false;
            }


            Siemens.Welrator.PlcLanguages.VatService.Businesslogic.VatDevice iVatDevice = (VatDevice)((IVarTable)this.Table).Device;
            m_DevicesOnlineCounterForMonitor = 0;
            if (iVatDevice.IsConnecting())
            {
                m_DevicesOnlineCounterForMonitor++;
                m_NewConnectionInitiatedMonitor = true;
                bConnecting = true;
            }
            else if (iVatDevice.IsConnected() == false)
            {
                if (GoOnlineIfMonitorStarts == false)
                {
                    return false;
                }
                AddVatDeviceForGoOnlineCommand(((IVarTable)this.Table).Device);
                m_DevicesOnlineCounterForMonitor++;
                m_NewConnectionInitiatedMonitor = true;
            }
            else
                m_ReadyForMonitor = true;


            // Runs even for a connecting or connected device; with nothing queued it returns false
            // and just discards the command object.
            bResult = ExecuteGoOnlineCommand();
            return (bResult || bConnecting);
        }

        /// <summary>
        /// Throws in the base; views that support modify or force provide the connect logic.
        /// </summary>
        public virtual bool ConnectVatDevicesForModify()
        {
            throw new Siemens.Welrator.PlcLanguages.VatService.Exceptions.VatServiceException("This method has to be overwritten in the derived classes.");
        }

        public virtual bool ConnectVatDevicesForForce()
        {
            throw new Siemens.Welrator.PlcLanguages.VatService.Exceptions.VatServiceException("This method has to be overwritten in the derived classes.");
        }



        public virtual void OnConnectionStateChangeConnecting(object resultObject, PLDebug.DeviceResultArgs resultArgs)
        {
            if (this.IsClosing || this.IsDisposed)
                return;
        }

        /// <summary>
        /// Connection was established
        /// </summary>
        /// <param name="resultObject">Sender of the event.</param>
        /// <param name="resultArgs">Event arguments with additional information.</param>
        public virtual void OnConnectionStateChangeOnline(object resultObject, PLDebug.DeviceResultArgs resultArgs)
        {
            if (this.IsClosing || this.IsDisposed)
                return;

            // Set before the checks so OnDataBlockCompareStateChanged, which requires it, can
            // finish any start that is deferred here.
            m_IsOnline = true;

            // A counter is decremented only when its flag is set, so a Connected event for a
            // connection this view did not start leaves it alone. For example, after an offline
            // device was queued the counter is 1; this event drops it to 0 and starts cyclic
            // monitoring if StartMonitorJob is set and all visible operands are ready. Otherwise
            // the flags stay set for a later retry.
            if (NewConnectionInitiatedMonitor)
                DevicesOnlineCounterForMonitor--;

            if (m_StartMonitorJob && m_NewConnectionInitiatedMonitor && (m_DevicesOnlineCounterForMonitor == 0) && (this.Table.AllVisibleOperandsReadyForTIS()))
            {
                // Start MonitorCyclic
                m_ReadyForMonitor = true;
                this.m_NewConnectionInitiatedMonitor = false;
                StartMonitorJobs();
                m_StartMonitorJob = false;
            }
            if (m_StartMonitorSingleShot && m_NewConnectionInitiatedMonitor && (m_DevicesOnlineCounterForMonitor == 0) && (this.Table.AllVisibleOperandsReadyForTIS()))
            {
                // Start MonitorOnce
                m_ReadyForMonitor = true;
                this.m_NewConnectionInitiatedMonitor = false;
                StartMonitorOnce();
                m_StartMonitorSingleShot = false;
            }

            // Refreshes the monitor values of visible lines on every Connected event; the base
            // implementation throws.
            UpdateMonitorValueAllVisibleLines();

            // Modify and force follow the same count-down through overridable members; their base
            // getters return false, so nothing below runs in this class alone.
            if (this.NewConnectionInitiatedModify)
                this.DevicesOnlineCounterForModify--;
            if (this.StartModifyJob && this.NewConnectionInitiatedModify && (this.DevicesOnlineCounterForModify == 0) && (this.Table.AllVisibleOperandsReadyForTIS()))
            {
                // Start ModifyCyclic
                this.ReadyForModify = true;
                this.NewConnectionInitiatedModify = false;
                this.StartModifyJobs();
                this.StartModifyJob = false;
            }
            if (this.StartModifySingleShot && this.NewConnectionInitiatedModify && (this.DevicesOnlineCounterForModify == 0) && (this.Table.AllVisibleOperandsReadyForTIS()))
            {
                // Start ModifyOnce
                this.ReadyForModify = true;
                this.NewConnectionInitiatedModify = false;
                this.StartModifyOnce();
                this.StartModifySingleShot = false;
            }
            if (this.StartModifyOnceToZeroFlag && this.NewConnectionInitiatedModify && (this.DevicesOnlineCounterForModify == 0) && (this.Table.AllVisibleOperandsReadyForTIS()))
            {
                // Start ModifyOnce
                this.ReadyForModify = true;
                this.NewConnectionInitiatedModify = false;
                this.StartModifyOnceToZero();
                this.StartModifyOnceToZeroFlag = false;
            }
            if (this.StartModifyOnceToOneFlag && this.NewConnectionInitiatedModify && (this.DevicesOnlineCounterForModify == 0) && (this.Table.AllVisibleOperandsReadyForTIS()))
            {
                // Start ModifyOnce
                this.ReadyForModify = true;
                this.NewConnectionInitiatedModify = false;
                this.StartModifyOnceToOne();
                this.StartModifyOnceToOneFlag = false;
            }


            if (this.NewConnectionInitiatedForce)
                this.DevicesOnlineCounterForForce--;
            if (this.StartForceJob && this.NewConnectionInitiatedForce && (this.DevicesOnlineCounterForForce == 0) && (this.Table.AllVisibleOperandsReadyForTIS()))
            {
                // Start ForceCyclic
                this.ReadyForForce = true;
                this.NewConnectionInitiatedForce = false;
                this.StartForceJob = false;
                this.StartForceJobs();
            }
        }
        /// <summary>
        /// Only records that the drop is requested, so OnConnectionStateChangeOffline can suppress
        /// the lost-connection notice.
        /// </summary>
        public virtual void OnConnectionStateChangeDisconnecting(object resultObject, PLDebug.DeviceResultArgs resultArgs)
        {
            if (this.IsClosing || this.IsDisposed)
                return;
            m_Disconnecting = true;
        }


        /// <summary>
        /// Clears every pending and active monitor flag and zeroes the counter, so the next connect
        /// starts from scratch. Both monitor buttons are then offered again, though Monitor comes
        /// back only if all monitor jobs already report installed and removed.
        /// </summary>
        public virtual void OnConnectionStateChangeOffline(object resultObject, PLDebug.DeviceResultArgs resultArgs)
        {
            if (this.IsClosing || this.IsDisposed)
                return;
            //  since the Disconnect occured, the monitor job is automatically stopped, the job gets deinstalled
            //  so we only change the state - otherwise we would get a warning 28002 --> see eg spec JobWarning 28002
            m_StartMonitorJob = false;
            m_StartMonitorSingleShot = false;
            m_MonitorCyclicIsActive = false; // no need to set IsMonitoring state since stopping the jobs will trigger this, too.
            m_DevicesOnlineCounterForMonitor = 0;
            m_NewConnectionInitiatedMonitor = false;
            m_ReadyForMonitor = false;
            EnableMonitorButton();
            EnableMonitorNowButton();
            // Three cases follow. A requested disconnect only clears m_Disconnecting; an
            // unexpected drop while online raises LostConnection; an Offline event while already
            // offline does neither.
            if (m_Disconnecting)
            {
                m_Disconnecting = false;
            }
            else if (m_IsOnline)
            {
                this.GridActionHandler.InvokeGridAction("LostConnection");
            }

            m_IsOnline = false;

            List<IVarLine> changedLines = new List<IVarLine>();
            // Only visible rows are cleaned, bounded by both the bottom row and the collection
            // size. Null lines are skipped, and the rest are collected so
            // InvokeMonitorValueRemovedFor can redraw them as stopped.
            for (int lineNum = this.Table.CurrentTopRow; lineNum < this.Table.CurrentBottomRow && lineNum < ((IVarTable)this.Table).VarLineCollection.Count; lineNum++)
            {
                IVarLine line = ((IVarTable)this.Table).VarLineCollection[lineNum];
                // reset monitor value
                if (line != null)
                {
                    (line as VarLine).CleanMonitorValue();
                    changedLines.Add(line);
                }
            }
            InvokeMonitorValueRemovedFor(changedLines);


            // A final refresh after IsOnline and the monitor flags have changed, on top of the
            // ones the enable calls above already made.
            this.GridActionHandler.InvokeGridAction("UpdateToolbar");
        }



        public virtual void OnConnectionStateChangeUsed(object resultObject, PLDebug.DeviceResultArgs resultArgs)
        {
            if (this.IsClosing || this.IsDisposed)
                return;

        }

        public virtual void OnConnectionStateChangeReused(object resultObject, PLDebug.DeviceResultArgs resultArgs)
        {
            if (this.IsClosing || this.IsDisposed)
                return;


        }


        /// <summary>
        /// Requires a table, the enabled flag, and every monitor job both installed and removed;
        /// any one failing returns false.
        /// </summary>
        public virtual bool CanMonitor()
        {
            if (this.Table == null)
            {
                return false;
            }

            if (m_MonitorEnabled == false)
            {
                return false;
            }

            if (this.Table.AllMonitorJobsInstalled() == false)
            {
                return false;
            }
            if (this.Table.AllMonitorJobsRemoved() == false)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Needs only a table and the Monitor Now flag.
        /// </summary>
        public virtual bool CanMonitorNow()
        {
            if (this.Table == null)
                return false;

            if (m_MonitorNowEnabled == false)
                return false;
            return true;
        }

        /// <summary>
        /// Returns 0 and does nothing in the base. The connection and compare-state handlers call
        /// it for deferred starts, so an override supplies the actual start.
        /// </summary>
        public virtual long StartMonitorJobs()
        {
            return 0;
        }


        /// <summary>
        /// Disables Monitor only when there is something to stop: lines in the table, a non-empty
        /// visible range and lines to monitor. EnableMonitorButton restores it once every job is
        /// settled.
        /// </summary>
        public virtual long StopMonitorJobs()
        {

            if (((IVarTable)this.Table).VarLineCollection.Count > 0 && this.Table.CurrentTopRow != this.Table.CurrentBottomRow && this.Table.ContainsLinesToMonitor)
            {
                this.DisableMonitorButton();
            }

            m_MonitorCyclicIsActive = false;
            // Restarting is marked cancelled before StopJobs runs; OnRemoveMonitorValuesOnce later
            // checks the restart state before copying the table's monitoring flag.
            this.Table.VarMonitorJobExecutionManager.SetRestartingCancelled();

            ((IVarTable)this.Table).StopJobs(VatJob.Monitor);


            return 0;
        }

        public virtual long StartMonitorOnce()
        {
            return 0;
        }

        /// <summary>
        /// Returns 1 or 0 for script callers and does not read its argument; Dispose tests for the
        /// value 1.
        /// </summary>
        public virtual long IsMonitorRunning(string para)
        {
            if ((this.Table != null) && (m_MonitorCyclicIsActive == true))
                return 1;
            else
                return 0;
        }


        /// <summary>
        /// Only Installed results are handled. Each Installed result re-enables both monitor
        /// buttons after any error message has been dealt with.
        /// </summary>
        public virtual void OnMonitorJobResult(Jobs.VarMonitorJob job, PLDebug.JobResultArgs varJobResultArgs)
        {
            if (this.IsClosing || this.IsDisposed)
                return;

            if (job == null)
                return;
            if (this.Table == null)
                return;

            PLDebug.JobResult jobResult = varJobResultArgs.Result;
            if (jobResult == PLDebug.JobResult.Installed)
            {
                if (varJobResultArgs.ErrorMessage != null)
                {
                    // The three numbers in the first group raise the job-count limitation action
                    // and the fourth only clears the cyclic flag; any other number leads straight
                    // to the button re-enable below.
                    switch (varJobResultArgs.ErrorMessage.MessageNumber)
                    {
                        case 255:
                        case 53346:
                        case 53348:
                            // throttling message: "The function is not allowed for your current: Job priority class (Cyclic monitoring)"
                            // or "The function is not allowed for your current: Job priority class/PLC type (Cyclic monitoring)"
                            this.GridActionHandler.InvokeGridAction("MonitorJobCountLimitation");
                            break;
                        case 225:
                            m_MonitorCyclicIsActive = false;
                            break;
                    }
                }
                EnableMonitorNowButton();
                EnableMonitorButton();
            }
        }

        /// <summary>
        /// Throws in the base; must be overridden because both the connection handler and the
        /// compare-state handler call it.
        /// </summary>
        public virtual void UpdateMonitorValueAllVisibleLines()
        {
            throw new Siemens.Welrator.PlcLanguages.VatService.Exceptions.VatServiceException("This method has to be overwritten in the derived classes.");
        }

        #endregion methods for MonitorValue

        #region methods for Modify
        /// <summary>
        /// properties for modify
        /// </summary>
        public virtual bool ModifyCyclicIsActive
        {
            // Every modify property below returns a default and throws on set. Reads are harmless
            // in the base, but any assignment, such as those in OnModifyJobResult, Dispose and
            // OnLegitimationErrorUpdateView, needs an override.
            get
            {
                return false;
            }
            set
            {
                throw new Siemens.Welrator.PlcLanguages.VatService.Exceptions.VatServiceException("This method has to be overwritten in the derived classes.");
            }
        }

        public virtual bool StartModifyJob
        {
            get
            {
                return false;
            }
            set
            {
                throw new Siemens.Welrator.PlcLanguages.VatService.Exceptions.VatServiceException("This method has to be overwritten in the derived classes.");
            }
        }

        public virtual bool StartModifySingleShot
        {
            get
            {
                return false;
            }
            set
            {
                throw new Siemens.Welrator.PlcLanguages.VatService.Exceptions.VatServiceException("This method has to be overwritten in the derived classes.");
            }
        }

        public virtual bool StartModifyOnceToZeroFlag
        {
            get
            {
                return false;
            }
            set
            {
                throw new Siemens.Welrator.PlcLanguages.VatService.Exceptions.VatServiceException("This method has to be overwritten in the derived classes.");
            }
        }

        public virtual List<IVarLine> ModifyLinesOnceToZero
        {
            get
            {
                throw new Siemens.Welrator.PlcLanguages.VatService.Exceptions.VatServiceException("This method has to be overwritten in the derived classes.");
            }
            set
            {
                throw new Siemens.Welrator.PlcLanguages.VatService.Exceptions.VatServiceException("This method has to be overwritten in the derived classes.");
            }
        }

        public virtual bool StartModifyOnceToOneFlag
        {
            get
            {
                return false;
            }
            set
            {
                throw new Siemens.Welrator.PlcLanguages.VatService.Exceptions.VatServiceException("This method has to be overwritten in the derived classes.");
            }
        }

        protected virtual IList<IVarLine> ModifyLinesOnceSelection { get; set; }

        protected bool StartModifyOnceSelectionFlag { get; set; }

        public virtual List<IVarLine> ModifyLinesOnceToOne
        {
            get
            {
                throw new Siemens.Welrator.PlcLanguages.VatService.Exceptions.VatServiceException("This method has to be overwritten in the derived classes.");
            }
            set
            {
                throw new Siemens.Welrator.PlcLanguages.VatService.Exceptions.VatServiceException("This method has to be overwritten in the derived classes.");
            }
        }

        public virtual bool NewConnectionInitiatedModify
        {
            get
            {
                return false;
            }
            set
            {
                throw new Siemens.Welrator.PlcLanguages.VatService.Exceptions.VatServiceException("This method has to be overwritten in the derived classes.");
            }
        }
        public virtual int DevicesOnlineCounterForModify
        {
            get
            {
                return 0;
            }
            set
            {
                throw new Siemens.Welrator.PlcLanguages.VatService.Exceptions.VatServiceException("This method has to be overwritten in the derived classes.");
            }
        }

        public virtual bool ReadyForModify
        {
            get
            {
                return false;
            }
            set
            {
                throw new Siemens.Welrator.PlcLanguages.VatService.Exceptions.VatServiceException("This method has to be overwritten in the derived classes.");
            }
        }

        /// <summary>
        /// The base returns 0, so Dispose tries to stop modify jobs only when a derived view
        /// reports 1.
        /// </summary>
        public virtual long IsModifyRunning(String trigger)
        {
            return 0;
        }


        public virtual bool CanModify()
        {
            return false;
        }

        public virtual bool CanModifyNow()
        {
            return false;
        }

        public virtual bool CanModifyNowTo()
        {
            return false;
        }

        public virtual long StartModifyJobs()
        {
            // no return value used from the script
            return 1;
        }

        public virtual long StartModifyOnce()
        {
            return 1;
        }

        public virtual long StartModifyOnceToZero()
        {
            return 1;
        }

        public virtual long StartModifyOnceToOne()
        {
            return 1;
        }

        protected virtual long StartModifyOnceSelection()
        {
            return 1;
        }

        /// <summary>
        /// Keeps ModifyCyclicIsActive in step with the table's IsModifying, and refreshes the
        /// toolbar only when the flag actually changes.
        /// </summary>
        public virtual void OnModifyJobResult(Siemens.Welrator.PlcLanguages.VatService.Jobs.VarModifyJob job, PLDebug.JobResultArgs varJobResultArgs)
        {
            if (this.IsClosing || this.IsDisposed)
                return;

            if (job == null)
                return;
            if (this.Table == null)
                return;

            PLDebug.JobResult jobResult = varJobResultArgs.Result;
            switch (jobResult)
            {
                case PLDebug.JobResult.StartWhenPLCModeAllowed:
                    // Der Job hängt nun auf OM PLC-Modus RUN
                    if (!this.ModifyCyclicIsActive && this.ModifyCyclicIsActive != ((IVarTable)this.Table).IsModifying)
                    {
                        // The condition holds only when the flag is false and the table is
                        // modifying, so this case can only switch the flag on.
                        this.ModifyCyclicIsActive = ((IVarTable)this.Table).IsModifying;
                        this.GridActionHandler.InvokeGridAction("UpdateToolbar");
                    }
                    break;
                case PLDebug.JobResult.MonitorStop:
                    // MonitorStop and Installed can only switch the flag off: they act when it is
                    // true and the table no longer reports modifying.
                    if (this.ModifyCyclicIsActive == true)
                    {
                        if (this.ModifyCyclicIsActive != ((IVarTable)this.Table).IsModifying)
                        {
                            this.ModifyCyclicIsActive = ((IVarTable)this.Table).IsModifying;
                            this.GridActionHandler.InvokeGridAction("UpdateToolbar");
                        }
                    }
                    break;
                case PLDebug.JobResult.Installed:
                    if (this.ModifyCyclicIsActive && this.ModifyCyclicIsActive != ((IVarTable)this.Table).IsModifying)
                    {
                        this.ModifyCyclicIsActive = ((IVarTable)this.Table).IsModifying;
                        this.GridActionHandler.InvokeGridAction("UpdateToolbar");
                    }

                    if (varJobResultArgs.ErrorMessage != null)
                    {
                        switch (varJobResultArgs.ErrorMessage.MessageNumber)
                        {
                            // The grouped numbers raise the modify job-count action and the other
                            // listed number the ModifyWithoutHWConfig action. Both modify buttons
                            // are then re-enabled, which throws unless a derived view overrides
                            // them.
                            case 255:
                            case 53346:
                            case 53348:
                                // throttling message: "The function is not allowed for your current: Job priority class (Cyclic monitoring)"
                                // or "The function is not allowed for your current: Job priority class/PLC type (Cyclic monitoring)"
                                this.GridActionHandler.InvokeGridAction("ModifyJobCountLimitation");
                                break;
                            case 274:
                                this.GridActionHandler.InvokeGridAction("ModifyWithoutHWConfig");
                                break;
                        }
                    }
                    EnableModifyNowButton();
                    EnableModifyButton();
                    break;
            }
        }

        /// <summary>
        /// Button state for modify belongs to derived views: these getters report false, while the
        /// setters and the enable and disable methods below throw.
        /// </summary>
        public virtual bool ModifyEnabled
        {
            get
            {
                return false;
            }
            set
            {
                throw new Siemens.Welrator.PlcLanguages.VatService.Exceptions.VatServiceException("This method has to be overwritten in the derived classes.");
            }
        }

        public virtual bool ModifyNowEnabled
        {
            get
            {
                return false;
            }
            set
            {
                throw new Siemens.Welrator.PlcLanguages.VatService.Exceptions.VatServiceException("This method has to be overwritten in the derived classes.");
            }
        }

        public virtual void EnableModifyButton()
        {
            throw new Siemens.Welrator.PlcLanguages.VatService.Exceptions.VatServiceException("This method has to be overwritten in the derived classes.");
        }

        public virtual void DisableModifyButton()
        {
            throw new Siemens.Welrator.PlcLanguages.VatService.Exceptions.VatServiceException("This method has to be overwritten in the derived classes.");
        }

        public virtual void EnableModifyNowButton()
        {
            throw new Siemens.Welrator.PlcLanguages.VatService.Exceptions.VatServiceException("This method has to be overwritten in the derived classes.");
        }

        public virtual void DisableModifyNowButton()
        {
            throw new Siemens.Welrator.PlcLanguages.VatService.Exceptions.VatServiceException("This method has to be overwritten in the derived classes.");
        }
        #endregion

        #region methods for Force
        /// <summary>
        /// properties for Force
        /// </summary>
        public virtual bool StartForceJob
        {
            // Force request, counter, readiness and first-forced-line members follow the same
            // pattern as modify: default reads and throwing writes.
            get
            {
                return false;
            }
            set
            {
                throw new Siemens.Welrator.PlcLanguages.VatService.Exceptions.VatServiceException("This method has to be overwritten in the derived classes.");
            }
        }

        public virtual bool NewConnectionInitiatedForce
        {
            get
            {
                return false;
            }
            set
            {
                throw new Siemens.Welrator.PlcLanguages.VatService.Exceptions.VatServiceException("This method has to be overwritten in the derived classes.");
            }
        }

        public virtual int DevicesOnlineCounterForForce
        {
            get
            {
                return 0;
            }
            set
            {
                throw new Siemens.Welrator.PlcLanguages.VatService.Exceptions.VatServiceException("This method has to be overwritten in the derived classes.");
            }
        }

        public virtual bool ReadyForForce
        {
            get
            {
                return false;
            }
            set
            {
                throw new Siemens.Welrator.PlcLanguages.VatService.Exceptions.VatServiceException("This method has to be overwritten in the derived classes.");
            }
        }

        public virtual int ForceJobFirstForcedAddressLineNum
        {
            get
            {
                return 0;
            }
            set
            {
                throw new Siemens.Welrator.PlcLanguages.VatService.Exceptions.VatServiceException("This method has to be overwritten in the derived classes.");
            }
        }

        public virtual IVarLine ForceJobFirstForcedAddressLine
        {
            get
            {
                throw new Siemens.Welrator.PlcLanguages.VatService.Exceptions.VatServiceException("This method has to be overwritten in the derived classes.");
            }
            set
            {
                throw new Siemens.Welrator.PlcLanguages.VatService.Exceptions.VatServiceException("This method has to be overwritten in the derived classes.");
            }
        }


        /// <summary>
        /// The argument is not read and the base reports 0.
        /// </summary>
        public virtual long IsForceRunning(string GetTopRow)
        {
            return 0;
        }


        public virtual bool CanForce()
        {
            return false;
        }

        public virtual bool CanForceTo()
        {
            return false;
        }

        public virtual bool CanForceDelete()
        {
            return false;
        }

        public virtual long StartForceJobs()
        {
            // no return value used from the script
            return 1;
        }




        /// <summary>
        /// Same guards as GetDBName; the address must be a VarAddress for the cast to succeed.
        /// </summary>
        public virtual object GetForcingAddresses(object domainGridObject)
        {
            String result;

            result = String.Empty;

            if (domainGridObject == null)
                return result;

            IVarLineView domainGridObjLineView = domainGridObject as IVarLineView;
            if ((domainGridObjLineView == null) || (domainGridObjLineView.Line == null) || (domainGridObjLineView.Line.Address == null))
                return result;

            result = ((VarAddress)domainGridObjLineView.Line.Address).ForcingAddresses;
            return result;
        }

        /// <summary>
        /// Returns the forcing value with every '%' replaced by a space, so "%5" becomes " 5". Null
        /// input, objects that are not line views and lines without an address give an empty
        /// string.
        /// </summary>
        public virtual object GetForceValue(object domainGridObject)
        {
            String result;

            result = String.Empty;

            if (domainGridObject == null)
                return result;

            IVarLineView domainGridObjLineView = domainGridObject as IVarLineView;
            if ((domainGridObjLineView == null) || (domainGridObjLineView.Line == null) || (domainGridObjLineView.Line.Address == null))
                return result;

            result = ((VarAddress)domainGridObjLineView.Line.Address).ForcingValue;

            result = result.Replace('%', ' ');
            return result;
        }

        /// <summary>
        /// Only Installed results carrying an error message are examined; unlike the monitor and
        /// modify handlers, no buttons are re-enabled here.
        /// </summary>
        public virtual void OnForceJobResult(Siemens.Welrator.PlcLanguages.VatService.Jobs.VarForceJob job, PLDebug.JobResultArgs varJobResultArgs)
        {
            if (this.IsClosing || this.IsDisposed)
                return;

            PLDebug.JobResult jobResult = varJobResultArgs.Result;
            if (jobResult == PLDebug.JobResult.Installed)
            {
                if (varJobResultArgs.ErrorMessage != null)
                {
                    switch (varJobResultArgs.ErrorMessage.MessageNumber)
                    {
                        case 255:
                            this.GridActionHandler.InvokeGridAction("ForceNotInstalledBecauseOfJobCountLimitation");
                            break;
                        case 274:
                            this.GridActionHandler.InvokeGridAction("ForcenWithoutHWConfig");
                            break;
                        default:
                            // for some operand areas the error message number is set in a compound item
                            if ((varJobResultArgs.ErrorMessage.ChildrenMessage != null) && (varJobResultArgs.ErrorMessage.ChildrenMessage.Count > 0))
                            {
                                // A child with the listed number raises the same action as the
                                // direct case. The action fires once per matching child, so
                                // several matches invoke it several times.
                                foreach (Siemens.Automation.CommonServices.IMessageCell child in varJobResultArgs.ErrorMessage.ChildrenMessage)
                                {
                                    switch (child.MessageNumber)
                                    {
                                        case 53348:
                                            this.GridActionHandler.InvokeGridAction("ForcenWithoutHWConfig");
                                            break;
                                    }
                                }
                            }
                            break;
                    }
                }
            }
        }

        public virtual object GetValueFirstForcedAddressRowID()
        {
            return -1;
        }

        public virtual void UpdateForceStateAllVisibleLines()
        {
        }

        public virtual void UpdateForceStateForcedLines(Jobs.VarJob job)
        {
        }

        public virtual bool ForceEnabled
        {
            get
            {
                return false;
            }
            set
            {
                throw new Siemens.Welrator.PlcLanguages.VatService.Exceptions.VatServiceException("This method has to be overwritten in the derived classes.");
            }
        }

        public virtual bool ForceDeleteEnabled
        {
            get
            {
                return false;
            }
            set
            {
                throw new Siemens.Welrator.PlcLanguages.VatService.Exceptions.VatServiceException("This method has to be overwritten in the derived classes.");
            }
        }

        public virtual void EnableForceButton()
        {
            throw new Siemens.Welrator.PlcLanguages.VatService.Exceptions.VatServiceException("This method has to be overwritten in the derived classes.");
        }

        public virtual void DisableForceButton()
        {
            throw new Siemens.Welrator.PlcLanguages.VatService.Exceptions.VatServiceException("This method has to be overwritten in the derived classes.");
        }

        public virtual void EnableForceDeleteButton()
        {
            throw new Siemens.Welrator.PlcLanguages.VatService.Exceptions.VatServiceException("This method has to be overwritten in the derived classes.");
        }

        public virtual void DisableForceDeleteButton()
        {
            throw new Siemens.Welrator.PlcLanguages.VatService.Exceptions.VatServiceException("This method has to be overwritten in the derived classes.");
        }
        #endregion

        #region Methods for JobLimitationExceeded
        public virtual void EnableJobLimitationExceededEvent()
        {
            // die Funktion soll nicht von den verschiedenen MonitorView-Klassen überschrieben werden.
        }

        public virtual void DisableJobLimitationExceededEvent()
        {
            // die Funktion soll nicht von den verschiedenen MonitorView-Klassen überschrieben werden.
        }

        public virtual object GetValueModifyJobLimitationExceededRowID()
        {
            return -1;
        }

        public virtual object GetValueForceJobLimitationExceededRowID()
        {
            return -1;
        }

        

        public virtual void UpdateJobLimitationExceeded()
        {
        }

        /// <summary>
        /// Forwards to InvokeGridActionMonitorJobLimitationExcceded, which acts only if a
        /// limitation line has been recorded.
        /// </summary>
        public virtual void UpdateMonitorJobLimitationExceeded()
        {
            InvokeGridActionMonitorJobLimitationExcceded();
        }


        /// <summary>
        /// Ignores events with a missing sender, arguments, job or line. Only monitor jobs are
        /// recorded, and a newer report overwrites a line not yet shown; modify and force
        /// limitations fall through the switch.
        /// </summary>
        public virtual void OnJobLimitationExceeded(object sender, Jobs.JobLimitationResultArgs resultArgs)
        {
            if (this.IsClosing || this.IsDisposed)
                return;

            if ((sender == null) || (resultArgs == null) || (resultArgs.Job == null) || (resultArgs.Line == null))
            {
                return;
            }
            // The job must be a VarJobBase for the cast; its VarJobType picks the case.
            VatJob vatJob = ((Jobs.VarJobBase)resultArgs.Job).VarJobType;
            switch (vatJob)
            {
                case VatJob.Monitor:
                    m_MonitorJobLimitationExceededLine = resultArgs.Line;
                    break;
            }
        }

        public virtual void OnDeleteForceJobLimitationExceededLine()
        {
            
        }


        /// <summary>
        /// method for calling the grid action "SetCursorToColumnAndRow" which
        /// is necessary to get the view with the correct line visible
        /// </summary>
        public void InvokeGridActionSetCursorToColumnAndRow(IVarLine line)
        {
            // A null line does nothing. Otherwise the row number is stored first, so it is already
            // in place when the cursor action runs.
            if (line != null)
            {
                m_RowIdToSetCursorTo = line.LineNum;
                this.GridActionHandler.InvokeGridAction("SetCursorToColumnAndRow");
            }
        }

        /// <summary>
        /// method for calling the grid action "EditReferenceCell"
        /// </summary>
        public void InvokeGridActionEditReferenceCell()
        {
            this.GridActionHandler.InvokeGridAction("EditReferenceCell");

            // Set cursor for Append in currently selected Grid Cell:
            GridUtilities gridUtilities = new GridUtilities();
            // The append cursor is set in whichever cell is selected after the edit action has
            // run, so this must follow the action.
            gridUtilities.SetCursorForAppendInCurrentlySelectedGridCell(DomainGrid);
        }
        #endregion
        #region Methods for external Peripheral Outputs

        public virtual bool CanEnablePeripheralOutputs()
        {
            return false;
        }

        /// <summary>
        /// Determines if peripheral outputs are enabled for the VAT.
        /// </summary>
        /// <returns>True if peripheral outputs are enabled, false otherwise.</returns>
        public Boolean IsPeripheralOutputsEnabled()
        {
            if ((this.Table != null) && (((IVarTable)this.Table).IsPeripheralOutputsEnabled))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Determines if peripheral outputs are enabled for the external VAT.
        /// </summary>
        /// <returns>True if peripheral outputs are enabled, false otherwise.</returns>
        public Boolean IsPeripheralOutputsEnabledExternal()
        {
            if ((this.Table != null) && (this.Table.IsPeripheralOutputsEnabledExternal))
                return true;
            else
                return false;
        }

        /// <summary>
        /// False without a table or device; otherwise the device decides for this table.
        /// </summary>
        public Boolean IsResponsibleForEnabledPeripheralOutput()
        {
            Boolean responsible = false;

            if ((this.Table != null) && (((IVarTable)this.Table).Device != null))
                responsible = ((IVarTable)this.Table).Device.IsResponsibleForEnabledPeripheralOutput((IVarTable)this.Table);

            return responsible;
        }

        /// <summary>
        /// Output-enable state follows the same pattern: the getter reports false, and the setter
        /// and both button methods throw.
        /// </summary>
        public virtual bool EnableOutputsEnabled
        {
            get
            {
                return false;
            }
            set
            {
                throw new Siemens.Welrator.PlcLanguages.VatService.Exceptions.VatServiceException("This method has to be overwritten in the derived classes.");
            }
        }

        public virtual void EnableEnableOutputsButton()
        {
            throw new Siemens.Welrator.PlcLanguages.VatService.Exceptions.VatServiceException("This method has to be overwritten in the derived classes.");
        }

        public virtual void DisableEnableOutputsButton()
        {
            throw new Siemens.Welrator.PlcLanguages.VatService.Exceptions.VatServiceException("This method has to be overwritten in the derived classes.");
        }
        #endregion

        #region Methods for Mark/ read active controlflow
        /// <summary>
        /// Empty in the base; subscribed only when SignInForMarkJobResults is set, which the
        /// constructor leaves false.
        /// </summary>
        public virtual void OnDebugMarkJobChange(Object sender, Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.JobResultArgs resultArgs)
        {
        }
        #endregion

        #region Get ViewContext
        /// <summary>
        /// Tries the view frame's own context first. When that one is not a project-scoped
        /// view-frame context, it asks the grid's services instead, and it throws if that result
        /// fails the same test.
        /// </summary>
        public override IWorkingContext GetViewContext()
        {

            if (this.DomainGrid == null)
            {
                throw new Siemens.Welrator.PlcLanguages.VatService.Exceptions.VatServiceInvalidOperationException("The project view context is not available for the given view instance.");
            }

            IWorkingContext viewContext = this.DomainGrid.ViewFrame.WorkingContext;

            // This view might be only a view on library content.
            // In this case select the project view context.
            if (viewContext.WorkingContextEnvironment != WorkingContextEnvironment.ViewFrame ||
                !viewContext.IsViewContext || viewContext.Scope != "Project")
            {
                viewContext = this.DomainGrid.GetService(typeof(IWorkingContext)) as IWorkingContext;
            }

            // check if context has project scope
            if (viewContext.WorkingContextEnvironment != WorkingContextEnvironment.ViewFrame ||
                !viewContext.IsViewContext || viewContext.Scope != "Project")
            {
                throw new Siemens.Welrator.PlcLanguages.VatService.Exceptions.VatServiceInvalidOperationException("The project view context is not available for the given view instance.");
            }
            return viewContext;
        }
        #endregion

        #region Autoscout Functionality
        /// <summary>
        /// Both autofill hooks contain only the shutdown guard in the base.
        /// </summary>
        public virtual void OnAutoFillBegin()
        {

            if (this.IsClosing || this.IsDisposed)


                return;


        }


        public virtual void OnAutoFillEnd()
        {


            if (this.IsClosing || this.IsDisposed)


                return;


        }
        #endregion

        #region Signing in and out of events
        /// <summary>
        /// method to sign in the Events
        /// </summary>
        public override void SignInEvents()
        {
            // Subscribes after the base does, one table event per set flag. Monitor, modify and
            // force results share OnVarJobResult, which dispatches by job type. SignOutEvents
            // mirrors this list with the same flags.
            base.SignInEvents();

            if (this.SignInForUndoEvents)
            {
                this.Table.UndoExecutedEvent += new UndoEventHandler(OnUndoExecuted);
                this.Table.UndoExecutingEvent += new UndoEventHandler(OnUndoExecuting);
            }

            if (this.SignInForVarTableDeletedEvent)
            {
                ((IVarTable)this.Table).VarTableDeletedEvent += new VarTableEventHandler(OnVarTableDeleted);
            }

            if (this.SignInForVarTableReadOnlyChangedEvent)
            {
                ((IVarTable)this.Table).VarTableReadOnlyChangedEvent += new VarTableReadOnlyChangedEventHandler(this.OnVarTableReadOnlyChanged);
            }

            if (this.SignInForDeviceConnectionStateChange)
            {
                ((IVarTable)this.Table).DeviceResultEvent += new PLDebug.DeviceResultHandler(this.OnConnectionStateChange);
            }

            if (this.SignInForDeviceConditionChange)
            {
                this.Table.DeviceConditionChangedEvent += new PLDebug.JobResultHandler(this.OnDeviceConditionChanged);
            }

            if (this.SignInForPeripheralOutputsChange)
            {
                this.Table.PeripheralOutputsChangedEvent += new PLDebug.JobResultHandler(this.OnPeripheralOutputsChanged);
            }

            if (this.SignInForMonitorJobResults)
            {
                ((IVarTable)this.Table).MonitorJobResultEvent += new PLDebug.JobResultHandler(this.OnVarJobResult);
            }

            if (this.SignInForModifyJobResults)
            {
                ((IVarTable)this.Table).ModifyJobResultEvent += new PLDebug.JobResultHandler(this.OnVarJobResult);
            }

            if (this.SignInForForceJobResults)
            {
                ((IVarTable)this.Table).ForceJobResultEvent += new PLDebug.JobResultHandler(this.OnVarJobResult);
            }

            if (this.SignInForJobLimitationExceeded)
            {
                this.Table.JobLimitationExceeded += new Siemens.Welrator.PlcLanguages.VatService.Jobs.JobLimitationExceeded(this.OnJobLimitationExceeded);
            }

            if (this.SignInForMarkJobResults)
            {
                this.Table.MarkJobResultEvent += new PLDebug.JobResultHandler(this.OnDebugMarkJobChange);
            }

            if (this.SignInForLegitimationErrorEvents)
            {
                // Subscribes through the table's access-protection object, so
                // LegitimateOnlineAccess must be set when this runs.
                this.Table.LegitimateOnlineAccess.LegitimationErrorEvent += new Lang.VatService.OnlineServices.AccessProtection.NotifyOnLegitimationError(
                    this.OnLegitimationErrorUpdateView);
            }

            if (this.SignInForDeleteForceJobLimitationExceededLine)
            {
                this.Table.DeleteForceJobLimitationExceededLine += new Jobs.DeleteForceJobLimitationExceededLine(OnDeleteForceJobLimitationExceededLine);
            }
        }

        /// <summary>
        /// method to sign out the Events
        /// </summary>
        public override void SignOutEvents()
        {
            // Removing with a newly created delegate works because delegate equality compares
            // target and method; each removal is guarded by the same flag used for subscribing.
            base.SignOutEvents();

            if (this.SignInForUndoEvents)
            {
                this.Table.UndoExecutedEvent -= new UndoEventHandler(OnUndoExecuted);
                this.Table.UndoExecutingEvent -= new UndoEventHandler(OnUndoExecuting);
            }

            if (this.SignInForVarTableDeletedEvent)
            {
                ((IVarTable)this.Table).VarTableDeletedEvent -= new VarTableEventHandler(OnVarTableDeleted);
            }

            if (this.SignInForVarTableReadOnlyChangedEvent)
            {
                ((IVarTable)this.Table).VarTableReadOnlyChangedEvent -= new VarTableReadOnlyChangedEventHandler(this.OnVarTableReadOnlyChanged);
            }

            if (this.SignInForDeviceConnectionStateChange)
            {
                ((IVarTable)this.Table).DeviceResultEvent -= new PLDebug.DeviceResultHandler(this.OnConnectionStateChange);
            }

            if (this.SignInForDeviceConditionChange)
            {
                this.Table.DeviceConditionChangedEvent -= new PLDebug.JobResultHandler(this.OnDeviceConditionChanged);
            }

            if (this.SignInForPeripheralOutputsChange)
            {
                this.Table.PeripheralOutputsChangedEvent -= new PLDebug.JobResultHandler(this.OnPeripheralOutputsChanged);
            }

            if (this.SignInForMonitorJobResults)
            {
                ((IVarTable)this.Table).MonitorJobResultEvent -= new PLDebug.JobResultHandler(this.OnVarJobResult);
            }

            if (this.SignInForModifyJobResults)
            {
                ((IVarTable)this.Table).ModifyJobResultEvent -= new PLDebug.JobResultHandler(this.OnVarJobResult);
            }

            if (this.SignInForForceJobResults)
            {
                ((IVarTable)this.Table).ForceJobResultEvent -= new PLDebug.JobResultHandler(this.OnVarJobResult);
            }

            if (this.SignInForJobLimitationExceeded)
            {
                this.Table.JobLimitationExceeded -= new Siemens.Welrator.PlcLanguages.VatService.Jobs.JobLimitationExceeded(this.OnJobLimitationExceeded);
            }

            if (this.SignInForMarkJobResults)
            {
                this.Table.MarkJobResultEvent -= new PLDebug.JobResultHandler(this.OnDebugMarkJobChange);
            }

            if (this.SignInForLegitimationErrorEvents)
            {
                this.Table.LegitimateOnlineAccess.LegitimationErrorEvent -= new Lang.VatService.OnlineServices.AccessProtection.NotifyOnLegitimationError(
                    this.OnLegitimationErrorUpdateView);
            }

            if (this.SignInForDeleteForceJobLimitationExceededLine)
            {
                this.Table.DeleteForceJobLimitationExceededLine -= new Jobs.DeleteForceJobLimitationExceededLine(OnDeleteForceJobLimitationExceededLine);
            }

        }
        #endregion

        #region dispose

        /// <summary>
        /// Stops jobs and unsubscribes only while the table is alive and not disposing; otherwise
        /// only local state is reset. SignOutEvents runs before the sign-in flags are cleared
        /// because it reads them. The finally block runs base disposal even if stopping jobs
        /// throws.
        /// </summary>
        public override void Dispose(bool cleanManagedResources)
        {

            try
            {
                if (this.Table != null && this.Table.IsDisposed == false && this.Table.IsDisposing == false)
                {
                    if (this.IsMonitorRunning(String.Empty) == 1)
                    {
                        ((IVarTable)this.Table).StopJobs(VatJob.Monitor);
                        m_MonitorCyclicIsActive = false;
                    }

                    // With the base IsModifyRunning returning 0, this branch runs only in derived
                    // views, which also keeps the throwing base ModifyCyclicIsActive setter from
                    // being reached.
                    if (this.IsModifyRunning(String.Empty) == 1)
                    {
                        ((IVarTable)this.Table).StopJobs(VatJob.Modify);
                        ModifyCyclicIsActive = false;
                    }

                    this.SignOutEvents(); // ASE #386307
                }


                m_HasFocus = false;

                m_IsOnline = false;
                m_Disconnecting = false;


                m_IsOnline = false;
                // The lists are nulled, so the removal handlers depend on their closing guards
                // once the view is disposed.
                if (m_MonitorOnceVarLines != null)
                {
                    m_MonitorOnceVarLines.Clear();
                    m_MonitorOnceVarLines = null;
                }
                if (m_MonitorSingleShotVarLines != null)
                {
                    m_MonitorSingleShotVarLines.Clear();
                    m_MonitorSingleShotVarLines = null;
                }


                m_MonitorJobLimitationExceededLine = null;
                m_MonitorJobLimitationExceededLineNum = 0;

                m_MonitorWaitTime = 0;
                m_MonitorNowWaitTime = 0;
                m_StartMonitorJob = false;
                m_StartMonitorSingleShot = false;
                m_NewConnectionInitiatedMonitor = false;
                m_DevicesOnlineCounterForMonitor = 0;
                m_ReadyForMonitor = false;
                m_RestartMonitorJobs = false;

                // Both buttons end up disabled, the reverse of the enabled state the constructor
                // sets.
                m_MonitorEnabled = false;
                m_MonitorNowEnabled = false;


                m_SignInForDeviceConnectionStateChange = false;
                m_SignInForDeviceConditionChange = false;
                m_SignInForPeripheralOutputsChange = false;
                m_SignInForMonitorJobResults = false;
                m_SignInForModifyJobResults = false;
                m_SignInForForceJobResults = false;
                m_SignInForJobLimitationExceeded = false;
                m_SignInForMarkJobResults = false;
            }
            finally
            {
                base.Dispose(cleanManagedResources);
            }
        }

        #endregion

        #region methods for Eventhandling
        /// <summary>
        /// Maps each connection state to its handler. A null sender or null arguments, and any
        /// state not listed, are ignored; ExecuteGoOnlineCommand also calls the Offline handler
        /// directly.
        /// </summary>
        public void OnConnectionStateChange(object resultObject, PLDebug.DeviceResultArgs resultArgs)
        {
            if (this.IsClosing || this.IsDisposed)
                return;
            PLDebug.ConnectionState iDebugDeviceState;
            if (resultObject == null)
                return;

            if (resultArgs == null)
                return;

            iDebugDeviceState = resultArgs.ConnectionState;
            switch (iDebugDeviceState)
            {
                case PLDebug.ConnectionState.Disconnected:
                    OnConnectionStateChangeOffline(resultObject, resultArgs);
                    break;

                case PLDebug.ConnectionState.Connecting:
                    OnConnectionStateChangeConnecting(resultObject, resultArgs);
                    break;

                case PLDebug.ConnectionState.Connected:
                    OnConnectionStateChangeOnline(resultObject, resultArgs);
                    break;

                case PLDebug.ConnectionState.Disconnecting:
                    OnConnectionStateChangeDisconnecting(resultObject, resultArgs);
                    break;

                case PLDebug.ConnectionState.Used:
                    OnConnectionStateChangeUsed(resultObject, resultArgs);
                    break;

                case PLDebug.ConnectionState.Reused:
                    OnConnectionStateChangeReused(resultObject, resultArgs);
                    break;
            }
        }

        /// <summary>
        /// Any device condition change only refreshes the toolbar.
        /// </summary>
        public void OnDeviceConditionChanged(object sender, PLDebug.JobResultArgs resultArgs)
        {
            if (this.IsClosing || this.IsDisposed)
                return;

            this.GridActionHandler.InvokeGridAction("UpdateToolbar");
        }

        /// <summary>
        /// Drops results while closing, after the view frame closed, for null input, or when the
        /// sender is not a VarJob; otherwise it dispatches by job type. Each cast assumes the job's
        /// class matches its VarJobType.
        /// </summary>
        public void OnVarJobResult(object resultObject, PLDebug.JobResultArgs varJobResultArgs)
        {
            if (this.IsClosing || this.IsDisposed)
                return;

            if (this.ViewFrameAlreadyClosed)
            {
                // see: Launchpad 110294 vatview is already closed, but we still get an OnMonitorJobResult-message (the message is away when you wait for a few seconds)
                return;
            }

            if (resultObject == null)
                return;

            if (varJobResultArgs == null)
                return;

            Siemens.Welrator.PlcLanguages.VatService.Jobs.VarJob job = resultObject as Siemens.Welrator.PlcLanguages.VatService.Jobs.VarJob;
            if (job == null)
                return;
            VatJob varJobType = job.VarJobType;
            switch (varJobType)
            {
                case VatJob.Monitor:
                    this.OnMonitorJobResult((Siemens.Welrator.PlcLanguages.VatService.Jobs.VarMonitorJob)job, varJobResultArgs);
                    break;
                case VatJob.Modify:
                    this.OnModifyJobResult((Siemens.Welrator.PlcLanguages.VatService.Jobs.VarModifyJob)job, varJobResultArgs);
                    break;
                case VatJob.Force:
                    this.OnForceJobResult((Siemens.Welrator.PlcLanguages.VatService.Jobs.VarForceJob)job, varJobResultArgs);
                    break;
            }
        }

        /// <summary>
        /// Unlike the other handlers, null sender or arguments throw instead of returning, and
        /// there is no closing guard. Each job type clears its active flag where one exists and
        /// re-enables its buttons; the modify, force and outputs cases need derived overrides
        /// because the base members throw.
        /// </summary>
        void OnLegitimationErrorUpdateView(object sender, Lang.VatService.OnlineServices.AccessProtection.LegitimationErrorResultArgs args)
        {
            if (sender == null)
            {
                throw new ArgumentNullException("sender");
            }
            if (args == null)
            {
                throw new ArgumentNullException("args");
            }
            switch (args.JobType)
            {
                case PLDebug.JobType.WatchTable:
                    this.MonitorCyclicIsActive = false;
                    this.EnableMonitorNowButton();
                    this.EnableMonitorButton();
                    break;
                case PLDebug.JobType.ControlTable:
                    this.ModifyCyclicIsActive = false;
                    this.EnableModifyNowButton();
                    this.EnableModifyButton();
                    break;
                case PLDebug.JobType.ForceTable:
                    this.EnableForceButton();
                    this.EnableForceDeleteButton();
                    break;
                case PLDebug.JobType.ExternalOutput:
                    EnableEnableOutputsButton();
                    break;
            }
        }

        /// <summary>
        /// Lines are redrawn as stopped before the list is emptied, then Monitor Now is re-enabled.
        /// </summary>
        public void OnRemoveMonitorValuesSingleShot()
        {
            if (this.IsClosing || this.IsDisposed)
                return;
            InvokeMonitorValueRemovedFor(this.m_MonitorSingleShotVarLines);
            this.m_MonitorSingleShotVarLines.Clear();
            this.EnableMonitorNowButton();
        }

        public void OnRemoveMonitorValuesOnce()
        {
            if (this.IsClosing || this.IsDisposed)
                return;
            InvokeMonitorValueRemovedFor(this.m_MonitorOnceVarLines);
            m_MonitorOnceVarLines.Clear();
            // While the execution manager is restarting monitor jobs the cyclic flag is left as it
            // is; otherwise it is copied from the table's IsMonitoring.
            if (!this.Table.VarMonitorJobExecutionManager.IsRestartingMonitorJobs)
                this.MonitorCyclicIsActive = ((IVarTable)this.Table).IsMonitoring;
            this.EnableMonitorButton();
        }

        /// <summary>
        /// A null list does nothing. Lines that are null, being deleted or disposed are skipped,
        /// and each remaining one is redrawn with a MonitorStop result. The count is read once, so
        /// the list must not shrink during the loop.
        /// </summary>
        public void InvokeMonitorValueRemovedFor(List<IVarLine> lines)
        {
            if (lines == null)
                return;

            int cnt = lines.Count;
            for (int i = 0; i < cnt; i++)
            {
                Siemens.Welrator.PlcLanguages.VatService.Businesslogic.VarLine line;
                line = (Siemens.Welrator.PlcLanguages.VatService.Businesslogic.VarLine)lines[i];
                if (line != null && line.IsDeleting == false && line.IsDisposed == false)
                    line.VarLineView.DoMonitorChange(PLInterface.PLDebug.JobResult.MonitorStop, false);
            }
        }

        public void InvokeGridActionMonitorJobLimitationExcceded()
        {
            if (m_MonitorJobLimitationExceededLine != null)
            {
                // The line number is copied before the action runs, and the stored line is cleared
                // afterwards, so a repeat call does nothing until the next report.
                m_MonitorJobLimitationExceededLineNum = m_MonitorJobLimitationExceededLine.LineNum;
                GridActionHandler.InvokeGridAction("MonitorJobLimitationExceeded");
                m_MonitorJobLimitationExceededLine = null;
            }
        }

        /// <summary>
        /// Refreshes the outputs button and the toolbar. EnableEnableOutputsButton throws in the
        /// base, and the constructor requests this subscription, so a derived override is needed
        /// whenever the event fires.
        /// </summary>
        public void OnPeripheralOutputsChanged(object sender, PLDebug.JobResultArgs debugJobResultArgs)
        {
            if (this.IsClosing || this.IsDisposed)
                return;
            this.EnableEnableOutputsButton();
            this.GridActionHandler.InvokeGridAction("UpdateToolbar");
        }

        #endregion
    }
}
