/*
 * Defines the full contract of a variable table view bound to a domain grid. Its state lives in
 * settable properties for event sign-in flags, job state for monitor, modify and force, column
 * visibility and command wiring. The methods cover button enabling, starting and stopping jobs,
 * device connection callbacks, grid updates and closing. Monitor, modify and force each declare
 * their own new-connection flag, online device counter and ready flag, so each kind keeps separate
 * connection state. Event handlers use the sender and arguments shape, so their signatures match
 * the corresponding event delegates.
 */
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.Undo;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.DomainGrid;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.VatService.Helpers.Timer;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;
using Siemens.Welrator.PlcLanguages.VatService.Jobs;
using System;
using System.Collections.Generic;
using IWorkingContext = Siemens.Automation.Basics.IWorkingContext;

namespace Siemens.Welrator.PlcLanguages.VatService.Views
{
	internal interface IVarTableView
	{
		bool IsActive { get; }
		bool IsCurrentlyInitialized { get; }

		IDomainGrid DomainGrid { get; }
		bool HasFocus { get; set; }
		bool ViewFrameAlreadyClosed { get; set; }
		/// <summary>
		/// These SignInFor flags, and SignInForMnemonicChange further down, are plain settable
		/// booleans. SignInEvents and SignOutEvents are separate methods.
		/// </summary>
		bool SignInForVarTableDeletedEvent { get; set; }
		bool SignInForUndoEvents { get; set; }
		bool SignInForDeviceConnectionStateChange { get; set; }
		bool SignInForDeviceConditionChange { get; set; }
		bool SignInForPeripheralOutputsChange { get; set; }
		bool SignInForMonitorJobResults { get; set; }
		bool SignInForModifyJobResults { get; set; }
		bool SignInForForceJobResults { get; set; }
		bool SignInForJobLimitationExceeded { get; set; }
		bool SignInForMarkJobResults { get; set; }
		bool SignInForLegitimationErrorEvents { get; set; }
		/// <summary>
		/// Get-only, so callers can use the view's grid action handler but cannot replace it
		/// through this interface.
		/// </summary>
		IGridActionHandler GridActionHandler { get; }
		bool Disconnecting { get; set; }

		// Monitoring
		bool IsOnline { get; set; }
		/// <summary>
		/// Both wait times are plain ints, and this interface fixes no unit or range for them.
		/// </summary>
		int MonitorWaitTime { get; set; }
		int MonitorNowWaitTime { get; set; }
		bool MonitorCyclicIsActive { get; set; }
		bool StartMonitorJob { get; set; }
		bool StartMonitorSingleShot { get; set; }
		bool NewConnectionInitiatedMonitor { get; set; }
		/// <summary>
		/// Shares its name pattern with NewConnectionInitiatedMonitor and ReadyForMonitor. Modify
		/// and force declare their own trio, so setting one leaves the others untouched.
		/// </summary>
		int DevicesOnlineCounterForMonitor { get; set; }
		bool ReadyForMonitor { get; set; }
		bool RestartMonitorJobs { get; set; }
		bool MonitorEnabled { get; set; }
		bool MonitorNowEnabled { get; set; }
		/// <summary>
		/// Both are mutable List properties with setters, so callers can swap a whole list or edit
		/// it in place. The contract sets no rule on null or duplicate lines.
		/// </summary>
		List<IVarLine> MonitorSingleShotVarLines { get; set; }
		List<IVarLine> MonitorOnceVarLines { get; set; }
		/// <summary>
		/// These column flags and those below are get-only, so this interface offers no setter for
		/// them and column changes must go through its methods.
		/// </summary>
		bool DisplayFormatCol { get; }
		bool MonitorCol { get; }

		// Modify
		bool ModifyCol { get; }

		// Force
		bool ForceCol { get; }

		// Other
		bool Expert { get; }
		bool TagCommentCol { get; }

