/*
 * Extends the public table with what the service needs internally: the storage and core object,
 * settable lifecycle flags, row bookkeeping for monitoring, and the monitor, modify and force
 * value lists with their jobs and checks. Several members come in named pairs. One pair is the
 * initiate/confirm calls around operations that may rebuild the line collection. Another is the
 * init/confirm calls around a monitor-optimise level change, and a third enables and disables the
 * job-limitation event. The undo and mnemonic events each have a Fire method beside them.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.VatService.Businesslogic;
using Siemens.Welrator.Lang.VatService.Businesslogic.IdentAccess;
using Siemens.Welrator.Lang.VatService.Businesslogic.StorageHandling;
using Siemens.Welrator.Lang.VatService.OnlineServices.AccessProtection;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic.StorageHandling;
using Siemens.Welrator.PlcLanguages.VatService.Jobs;
using Siemens.Welrator.PlcLanguages.VatService.Views;
using IFlushable = Siemens.Welrator.PlcLanguages.BlockEditorFrame.IFlushable;

namespace Siemens.Welrator.PlcLanguages.VatService.Businesslogic
{
    internal interface IVarTableInternal : IVarTable, IVarTableLayout, IFlushable, IExpertModeProvider, IVatParent, IDisposable
	{
        /// <summary>
        /// The table's core object.
        /// </summary>
        Siemens.Automation.ObjectFrame.ICoreObject CoreObject { get; }

        bool IsConsistent { get;}

        #region new lock mechanism / changed grid mechanism

        /// <summary>
        /// Fully qualified, so it names the IVarTableStorage of the PlcLanguages StorageHandling
        /// namespace whichever using directives are in scope.
        /// </summary>
        Siemens.Welrator.PlcLanguages.VatService.Businesslogic.StorageHandling.IVarTableStorage Storage { get; }

        /// <summary>
        /// Match each call with ConfirmRestartOfMonitorJobsAfterBusinessLogicOperationFinished once
        /// the operation is done.
        /// </summary>
        void InitiateRestartOfMonitorJobsBeforeBusinessLogicOperationStarts(); // befor every operation possibly regenerating IVarLineCollection
        void ConfirmRestartOfMonitorJobsAfterBusinessLogicOperationFinished(); // after every operation possibly regenerating IVarLineCollection
        Siemens.Welrator.PlcLanguages.VatService.Views.IVarTableView VarTableView { get; set; }
        #endregion

        //Toolset internal
        int CurrentTopRow { get; }

        void InvokeGridActionSetCursorToColumnAndRow(IVarLine line);

        /// <summary>
        /// Counterpart of AddValueToModifyValueListImplicitely. Unlike AddModifyValue and
        /// RemoveModifyValue, this Implicitely pair returns void, so the caller gets no success
        /// flag.
        /// </summary>
        void RemoveValueFromModifyValueListImplicitely(IVarValue value);

        bool IsUpdatedOnIdentChange { get; }

        string TableType { get; }

		/// <summary>
		/// These three lifecycle flags have public setters, so any caller, not only the
		/// implementer, can mark the table as initialized, disposing or disposed.
		/// </summary>
		bool IsInitializedCompletely { get; set; }
		bool IsDisposing { get; set; }
		bool IsDisposed { get; set; }

        VarTableToDataBlockRelations VarTableToDataBlockRelations { get; }

        //data correct if monitor status and last monitor start top/bottom row are different
        bool HasClientAreaChangedSinceLastMonitorStart { get; }
        /// <summary>
        /// Pairs with LastMonitorStartBottomRow. Both have setters, so the stored range is written
        /// from outside and is not only derived from CurrentTopRow and CurrentBottomRow.
        /// </summary>
        int LastMonitorStartTopRow { get; set; }
		int LastMonitorStartBottomRow { get; set; }

		VarJobCollection VarJobCollection { get; set; }

		bool IsMonOptLevelChangeInProgress { get; }

		/// <summary>
		/// There is one query per job kind, so a caller can test monitor, modify and force lines
		/// independently of each other.
		/// </summary>
		bool ContainsLinesToMonitor { get; }
		bool ContainsLinesToModify { get; }
		bool ContainsLinesToForce { get; }

		VarMonitorJobExecutionManager VarMonitorJobExecutionManager { get; }

        bool IsPeripheralOutputsEnabledExternal { get; }

        bool IsJobLimitationExceededEnabled { get; set; }

        ICommentLineSupport CommentLineSupport { get; }

		// Job limitation handling
		Jobs.JobLimitationExceeded JobLimitationExceededHandlerProperty { get; set; }

		#region IVarTable propagation

		int MonitorWaitTime { get; set; }
		bool IsForceTable { get; }
		/// <summary>
		/// Fully qualified to the Lang IdentAccess interface, which is the same type that
		/// IVarTableStorage.CreateIdentAccess returns.
		/// </summary>
		Siemens.Welrator.Lang.VatService.Businesslogic.IdentAccess.IIdentAccess IdentAccess { get; }

		// IVarTable
		int CurrentBottomRow { get; }

		// Modify
		int ModifyWaitTime { get; set; }
		bool GoOnlineIfModifyStarts { get; }
		/// <summary>
		/// Holds concrete VarValue items. AddModifyValue and RemoveModifyValue take VarValue, while
		/// the Implicitely variants accept the IVarValue interface.
		/// </summary>
		System.Collections.Generic.IList<VarValue> ModifyValueList { get; }
		bool IsStoppingModifyJobs { get; }

		// Force
		bool GoOnlineIfForceStarts { get; }
		bool ContainsModifiedOfflineForceJob { get; }
		bool OfflineForceJobContainsOnlyValidOperands { get; }

		/// <summary>
		/// Declared as a settable property rather than an event, so callers assign a handler
		/// instead of subscribing with +=.
		/// </summary>
		JobResultHandler ForceJobResultEventProperty { get; set; }
		IList<VarValue> ForceValueList { get; }
        #endregion

        #region Event provider

        #region IVarTable propagation

        event EventHandler<Siemens.Automation.CommonServices.SettingsService.SettingChangedEventArgs> MnemonicChangedEvent;

        // IVarTable
        event JobLimitationExceeded JobLimitationExceeded;
        event DeleteForceJobLimitationExceededLine DeleteForceJobLimitationExceededLine;
        event JobResultHandler DeviceConditionChangedEvent;
        event JobResultHandler MarkJobResultEvent;
        event Siemens.Automation.CommonServices.Undo.UndoEventHandler UndoExecutedEvent;
        event Siemens.Automation.CommonServices.Undo.UndoEventHandler UndoExecutingEvent;

        #endregion
        #endregion

        #region Event Handling

        #region IVarTable propagation
        void FireUndoExecutingEvent(object sender, Siemens.Automation.CommonServices.Undo.UndoEventArgs e);
        void FireUndoExecutedEvent(object sender, Siemens.Automation.CommonServices.Undo.UndoEventArgs e);
        void FireMnemonicChangedEvent(object sender, Siemens.Automation.CommonServices.SettingsService.SettingChangedEventArgs e);
        
        #endregion  
        #endregion

        /// <summary>
        /// Counterpart of ConfirmRestartOfMonitorJobsOnMonOptLevelChange; it forms a second
        /// init/confirm pair beside the one for operations that may rebuild the line collection.
        /// </summary>
        void InitRestartOfMonitorJobsAfterMonOptLevelChange();
        void ConfirmRestartOfMonitorJobsOnMonOptLevelChange();

        bool AllVisibleOperandsReadyForTIS();

		void EnableJobLimitationExceededEvent();
		void DisableJobLimitationExceededEvent();
        /// <summary>
        /// Has the signature of the JobLimitationExceeded delegate, so it can be attached directly
        /// to the JobLimitationExceeded event.
        /// </summary>
        void OnJobLimitationExceeded(object sender, JobLimitationResultArgs resultArgs);
		
		void OnDataBlockCompareStateChanged();
		void Open();
		void SpecialUpdateOfVarLinesAfterIdentChangedEvent();
        /// <summary>
        /// Returns the appended copy as an IVarLine, which is a different object from the VarLine
        /// passed in.
        /// </summary>
        IVarLine AppendCopyOfVarLine(VarLine line, bool deleteLineIfInvalid);
        IVarTrigger GetTriggerByName(string triggerName);
        VarOfflineForceJob GetVarOfflineForceJob(IVarLine line);
		void VerifyMonitorStatus();
		/// <summary>
		/// Kept separate from AllMonitorJobsRemoved, because "not all installed" does not imply
		/// "all removed": both can be false at the same time.
		/// </summary>
		bool AllMonitorJobsInstalled();
		bool AllMonitorJobsRemoved();
		bool AddModifyValue(VarValue item);
		bool RemoveMonitorValue(VarValue varValue, bool ignoreCheckedState);
		bool RemoveModifyValue(VarValue item, bool ignoreCheckedProperty);
        void AddValueToModifyValueListImplicitely(IVarValue item);
		void VerifyModifyStatus();
		/// <summary>
		/// Shares the device, wait-time and singleShot parameters with GetVarModifyJob, which
		/// additionally selects by trigger.
		/// </summary>
		AppendJobResult AddLineToModifyJob(VarLine line, Siemens.Welrator.Lang.VatService.Businesslogic.Device.IVatDeviceInternal vatDevice, int iWaitTime, bool singleShot);
		void UpdateOnOnlineOfflineCompareStateChange(List<VarLine> linesToUpdate);
        VarModifyJob GetVarModifyJob(Siemens.Welrator.Lang.VatService.Businesslogic.Device.IVatDeviceInternal vatDevice, IVarTrigger varTrigger, int iWaitTime, bool singleShot);
        /// <summary>
        /// Looks the job up by line, whereas GetVarModifyJob selects by device, trigger, wait time
        /// and single-shot mode.
        /// </summary>
        VarModifyJob GetModifyJob(IVarLine line);
        bool SingleShotModify();
        void OnVarModifyJobResult(object resultObject, JobResultArgs resultArgs);
		bool AllModifyJobsInstalled();
		bool AllModifyJobsRemoved();
		bool AddForceValue(VarValue item);
		bool RemoveForceValue(VarValue item, bool ignoreCheckedProperty);
        void AddValueToForceValueListImplicitely(IVarValue item);
		void RemoveValueFromForceValueListImplicitely(IVarValue item);
		AppendJobResult AddLineToForceJob(VarLine line, IVatDevice vatDevice);
		void VerifyForceStatus();
		bool CanForce();
		bool CanForceDelete();
        void RecreateRunningForceJob();
        bool CanShowForceValues();
        bool MustShowForceValues();
        IVarLine ShowForceValues();
        void OnVarForceJobResult(object resultObject, JobResultArgs resultArgs);
        void OnDebugMarkJobChange(object sender, JobResultArgs resultArgs);
        void FireClientNotification(object resultObject, JobResultArgs resultArgs);
        void ApplyJobLimitationExceededEvent();

        #region TABFIX

        #region IMnemonicWatcher

        Siemens.Automation.ObjectFrame.ICoreObject GetTarget();

        #endregion

        #region IPersistencyAccess
		DateTime LastChanged { get; }
        #endregion   
        bool IsPersistant { get; }


		bool ExpertMode { get; set; }

		bool AutofillPreventsFlushing { get; set; }

		/// <summary>
		/// Two separate objects of the same type: one serves undo/redo and the other serves
		/// collisions.
		/// </summary>
		Siemens.Welrator.Lang.VatService.Businesslogic.IApplyCheckedStateDelayed ApplyCheckedStateDelayedUndoRedo { get;  }
		Siemens.Welrator.Lang.VatService.Businesslogic.IApplyCheckedStateDelayed ApplyCheckedStateDelayedCollision { get; }

        event JobResultHandler PeripheralOutputsChangedEvent;


        bool CanForceLineInRunningForceJob(IVarLine varLine);
        bool CanRemoveLineFromRunningForceJob(IVarLine varLine);
        bool ForceLineInRunningForceJob(IVarLine varLine, JobResultHandler jobResultAsync = null);

            
        /// <summary>
        /// IVarTableStorage.CreateVarLineCollection expects an IVatParent, and this table is one
        /// through its base list, so it can pass itself to that call.
        /// </summary>
        void CreateVarLineCollection();

        /// <summary>
        /// Takes an int id, the same type as IVarValueInternal.UId.
        /// </summary>
        bool WasChangedByCheckAndAdapt (int uId);

        ILegitimateVarTableOnlineAccess LegitimateOnlineAccess { get; }

        
        ISwitchStateNotifcation Monitor { get; }
        ISwitchStateNotifcation MonitorNow { get; }


        #endregion
        bool IsOpenedInReferenceProject();

        
        bool MonitorCyclicIsActiv { get; }
        /// <summary>
        /// Takes a delegate rather than a bool, so MonitorCyclicIsActiv can reflect state held by
        /// another object at the moment it is read.
        /// </summary>
        void SetMonitorCyclicIsActivIndicator(Func<bool> monitorCyclicIsActivIndicator);
    }


	internal delegate void SwitchStateChanged(bool enabled);
}