		bool ModifyCyclicIsActive { get; set; }
		bool StartModifyJob { get; set; }
		bool StartModifySingleShot { get; set; }
		bool StartModifyOnceToZeroFlag { get; set; }
		/// <summary>
		/// The once-to-zero and once-to-one requests each pair a start flag with their own line
		/// list, which keeps the two targets apart.
		/// </summary>
		List<IVarLine> ModifyLinesOnceToZero { get; set; }
		bool StartModifyOnceToOneFlag { get; set; }
		List<IVarLine> ModifyLinesOnceToOne { get; set; }
		bool NewConnectionInitiatedModify { get; set; }
		int DevicesOnlineCounterForModify { get; set; }
		bool ReadyForModify { get; set; }
		bool ModifyEnabled { get; set; }
		bool ModifyNowEnabled { get; set; }
		bool StartForceJob { get; set; }
		bool NewConnectionInitiatedForce { get; set; }
		int DevicesOnlineCounterForForce { get; set; }
		bool ReadyForForce { get; set; }
		/// <summary>
		/// The line number and line object of the first forced address are set separately, so
		/// nothing in this contract keeps them in step.
		/// </summary>
		int ForceJobFirstForcedAddressLineNum { get; set; }
		IVarLine ForceJobFirstForcedAddressLine { get; set; }
		bool ForceEnabled { get; set; }
		bool ForceDeleteEnabled { get; set; }
		bool EnableOutputsEnabled { get; set; }
		bool Detaching { get; set; }
		ICommandTarget TargetID { get; set; }
		ICommandRouter CommandRouter { get; set; }
		ICommand GoOnlineCommand { get; set; }
		/// <summary>
		/// Service, Table, ContextObject and Policy are all settable, and InitView takes a core
		/// object and policy string of the same types.
		/// </summary>
		VatService Service { get; set; }
		IVarTableInternal Table { get; set; }
		ICoreObject ContextObject { get; set; }
		string Policy { get; set; }
		bool IsClosing { get; set; }
		bool IsDisposed { get; set; }
		bool TargetEditorDisposed { get; set; }
		bool SignInForMnemonicChange { get; set; }
		void UpdateGridStatusColumns();
		object GetShowNever();
		/// <summary>
		/// Takes an untyped object and returns long, as many commands here do; the interface does
		/// not fix what the long encodes.
		/// </summary>
		long SetTargetID(object targetID);
		void SetGotFocus();
		void SetLostFocus();
		bool Close();
		int GetMaxNumberOfVisibleRowsInGrid();
		object GetDBName(object domainGridObject);
		object GetAddressOrTagName(object domainGridObject);
		void CreateGoOnlineCommand();
		void AddVatDeviceForGoOnlineCommand(IVatDevice iVatDevice);
		bool ExecuteGoOnlineCommand();
		bool EvaluateOnlineStateOfCommandObjects(ICommand command);
		object GetValueRowId();
		object GetJobId();

		//monitoring
		void EnableMonitorButton();
		void DisableMonitorButton();
		void EnableMonitorNowButton();
		void DisableMonitorNowButton();
		void TimerEventProcessorMonitorSingleShot(ISynchronizedSingleshotTimer synchronizedSingleshotTimer);
		void TimerEventProcessorMonitorOnce(ISynchronizedSingleshotTimer synchronizedSingleshotTimer);
		void OnDataBlockCompareStateChanged();
		
		//initView
		void InitView(ICoreObject context, string policy, IDomainGridObjectCollectionContext collContext);

		//display column commands
		long ServiceHideColumnModify();
		long ServiceHideColumnForce();
		long ServiceHideColumnDisplayFormat();
		long ServiceHideColumnMonitorValue();
		long ServiceHideColumnExpandMode();
		long EnableExpertMode();

		//MonitorClick:
		long EnableMonitor();

		//ModifyClick - Modify Value
		long EnableModify();
		long ShowModifyColumn();

		//ForceClick - Force Value
		long EnableForce();
		long ShowForceColumn();

		//show/hide column for comment click right mouse button
		object ShowHideColumn(string colId);

		long ServiceHideColumnTagComment();

		/// <summary>
		/// Receives the ids of the changed columns as a list of strings.
		/// </summary>
		void UpdateLayoutSettings(List<string> changedColumns);
		void InitializeColumnSettings();
		object GetTableName();

		//Command
		object CanDisplayCommand(string CommandID, ICommandUIUpdate updateUI);

		/// <summary>
		/// Rows and columns are passed as strings, not as numbers.
		/// </summary>
		long SetClientArea(string sStartRow, string sEndRow);
		long SetCurrentCell(string sColID, string sRowID);
		bool CanClose();
		object ServiceAnswerNo();
		long CanCloseMessageBox();

		//Restore Cell & Layout
		void SetRestoreCellLayout(string LoadStoredCol, string LoadStoredRow);

		//updates
		void UpdateAllVisibleLines();
		void UpdateAllVisibleComments();
		void OnViewFrameClosed(object sender, EventArgs e);
		void OnVarTableDeleted(object sender, VarTableEventArgs e);
		/// <summary>
		/// Both parameters default to null, so the method can be called with no arguments and can
		/// also be attached as an UndoEventArgs handler.
		/// </summary>
		void OnUndoExecuted(object sender = null, UndoEventArgs e = null);
		void ServiceSetReadOnlyMode();
		void OnUndoExecuting(object sender, UndoEventArgs e);

		//Monitoring
		bool ConnectVatDevicesForMonitor();
		bool ConnectVatDevicesForModify();
		bool ConnectVatDevicesForForce();
		/// <summary>
		/// These six connection state handlers share the object and DeviceResultArgs shape of
		/// OnConnectionStateChange, which is declared further down.
		/// </summary>
		void OnConnectionStateChangeConnecting(object resultObject, DeviceResultArgs resultArgs);
		void OnConnectionStateChangeOnline(object resultObject, DeviceResultArgs resultArgs);
		void OnConnectionStateChangeDisconnecting(object resultObject, DeviceResultArgs resultArgs);
		void OnConnectionStateChangeOffline(object resultObject, DeviceResultArgs resultArgs);
		void OnConnectionStateChangeUsed(object resultObject, DeviceResultArgs resultArgs);
		void OnConnectionStateChangeReused(object resultObject, DeviceResultArgs resultArgs);
		bool CanMonitor();
		bool CanMonitorNow();
		/// <summary>
		/// Start, stop and once calls return long, while the Can checks return bool.
		/// </summary>
		long StartMonitorJobs();
		long StopMonitorJobs();
		long StartMonitorOnce();
		/// <summary>
		/// Takes a string and returns long, the same shape as IsModifyRunning and IsForceRunning.
		/// </summary>
		long IsMonitorRunning(string para);
		/// <summary>
		/// Typed to VarMonitorJob. OnModifyJobResult and OnForceJobResult take their own job types,
		/// and OnVarJobResult takes the result object untyped.
		/// </summary>
		void OnMonitorJobResult(VarMonitorJob job, JobResultArgs varJobResultArgs);
		void UpdateMonitorValueAllVisibleLines();

		//Modify
		long IsModifyRunning(string trigger);
		bool CanModify();
		bool CanModifyNow();
		bool CanModifyNowTo();
		long StartModifyJobs();
		long StartModifyOnce();
		/// <summary>
		/// These share their names with StartModifyOnceToZeroFlag, StartModifyOnceToOneFlag and the
		/// line lists declared above.
		/// </summary>
		long StartModifyOnceToZero();
		long StartModifyOnceToOne();
		void OnModifyJobResult(VarModifyJob job, JobResultArgs varJobResultArgs);
		void EnableModifyButton();
		void DisableModifyButton();
		void EnableModifyNowButton();
		void DisableModifyNowButton();

		//Force
		long IsForceRunning(string GetTopRow);
		bool CanForce();
		bool CanForceTo();
		bool CanForceDelete();
		long StartForceJobs();
		/// <summary>
		/// Both take an untyped domain grid object and return object, like GetDBName and
		/// GetAddressOrTagName.
		/// </summary>
		object GetForcingAddresses(object domainGridObject);
		object GetForceValue(object domainGridObject);
		void OnForceJobResult(VarForceJob job, JobResultArgs varJobResultArgs);
		object GetValueFirstForcedAddressRowID();
		void UpdateForceStateAllVisibleLines();
		/// <summary>
		/// Takes a VarJob rather than one of the typed job classes.
		/// </summary>
		void UpdateForceStateForcedLines(VarJob job);
		void EnableForceButton();
		void DisableForceButton();
		void EnableForceDeleteButton();
		void DisableForceDeleteButton();

		void EnableJobLimitationExceededEvent();
		void DisableJobLimitationExceededEvent();
		object GetValueModifyJobLimitationExceededRowID();
		object GetValueForceJobLimitationExceededRowID();
		void UpdateJobLimitationExceeded();
		void UpdateMonitorJobLimitationExceeded();
		/// <summary>
		/// Takes JobLimitationResultArgs, unlike the other job handlers here, which take
		/// JobResultArgs.
		/// </summary>
		void OnJobLimitationExceeded(object sender, JobLimitationResultArgs resultArgs);
		void InvokeGridActionSetCursorToColumnAndRow(IVarLine line);
		void InvokeGridActionEditReferenceCell();
		/// <summary>
		/// All four peripheral output queries return bool, with separate checks for enabled,
		/// externally enabled and responsible.
		/// </summary>
		bool CanEnablePeripheralOutputs();
		bool IsPeripheralOutputsEnabled();
		bool IsPeripheralOutputsEnabledExternal();
		bool IsResponsibleForEnabledPeripheralOutput();
		void EnableEnableOutputsButton();
		void DisableEnableOutputsButton();
		void OnDebugMarkJobChange(object sender, JobResultArgs resultArgs);
		IWorkingContext GetViewContext();
		void OnAutoFillBegin();
		void OnAutoFillEnd();
		void SignInEvents();
		void SignOutEvents();
		/// <summary>
		/// Has the shape of the .NET dispose pattern, but this interface does not derive from
		/// IDisposable, so callers reach it only through IVarTableView.
		/// </summary>
		void Dispose(bool cleanManagedResources);
		void OnConnectionStateChange(object resultObject, DeviceResultArgs resultArgs);
		void OnDeviceConditionChanged(object sender, JobResultArgs resultArgs);
		void OnVarJobResult(object resultObject, JobResultArgs varJobResultArgs);
		void OnRemoveMonitorValuesSingleShot();
		void OnRemoveMonitorValuesOnce();
		/// <summary>
		/// Takes the affected lines as a List&lt;IVarLine&gt;.
		/// </summary>
		void InvokeMonitorValueRemovedFor(List<IVarLine> lines);
		void InvokeGridActionMonitorJobLimitationExcceded();
		void OnPeripheralOutputsChanged(object sender, JobResultArgs debugJobResultArgs);
		/// <summary>
		/// The delete check and execute calls take an ICommand. CommandObjectAllowsOperation also
		/// takes a concrete VarLine rather than an IVarLine.
		/// </summary>
		bool CanExecuteCommandCommonDelete(ICommand command);
		CommandResult ExecuteCommandDelete(ICommand command);
		bool CommandObjectAllowsOperation(ICommand command, VarLine line);
		void ClearVarTableView();
		/// <summary>
		/// Uses SettingChangedEventArgs from the CommonServices settings namespace, qualified in
		/// place.
		/// </summary>
		void OnMnemonicChangedEventHandler(object sender, Automation.CommonServices.SettingsService.SettingChangedEventArgs e);

		/// <summary>
		/// A second IWorkingContext source besides GetViewContext. The interface does not state
		/// whether both return the same object.
		/// </summary>
		IWorkingContext WorkingContext { get; }
	}
}
