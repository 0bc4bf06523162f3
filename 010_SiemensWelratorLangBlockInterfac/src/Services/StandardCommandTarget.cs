namespace Siemens.Welrator.Lang.BlockInterface.Services
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using Siemens.Automation.Basics;
	using Siemens.Automation.Basics.Browsing;
	using Siemens.Automation.Basics.Extensions;
	using Siemens.Automation.CommonServices;
	using Siemens.Automation.DomainModel;
	using Siemens.Automation.DomainServices;
	using Siemens.Automation.ObjectFrame;
	using Siemens.Automation.ObjectFrame.Extensions;
	using Siemens.Automation.Opns.ObjectModel;
	using Siemens.Automation.Security.AccessControl;
	using Siemens.Automation.Umac.BL.AccessControl.Authorization.AccessControlProvider;
	using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
	using Siemens.Welrator.Lang.BlockInterface;
	using Siemens.Welrator.Lang.BlockInterface.Common;
	using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
	using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Block;
	using Siemens.Welrator.Lang.BlockInterface.Online;
	using Siemens.Welrator.Lang.Blocks.DOLExternal;
	using Siemens.Welrator.Lang.Cpu.DOLExternal;
	using Siemens.Welrator.Lang.Model.Blocks;
	using Siemens.Welrator.Lang.Online;
	using Siemens.Welrator.Lang.PLInternal.BlockInterface;
	using Siemens.Welrator.Lang.Toolbox;
	using Siemens.Welrator.Lang.Umac.DOLInternal.Util.AcpRootObjectSupport;
	using Siemens.Welrator.PlcLanguages.BlockLogic;
	using Siemens.Welrator.PlcLanguages.BlockLogic.Online;
	using Siemens.Welrator.PlcLanguages.Online;
	using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
	using DataBlockTechnology = Siemens.Welrator.Lang.BlockHandling.DOLExternal.DataBlockTechnology;
	using Utilities = Siemens.Welrator.Lang.BlockInterface.Utilities;
	using FeedbackService = Siemens.Automation.CommonServices.FeedbackService;

	/// <summary>
	/// Block interface target implementation
	/// </summary>
	internal sealed class StandardCommandTarget : CommandTargetDlc
	{
		// Commands and their IDs
		internal const String MonitorDBCommandID = "IECPL.BlockInterface.MonitorDataBlock";
		private const String ResetAllValuesToDefaultsCommandID = "IECPL.BlockInterface.ResetAllValuesToDefault";
		private const String c_GetSnapshotCommandID = "IECPL.BlockInterface.GetSnapshot";
		private const String c_GetSnapshotMassOpCommandID = "IECPL.BlockInterface.GetSnapshotMassOp";
		private const String CopyAllSnapshotValueToStartValueCommandID = "IECPL.BlockInterface.CopyAll";
		private const String CopyAllSnapshotValueToStartValueMassOpCommandID = "IECPL.BlockInterface.CopyAllMassOp";
		private const String CopySetPointSnapshotValueToStartValueCommandID = "IECPL.BlockInterface.CopySetPoints";
		private const String CopySetPointSnapshotValueToStartValueMassOpCommandID = "IECPL.BlockInterface.CopySetPointsMassOp";
		private const String CopyRetainSnapshotValueToStartValueMassOpCommandID = "IECPL.BlockInterface.CopyRetainsMassOp";
		private const String WriteSetPointStartValueToActualValueCommandID = "IECPL.BlockInterface.UpdateFromSetPoints";
		private const String WriteAllSnapshotValueToActualValueCommandID = "IECPL.BlockInterface.UpdateFromSnapshot";
		private const String WriteAllSnapshotValueToActualValueMassOpCommandID = "IECPL.BlockInterface.UpdateFromSnapshotMassOp";
		private const String WriteAllSnapshotValueToActualValueOpnsCommandID = "IECPL.BlockInterface.Opns.UpdateFromSnapshot";
		private const String WriteAllStartValueToActualValueCommandID = "IECPL.BlockInterface.UpdateFromStartValues";
		private const String WriteAllStartValueToActualValueMassOpCommandID = "IECPL.BlockInterface.UpdateFromStartValuesMassOp";
		private const String WriteAllStartValueToActualValueOpnsCommandID = "IECPL.BlockInterface.Opns.UpdateFromStartValues";

		private readonly WeakReference<IDeclaration> m_PrevDecl;
		private IAccessCheck m_AccessCheck;
		private BlockInterfaceFeedback m_BlockInterfaceFeedback;

		/// <summary>
		/// Constructor
		/// </summary>
		public StandardCommandTarget()
		{
			// The weak reference starts empty so the first GetDeclaration call always performs a
			// fresh lookup.
			this.m_PrevDecl = new WeakReference<IDeclaration>(null);
			this.Commands.Add(StandardCommandTarget.MonitorDBCommandID,
							  this.MonitorDB,
							  this.MonitorDBUpdateUI,
							 TargetUndoBehavior.Transacted);
			// reset all values
			this.Commands.Add(StandardCommandTarget.ResetAllValuesToDefaultsCommandID, this.ResetValues, this.ResetValuesUpdateUI, Utilities.GetResString("UndoDescription_ResetAllValues"), TargetUndoBehavior.Transacted);
			this.Commands.Add(StandardCommandTarget.c_GetSnapshotCommandID, this.GetSnapshot, this.GetSnapshotUpdateUI, TargetUndoBehavior.Transacted);
			this.Commands.Add(StandardCommandTarget.c_GetSnapshotMassOpCommandID, this.GetSnapshotMassOp, this.GetSnapshotMassOpUpdateUI, TargetUndoBehavior.Transacted);
			// copy all snapshot values to start values
			this.Commands.Add(StandardCommandTarget.CopyAllSnapshotValueToStartValueCommandID, this.CopyAllSnapshotValueToStartValue,
							  this.CopyAllSnapshotValueToStartValueUpdateUI, Utilities.GetResString("UndoDescription_SnapshotToStartValue"), TargetUndoBehavior.Virtual);
			this.Commands.Add(StandardCommandTarget.CopyAllSnapshotValueToStartValueMassOpCommandID, this.CopyAllSnapshotValueToStartValueMassOp,
							  this.CopyAllSnapshotValueToStartValueMassOpUpdateUI,
							  Utilities.GetResString("UndoDescription_CopyAllMassOp"),
							  TargetUndoBehavior.Virtual);
			this.Commands.Add(StandardCommandTarget.CopySetPointSnapshotValueToStartValueCommandID, this.CopySetPointSnapshotValueToStartValue,
							  this.CopySetPointSnapshotValueToStartValueUpdateUI,
							  Utilities.GetResString("UndoDescription_CopySetPoints"),
							  TargetUndoBehavior.Virtual);
			this.Commands.Add(StandardCommandTarget.CopySetPointSnapshotValueToStartValueMassOpCommandID, this.CopySetPointSnapshotValueToStartValueMassOp,
							  CopySetPointSnapshotValueToStartValueMassOpUpdateUI,
							  Utilities.GetResString("UndoDescription_CopySetPointsMassOp"),
							  TargetUndoBehavior.Virtual);
			this.Commands.Add(StandardCommandTarget.CopyRetainSnapshotValueToStartValueMassOpCommandID, this.CopyRetainSnapshotValueToStartValueMassOp,
							  CopyRetainSnapshotValueToStartValueMassOpUpdateUI,
							  Utilities.GetResString("UndoDescription_CopyRetainsMassOp"),
							  TargetUndoBehavior.Virtual);
			// write setpoints to plc
			this.Commands.Add(StandardCommandTarget.WriteSetPointStartValueToActualValueCommandID, this.WriteSetPointStartValueToActualValue,
							  this.WriteSetPointStartValueToActualValueUpdateUI, TargetUndoBehavior.Transacted);
			// write all snapshot values to plc (show dialogs)
			this.Commands.Add(StandardCommandTarget.WriteAllSnapshotValueToActualValueCommandID, this.WriteAllSnapshotValueToActualValue,
							  this.WriteAllSnapshotValueToActualValueUpdateUI, TargetUndoBehavior.Transacted);
			this.Commands.Add(StandardCommandTarget.WriteAllSnapshotValueToActualValueMassOpCommandID, this.WriteAllSnapshotValueToActualValueMassOp,
							  this.WriteAllSnapshotValueToActualValueMassOpUpdateUI, TargetUndoBehavior.Transacted);
			// write all snapshot values to plc (fail with details)
			this.Commands.Add(StandardCommandTarget.WriteAllSnapshotValueToActualValueOpnsCommandID, this.WriteAllSnapshotValueToActualValueOpns,
							  this.WriteAllSnapshotValueToActualValueUpdateUI, TargetUndoBehavior.Transacted);
			// write all start values to plc (show dialogs)
			this.Commands.Add(StandardCommandTarget.WriteAllStartValueToActualValueCommandID, this.WriteAllStartValueToActualValue,
							  this.WriteAllStartValueToActualValueUpdateUI, TargetUndoBehavior.Transacted);
			this.Commands.Add(StandardCommandTarget.WriteAllStartValueToActualValueMassOpCommandID, this.WriteAllStartValueToActualValueMassOp,
							  this.WriteAllStartValueToActualValueMassOpUpdateUI, TargetUndoBehavior.Transacted);
			// write all start values to plc (fail with details)
			this.Commands.Add(StandardCommandTarget.WriteAllStartValueToActualValueOpnsCommandID, this.WriteAllStartValueToActualValueOpns,
							  this.WriteAllStartValueToActualValueUpdateUI, TargetUndoBehavior.Transacted);
		}

		protected override void Attach()
		{
			// Feedback needs the working context, which only exists once the target is attached,
			// so every command depends on Attach having run first.
			this.m_BlockInterfaceFeedback = new BlockInterfaceFeedback(base.WorkingContext);
		}

		/// <summary>
		/// Checks whether reset command can be called and updates its state
		/// </summary>
		private bool ResetValuesUpdateUI(ICommand command, ICommandUIUpdate updateUI)
		{
			IDeclaration decl = this.GetDeclaration(StandardCommandTarget.GetContextCoreObject(command.ContextObject));
			if (decl == null)
			{
				return false;
			}

			// Reset is only enabled when the declaration is writable and the value access reports
			// that a reset is possible.
			updateUI.Enabled = !decl.IsReadOnly && decl.ValueAccess.CanResetAllValuesToDefault();

			return true;
		}

		/// <summary>
		/// Reset values command execution
		/// </summary>
		private CommandResult ResetValues(ICommand command)
		{
			IDeclaration decl = this.GetDeclaration(StandardCommandTarget.GetContextCoreObject(command.ContextObject));
			if (decl == null)
			{
				return NotHandled;
			}

			decl.ValueAccess.ResetAllValuesToDefault();
			return Handled;
		}

		/// <summary>
		/// Handler for DB-monitoring command
		/// </summary>
		private CommandResult MonitorDB(ICommand command)
		{
			IUICommandHandler monitorDBCommand = this.GetMonitorDBCommand(command);
			if (monitorDBCommand == null)
			{
				return NotHandled;
			}

			return monitorDBCommand.Execute(command);
		}

		/// <summary>
		/// Handler for DB-monitoring UI updates
		/// </summary>
		private bool MonitorDBUpdateUI(ICommand command, ICommandUIUpdate updateUI)
		{
			IUICommandHandler monitorDBCommand = this.GetMonitorDBCommand(command);
			if (monitorDBCommand == null)
			{
				return false;
			}

			return monitorDBCommand.UpdateCommandUI(command, updateUI);
		}

		/// <summary>
		/// Retrieves command for monitoring data block
		/// </summary>
		private IUICommandHandler GetMonitorDBCommand(ICommand command)
		{
			IDeclaration decl = this.GetDeclaration(command);
			if (decl == null)
			{
				return null;
			}

			// The monitoring handler comes from the declaration's own monitoring server, so
			// monitoring commands follow whichever block is currently selected.
			return decl.StorageManager.MonitoringServer.GetService<IUICommandHandler>();
		}

		/// <summary>
		/// Update GetSnapshot UI
		/// </summary>
		/// <param name="command">context information and command ID</param>
		/// <param name="updateUI">UI of the command</param>
		/// <returns>boolean encodes which behavior should be done by the SPL framework</returns>
		private bool GetSnapshotUpdateUI(ICommand command, ICommandUIUpdate updateUI)
		{
			IDeclaration decl = this.GetDeclaration(StandardCommandTarget.GetContextCoreObject(command.ContextObject));
			// Blocks in the Other family and read-only declarations keep the command disabled
			// without asking the snapshot provider.
			if (decl != null &&
				decl.BlockTypeFamily != BlockTypeFamily.Other &&			// buttons disabled for TO as they don't work properly on BRIVOBEX TOs
				!decl.IsReadOnly)
			{
				// The provider is cast directly, so a provider of another type throws
				// InvalidCastException instead of disabling the command.
				SnapshotDataProvider snapshotMngr = (SnapshotDataProvider)decl.StorageManager.GetSnapshotValueProvider();
				updateUI.Enabled = snapshotMngr.CanLoadSnapshot;
			}
			else
			{
				updateUI.Enabled = false;
			}

			return true;
		}

		/// <summary>
		/// Loads the snapshot from the PLC
		/// </summary>
		/// <param name="command">context information and command ID</param>
		/// <returns>CommandResult which is important for the SPL framework</returns>
		private CommandResult GetSnapshot(ICommand command)
		{
			IDeclaration decl = this.GetDeclaration(StandardCommandTarget.GetContextCoreObject(command.ContextObject));
			// A missing declaration still returns Handled, so the command is consumed silently.
			if (decl != null)
			{
				SnapshotDataProvider snapshotMngr = (SnapshotDataProvider)decl.StorageManager.GetSnapshotValueProvider();
				snapshotMngr.LoadSnapshot();
			}

			return Handled;
		}

		/// <summary>
		/// Update GetSnapshot UI
		/// </summary>
		/// <param name="command">context information and command ID</param>
		/// <param name="updateUI">UI of the command</param>
		/// <returns>boolean encodes which behavior should be done by the SPL framework</returns>
		private bool GetSnapshotMassOpUpdateUI(ICommand command, ICommandUIUpdate updateUI)
		{
			// this command always retrieves the snapshot of the instance, however, when invoked from menus
			// it looks to the actual selection for mass op
			updateUI.Enabled = IsPnvOnlineMassOpEnabled(command);
			// false disables the command for secondary H-system targets but never hides it.
			CheckIfHSystemSecondaryPLC(command, updateUI, false);

			return true;
		}

		/// <summary>
		/// GetSnapshot for multiple objects (mass operation)
		/// </summary>
		/// <param name="command">context information and command ID</param>
		/// <returns>CommandResult which is important for the SPL framework</returns>
		private CommandResult GetSnapshotMassOp(ICommand command)
		{
			if (command.CommandObjects != null && command.CommandObjects.Count > 0)
			{
				// retrieving snapshot values shall be not transactional
				IMessageCell messageCell = this.BlockInterfaceFeedback.LogMessage("MsgRetrievingSnapshot");

				// sends read-job of all snapshot values for all DBs in a single job per transport
				IMassOperationOnlineConnectionCache cache = null;
				IList<VELVOTROInfo> targets = GetTargets(command);
				foreach (VELVOTROInfo target in targets)
				{
					ICoreObject controllerTarget = GetOnlineControllerTarget(target.ControllerTarget);
					if (controllerTarget != null)
					{
						cache = controllerTarget.GetWorkingContext().DlcResolver.Get<IMassOperationOnlineConnectionCache>();
						break;
					}
				}

				if (cache != null)
				{
					// StartMassOperation is paired with FinishMassOperation in the finally block,
					// so the batch is closed even when a load throws.
					cache.StartMassOperation();
				}

				try
				{
					int countObjectHandled = DoCommandMassOp(command, messageCell, "MsgRetrievingSnapshotCompleted", delegate (IDeclaration decl, IMessageCell pCell)
					{
						SnapshotDataProvider mngr = (SnapshotDataProvider)decl.StorageManager.GetSnapshotValueProvider();

						string failedReasonMsg;
						bool success = mngr.TryLoadSnapshotFromPLC(out failedReasonMsg);

						// CTO-36416 retrieving snapshot values shall be not transactional
						this.BlockInterfaceFeedback.LogMessage(failedReasonMsg, new string[] { decl.Name }, pCell);

						return success;
					}, new string[] { DataBlockData.FullName, TechnologicalDataBlockData.FullName }, true);

					// Zero means no supported data block or technological data block with a
					// declaration was found in the selection; failed objects still count as
					// handled.
					if (countObjectHandled == 0)
					{
						// CTO-36416 retrieving snapshot values shall be not transactional
						this.BlockInterfaceFeedback.LogMessage("MsgNoRelevantObjects", null, messageCell);
					}
				}
				finally
				{
					if (cache != null)
					{
						cache.FinishMassOperation();
					}
				}
			}

			return Handled;
		}

		/// <summary>
		/// Checks whether copy all command can be called and updates its state
		/// </summary>
		private bool CopyAllSnapshotValueToStartValueUpdateUI(ICommand command, ICommandUIUpdate updateUI)
		{
			IDeclaration decl = this.GetDeclaration(StandardCommandTarget.GetContextCoreObject(command.ContextObject));

			updateUI.Enabled = decl != null && decl.ValueAccess.CanCopyValuesFromSnapshot && !decl.IsReadOnly;
			return true;
		}

		/// <summary>
		/// Copy snapshot values to start values command execution
		/// </summary>
		private CommandResult CopyAllSnapshotValueToStartValue(ICommand command)
		{
			IDeclaration decl = this.GetDeclaration(StandardCommandTarget.GetContextCoreObject(command.ContextObject));
			if (decl != null)
			{
				IMessageCell messageCell = this.BlockInterfaceFeedback.LogMessageBox("MsgOverwriteAllValues", "MsgOverwriteAllValues_Title");
				// The copy runs only when the user answers Yes; declining returns NotHandled.
				if (messageCell.ConfirmationResult == FeedbackService.ConfirmationResult.Yes)
				{
					// The failure reason is discarded here; a failed copy only turns into
					// NotHandled.
					if (decl.ValueAccess.CopyValuesFromSnapshot(out _))
					{
						return Handled;
					}
				}
			}

			return NotHandled;
		}

		/// <summary>
		/// Checks whether MassOp CopyAllValues command can be called and updates its state
		/// </summary>
		private bool CopyAllSnapshotValueToStartValueMassOpUpdateUI(ICommand command, ICommandUIUpdate updateUI)
		{
			updateUI.Enabled = IsPnvMassOpEnabled(command);
			// The copy commands use the default, so a sole secondary H-system target leaves the
			// command shown but disabled.
			CheckIfHSystemSecondaryPLC(command, updateUI);

			return true;
		}

		/// <summary>
		/// Copies all snapshot values to start values
		/// </summary>
		/// <param name="command">context information and command ID</param>
		/// <returns>CommandResult which is important for the SPL framework</returns>
		private CommandResult CopyAllSnapshotValueToStartValueMassOp(ICommand command)
		{
			if (command.CommandObjects != null && command.CommandObjects.Count > 0)
			{
				IMessageCell messageCell = this.BlockInterfaceFeedback.LogMessageBox("MsgOverwriteAllValues", "MsgOverwriteAllValues_Title");
				if (messageCell.ConfirmationResult == FeedbackService.ConfirmationResult.Yes)
				{
					// The confirmation cell is replaced by a progress cell, so all later messages
					// are logged under the progress entry.
					messageCell = this.BlockInterfaceFeedback.LogMessage("MsgCopyingAllValues");
					int countObjectHandled = DoCommandMassOp(command, messageCell, "MsgCopyingAllValuesCompleted", delegate (IDeclaration decl, IMessageCell pCell)
					{
						bool success;
						string failedReasonMsg;

						success = decl.ValueAccess.CopyValuesFromSnapshot(out failedReasonMsg);

						// CTO-36416 retrieving snapshot values shall be not transactional
						this.BlockInterfaceFeedback.LogMessage(failedReasonMsg, new string[] { decl.Name }, pCell);

						return success;
					}, new string[] { DataBlockData.FullName });

					if (countObjectHandled == 0)
					{
						this.BlockInterfaceFeedback.LogMessage("MsgNoRelevantObjects", null, messageCell);
					}
				}
			}

			return Handled;
		}

		/// <summary>
		/// Checks whether copy setpoints command can be called and updates its state
		/// </summary>
		private bool CopySetPointSnapshotValueToStartValueUpdateUI(ICommand command, ICommandUIUpdate updateUI)
		{
			IDeclaration decl = this.GetDeclaration(StandardCommandTarget.GetContextCoreObject(command.ContextObject));

			if (decl != null)
			{
				SetPointsManager setPointsManager = decl.StorageManager.GetSetPoints(true);
				updateUI.Enabled = setPointsManager != null && setPointsManager.CopySetPointsEnabled && !decl.IsReadOnly;
			}
			else
			{
				updateUI.Enabled = false;
			}

			return true;
		}

		/// <summary>
		/// Copy snapshot values to start values command execution
		/// </summary>
		private CommandResult CopySetPointSnapshotValueToStartValue(ICommand command)
		{
			IDeclaration decl = this.GetDeclaration(StandardCommandTarget.GetContextCoreObject(command.ContextObject));
			if (decl != null &&
				decl.ValueAccess.CopySetPointsFromSnapshot(out _))
			{
				return Handled;
			}

			return NotHandled;
		}

		/// <summary>
		/// Checks whether MassOp CopySetPointValues command can be called and updates its state
		/// </summary>
		private static bool CopySetPointSnapshotValueToStartValueMassOpUpdateUI(ICommand command, ICommandUIUpdate updateUI)
		{
			updateUI.Enabled = false;

			if (!IsPnvMassOpEnabled(command))
			{
				return true;
			}

			IList<VELVOTROInfo> targets = GetTargets(command);
			if (targets == null)
			{
				return true;
			}

			foreach (VELVOTROInfo target in targets)
			{
				IFeatureSetProvider featureSetProvider = target.FeatureSetProvider;
				// Any target whose feature set reports an error, or any secondary H-system target,
				// keeps the command disabled.
				if (featureSetProvider.GetFeatureSetError() != FeatureSetError.Ok)
				{
					return true;
				}

				if (target.HSystem == HSystem.Secondary)
				{
					return true;
				}
			}

			updateUI.Enabled = true;

			return true;
		}

		/// <summary>
		/// Copies setpoint snapshot values to start values
		/// </summary>
		/// <param name="command">context information and command ID</param>
		/// <returns>CommandResult which is important for the SPL framework</returns>
		private CommandResult CopySetPointSnapshotValueToStartValueMassOp(ICommand command)
		{
			if (command.CommandObjects != null && command.CommandObjects.Count > 0)
			{
				IMessageCell messageCell = this.BlockInterfaceFeedback.LogMessage("MsgCopyingSetPoints");
				int countObjectHandled = DoCommandMassOp(command, messageCell, "MsgCopyingSetPointsCompleted", delegate (IDeclaration decl, IMessageCell pCell)
				{
					bool success;
					string failedReasonMsg;
					success = decl.ValueAccess.CopySetPointsFromSnapshot(out failedReasonMsg);

					// CTO-36416 retrieving snapshot values shall be not transactional
					this.BlockInterfaceFeedback.LogMessage(failedReasonMsg, new string[] { decl.Name }, pCell);

					return success;
				}, new string[] { DataBlockData.FullName });

				if (countObjectHandled == 0)
				{
					this.BlockInterfaceFeedback.LogMessage("MsgNoRelevantObjects", null, messageCell);
				}
			}

			return Handled;
		}

		/// <summary>
		/// Checks whether copy retains command can be called and updates its state
		/// </summary>
		private static bool CopyRetainSnapshotValueToStartValueMassOpUpdateUI(ICommand command, ICommandUIUpdate updateUI)
		{
			// this command always copies all retains icluding DBs/TODs not part of the actual selection
			// CTO-41262: disable the command when the DB/TOD scope is removed from the scope
			updateUI.Enabled = IsPnvMassOpEnabled(command);
			CheckIfHSystemSecondaryPLC(command, updateUI);

			return true;
		}

		/// <summary>
		/// Copy retain snapshot values to start values for all objects
		/// </summary>
		/// <param name="command">context information and command ID</param>
		/// <returns>CommandResult which is important for the SPL framework</returns>
		private CommandResult CopyRetainSnapshotValueToStartValueMassOp(ICommand command)
		{
			if (command.CommandObjects != null && command.CommandObjects.Count > 0)
			{
				IMessageCell messageCell = this.BlockInterfaceFeedback.LogMessageBox("MsgOverwriteRetainValues", "MsgOverwriteRetainValues_Title");
				if (messageCell.ConfirmationResult == FeedbackService.ConfirmationResult.Yes)
				{
					messageCell = this.BlockInterfaceFeedback.LogMessage("MsgCopyingRetains");
					int countObjectHandled = DoCommandMassOp(command, messageCell, "MsgCopyingRetainsCompleted", delegate (IDeclaration decl, IMessageCell pCell)
					{
						bool success;
						string failedReasonMsg;

						success = decl.ValueAccess.CopyRetainsFromSnapshot(out failedReasonMsg);

						// CTO-36416 retrieving snapshot values shall be not transactional
						this.BlockInterfaceFeedback.LogMessage(failedReasonMsg, new string[] { decl.Name }, pCell);
						return success;
					}, new string[] { DataBlockData.FullName });

					if (countObjectHandled == 0)
					{
						this.BlockInterfaceFeedback.LogMessage("MsgNoRelevantObjects", null, messageCell);
					}
				}
			}

			return Handled;
		}

		/// <summary>
		/// Checks whether downloading setpoints to the PLC command can be called and updates its state
		/// </summary>
		private bool WriteSetPointStartValueToActualValueUpdateUI(ICommand command, ICommandUIUpdate updateUI)
		{
			updateUI.Enabled = false;

			if (!this.IsOnlineModificationAllowed(command))
			{
				return true;
			}

			IDeclaration decl = this.GetDeclaration(StandardCommandTarget.GetContextCoreObject(command.ContextObject));
			if (decl != null &&
				CanWriteToActualValues(decl, false))
			{
				IStorageManager mngr = decl.StorageManager;
				// The setpoint manager is only looked at when the root declares setpoints.
				if (mngr.Root.HasSetPoint)
				{
					SetPointsManager setPointsManager = decl.StorageManager.GetSetPoints(true);
					updateUI.Enabled = setPointsManager != null && setPointsManager.CanWriteSetPoints();
				}
			}

			return true;
		}

		/// <summary>
		/// Sets setpoitns to the PLC
		/// </summary>
		private CommandResult WriteSetPointStartValueToActualValue(ICommand command)
		{
			IDeclaration decl = this.GetDeclaration(StandardCommandTarget.GetContextCoreObject(command.ContextObject));
			if (decl != null)
			{
				SetPointsManager setPointsManager = decl.StorageManager.GetSetPoints(true);
				// A missing setpoint manager skips the write but still returns Handled.
				setPointsManager?.WriteToPlc(command.WorkingContext);
			}

			return Handled;
		}

		/// <summary>
		/// Checks whether downloading snapshots to the PLC command can be called and updates its state
		/// </summary>
		private bool WriteAllSnapshotValueToActualValueUpdateUI(ICommand command, ICommandUIUpdate updateUI)
		{
			updateUI.Enabled = false;

			if (!this.IsOnlineModificationAllowed(command))
			{
				return true;
			}

			IDeclaration decl = this.GetDeclaration(StandardCommandTarget.GetContextCoreObject(command.ContextObject));
			if (decl != null &&
				CanWriteToActualValues(decl))
			{
				SnapshotDataProvider snapshotManager = (SnapshotDataProvider)decl.StorageManager.GetSnapshotValueProvider();
				updateUI.Enabled = snapshotManager.CanProvideOnlineBinary(out _);
			}

			return true;
		}

		/// <summary>
		/// Downloads the snapshot to the PLC (using messageCell)
		/// </summary>
		private CommandResult WriteAllSnapshotValueToActualValue(ICommand command)
		{
			ICoreObject block = StandardCommandTarget.GetContextCoreObject(command.ContextObject);
			IActualValuesLoader avLoader = InterfaceModelHelper.GetBlockInterfaceInternal(block).GetService<IActualValuesLoader>();
			// Any error code other than Ok returns NotHandled; with UI enabled the details are
			// expected to reach the user through dialogs.
			if (avLoader.LoadAllSnapshotValuesToActualValues(askForConfirmation: true).ErrorCode == ActualValuesLoadErrors.Ok)
			{
				return Handled;
			}

			return NotHandled;
		}

		/// <summary>
		/// Downloads the snapshot to the PLC (returning the load details)
		/// </summary>
		private CommandResult WriteAllSnapshotValueToActualValueOpns(ICommand command)
		{
			ICoreObject block = StandardCommandTarget.GetContextCoreObject(command.ContextObject);
			IActualValuesLoader avLoader = InterfaceModelHelper.GetBlockInterfaceInternal(block).GetService<IActualValuesLoader>();
			ActualValuesLoadDetails details = avLoader.LoadAllSnapshotValuesToActualValues(askForConfirmation: false);

			// The Opns variant always reports Handled and passes the load details out for the
			// caller to inspect.
			return CommandResults.Handled(details);
		}

		/// <summary>
		/// Checks whether mass downloading snapshots to the PLC command can be called and updates its UI state
		/// </summary>
		private bool WriteAllSnapshotValueToActualValueMassOpUpdateUI(ICommand command, ICommandUIUpdate updateUI)
		{
			updateUI.Enabled = this.IsOnlineModificationAllowed(command) && IsPnvOnlineMassOpEnabled(command, true);
			CheckIfHSystemSecondaryPLC(command, updateUI, false);

			return true;
		}

		/// <summary>
		/// Downloads the snapshot to the PLC for mulitple objects (mass operation)
		/// </summary>
		private CommandResult WriteAllSnapshotValueToActualValueMassOp(ICommand command)
		{
			if (command.CommandObjects != null && command.CommandObjects.Count > 0)
			{
				IMessageCell messageCell = this.BlockInterfaceFeedback.LogMessageBox("MsgOverwriteOnlineValuesWithSnapshotValues", "MsgOverwriteOnlineValuesWithSnapshotValues_Title");
				if (messageCell.ConfirmationResult == FeedbackService.ConfirmationResult.Yes)
				{
					messageCell = this.BlockInterfaceFeedback.LogMessage("MsgTransferSnapshotValuesToActualValues");
					int countObjectHandled = WriteOnlineBinariesPerTarget(
											command,
											messageCell,
											"MsgTransferSnapshotValuesToActualValuesCompleted",
											delegate (IDeclaration decl, IMessageCell pCell)
											{
												SnapshotDataProvider mngr = (SnapshotDataProvider)decl.StorageManager.GetSnapshotValueProvider();

												string failedReasonMsg;
												if (!mngr.CanProvideOnlineBinary(out failedReasonMsg))
												{
													this.BlockInterfaceFeedback.LogMessage(failedReasonMsg, new string[] { decl.Name }, pCell);
													// Returning null leaves this block out of the
													// target's write batch, after its failure reason has
													// been logged.
													return null;
												}

												return mngr.GetOnlineBinary();
											},
											new string[] { DataBlockData.FullName, TechnologicalDataBlockData.FullName });

					if (countObjectHandled == 0)
					{
						this.BlockInterfaceFeedback.LogMessage("MsgNoRelevantObjects", null, messageCell);
					}
				}
			}

			return Handled;
		}

		/// <summary>
		/// Checks whether downloading start values to the PLC command can be called and updates its state
		/// </summary>
		private bool WriteAllStartValueToActualValueUpdateUI(ICommand command, ICommandUIUpdate updateUI)
		{
			updateUI.Enabled = false;

			if (!this.IsOnlineModificationAllowed(command))
			{
				return true;
			}

			IDeclaration decl = this.GetDeclaration(StandardCommandTarget.GetContextCoreObject(command.ContextObject));
			if (decl != null &&
				CanWriteToActualValues(decl))
			{
				IValuePartManager mngr = decl.ValueAccess;
				updateUI.Enabled = mngr.CanProvideOnlineBinary();
			}

			return true;
		}

		/// <summary>
		/// Downloads the start values to the PLC (using messageCell)
		/// </summary>
		private CommandResult WriteAllStartValueToActualValue(ICommand command)
		{
			ICoreObject block = StandardCommandTarget.GetContextCoreObject(command.ContextObject);
			IActualValuesLoader avLoader = InterfaceModelHelper.GetBlockInterfaceInternal(block).GetService<IActualValuesLoader>();
			if (avLoader.LoadAllStartValuesToActualValues(askForConfirmation: true).ErrorCode == ActualValuesLoadErrors.Ok)
			{
				return Handled;
			}
			return NotHandled;
		}

		/// <summary>
		/// Downloads the start values to the PLC (returning the load details)
		/// </summary>
		private CommandResult WriteAllStartValueToActualValueOpns(ICommand command)
		{
			ICoreObject block = StandardCommandTarget.GetContextCoreObject(command.ContextObject);
			IActualValuesLoader avLoader = InterfaceModelHelper.GetBlockInterfaceInternal(block).GetService<IActualValuesLoader>();
			ActualValuesLoadDetails details = avLoader.LoadAllStartValuesToActualValues(askForConfirmation: false);

			return CommandResults.Handled(details);
		}

		/// <summary>
		/// Checks whether mass downloading start values to the PLC command can be called and updates its UI state
		/// </summary>
		private bool WriteAllStartValueToActualValueMassOpUpdateUI(ICommand command, ICommandUIUpdate updateUI)
		{
			updateUI.Enabled = this.IsOnlineModificationAllowed(command) && IsPnvOnlineMassOpEnabled(command, true);
			CheckIfHSystemSecondaryPLC(command, updateUI, false);

			return true;
		}

		/// <summary>
		/// Downloads the start values to the PLC for mulitple objects (mass operation)
		/// </summary>
		private CommandResult WriteAllStartValueToActualValueMassOp(ICommand command)
		{
			if (command.CommandObjects != null && command.CommandObjects.Count > 0)
			{
				IMessageCell messageCell = this.BlockInterfaceFeedback.LogMessageBox("MsgOverwriteOnlineValuesWithStartValues", "MsgOverwriteOnlineValuesWithStartValues_Title");
				if (messageCell.ConfirmationResult == FeedbackService.ConfirmationResult.Yes)
				{
					messageCell = this.BlockInterfaceFeedback.LogMessage("MsgTransferStartValuesToActualValues");
					int countObjectHandled = WriteOnlineBinariesPerTarget(
											command,
											messageCell,
											"MsgTransferStartValuesToActualValuesCompleted",
											delegate (IDeclaration decl, IMessageCell pCell)
											{
												IValuePartManager mngr = decl.ValueAccess;

												if (!mngr.CanProvideOnlineBinary())
												{
													this.BlockInterfaceFeedback.LogMessage("MsgTransferValuesToActualValuesNotPossible",
																						   new string[] { decl.Name }, pCell);
													return null;
												}

												OnlineBinary result = mngr.GetOnlineBinary();

												// A null binary is logged here and then returned;
												// the caller drops null binaries, so the block is
												// not written.
												if (result == null)
												{
													this.BlockInterfaceFeedback.LogMessage("MsgTransferValuesToActualValuesNotPossible",
																					  new string[] { decl.Name }, pCell);
												}

												return result;
											},
											new string[] { DataBlockData.FullName, TechnologicalDataBlockData.FullName });

					if (countObjectHandled == 0)
					{
						this.BlockInterfaceFeedback.LogMessage("MsgNoRelevantObjects", null, messageCell);
					}
				}
			}

			return Handled;
		}

		/// <summary>
		/// Service retrieval
		/// </summary>
		public override Object GetService(Type serviceType)
		{
			if (serviceType == typeof(IAcpMappingProvider))
			{
				// Access-control mapping is supplied only for IAcpMappingProvider; every other
				// service request goes to the base class.
				return AcpMappingProviderFactory.Create(GetAcpOperationInfo);
			}

			return base.GetService(serviceType);
		}

		/// <summary>
		/// Retrieves a declaration for a given command
		/// </summary>
		/// <param name="command">Command to retrieve the declaration for</param>
		/// <returns>Declaration object or null if no declaration is available</returns>
		private IDeclaration GetDeclaration(ICommand command)
		{
			ICoreObject selectedCoreObject = command.GetSelectedCoreObject();

			return GetDeclaration(selectedCoreObject);
		}

		/// <summary>
		/// Retrieves a declaration for a given core block
		/// </summary>
		/// <param name="coreBlock">Block to get the declaration for</param>
		/// <returns>Declaration for the block or null if no declaration is available</returns>
		private IDeclaration GetDeclaration(ICoreObject coreBlock)
		{
			if (coreBlock == null)
			{
				return null;
			}

			// special handling for loader: also accept compile unit as object
			if (coreBlock.IsExactTypeOf(CompileUnitData.TypeId))
			{
				coreBlock = coreBlock.GetParent();
			}

			IDeclaration decl;
			// TryGetTarget leaves decl null when the target was collected or never set, which the
			// next check treats as a cache miss.
			this.m_PrevDecl.TryGetTarget(out decl);

			// The cache is reused only while the held declaration is still alive and belongs to
			// the same core object; otherwise a fresh lookup replaces it. A weak reference is used
			// so this cache never keeps a declaration alive by itself.
			if (decl == null || !decl.IsAlive || coreBlock != decl.CoreObject)
			{
				decl = Utilities.GetDeclaration(coreBlock);
				this.m_PrevDecl.SetTarget(decl);
			}

			return decl;
		}

		/// <summary>
		/// Determines whether modification of online blocks is allowed according to access control settings
		/// </summary>
		private bool IsOnlineModificationAllowed(ICommand command)
		{
			IAccessCheck acccessCheck = this.GetAccessCheck(command);

			// With no access checker available, online modification is refused.
			return acccessCheck != null && acccessCheck.CheckFunctionRight(FunctionRight.Modifyonlineblock);
		}

		/// <summary>
		/// Retrieves the access checker
		/// </summary>
		/// <param name="command">Command to retrieve the access checker for</param>
		private IAccessCheck GetAccessCheck(ICommand command)
		{
			// The access checker is loaded once and cached. A failed load leaves the field null,
			// so loading is tried again on the next call.
			return this.m_AccessCheck ?? (this.m_AccessCheck = command.WorkingContext.DlcManager.Load("Siemens.Automation.Security.AccessControl.AccessCheck") as IAccessCheck);
		}

		/// <summary>
		/// Access to the feedback service
		/// </summary>
		private BlockInterfaceFeedback BlockInterfaceFeedback
		{
			get
			{
				return this.m_BlockInterfaceFeedback;
			}
		}

		/// <summary>
		/// Writes the online binaries to PLC for one specified target only.
		/// </summary>
		private static void WriteBinariesToActualValuesForMultipleDbs(
			ICoreObject controllerTarget,
			IDictionary<ICoreObject, OnlineBinary> dataToWrite,
			IMessageCell parentMessageCell)
		{
			// Writing needs an online controller object, so an offline target throws here instead
			// of returning quietly.
			ICoreObject ctrlTarget = GetOnlineControllerTarget(controllerTarget) ?? throw new BlockInterfaceException(controllerTarget.GetName() + ": could not get online controller target, perhaps not online");
			IOnlineDbValuesModifyer onlineBlockModificationService = (IOnlineDbValuesModifyer)controllerTarget.GetWorkingContext().DlcManager.Load("PlcLanguages.BlockLogic.OnlineBlockModificationService");
			onlineBlockModificationService.WriteActualValuesToDbMultiple(ctrlTarget, dataToWrite, parentMessageCell);
		}

		/// <summary>
		/// Deals with layout of multiple objects that we want to write online values for.
		/// </summary>
		private int WriteOnlineBinariesPerTarget(
			ICommand command,
			IMessageCell parentCell,
			string completedMessageId,
			Func<IDeclaration, IMessageCell, OnlineBinary> getBinary,
			string[] objectTypes = null)
		{
			int countObjectHandled = 0;

			if (command.CommandObjects != null && command.CommandObjects.Count > 0)
			{
				// determine all software objects of the targeted blocks in this command
				IDictionary<ICoreObject, IList<ICoreObject>> selection = InternalUtilities.GetSoftwareObjects(command.CommandObjects, objectTypes);
				if (!selection.IsNullOrEmpty())
				{
					foreach (KeyValuePair<ICoreObject, IList<ICoreObject>> targetEntry in selection)
					{
						IDictionary<ICoreObject, OnlineBinary> onlineBinariesMultipleDbs = new Dictionary<ICoreObject, OnlineBinary>();
						IMessageCell childMessageCell = this.BlockInterfaceFeedback.LogMessage("MsgScopeTarget", new string[] { targetEntry.Key.GetName() }, parentCell);

						// Targets that are offline are logged under their own child cell and
						// skipped. The completion message is not logged for them, because continue
						// jumps past it.
						if (!IsTargetOnline(IecplUtilities.GetTargetInfo(targetEntry.Key)))
						{
							this.BlockInterfaceFeedback.LogMessage("MsgTargetNotOnline", null, childMessageCell);
							continue;
						}

						foreach (ICoreObject entry in targetEntry.Value)
						{
							if (objectTypes == null || objectTypes.Contains(entry.GetObjectType().FullName))
							{
								IIECPLObject iECPLObject = IecplUtilities.GetIECPLObject(entry);
								if (iECPLObject.IsSupported())
								{
									IDeclaration decl = this.GetDeclaration(entry);
									if (decl != null)
									{
										// Objects are counted before the write check, so an object
										// that is refused or yields no binary still counts as
										// handled. The caller only logs "no relevant objects" when
										// nothing at all matched.
										countObjectHandled++;

										if (!CanWriteToActualValues(decl))
										{
											this.BlockInterfaceFeedback.LogMessage("MsgTransferValuesToActualValuesNotPossible", new string[] { decl.Name }, childMessageCell);
											continue;
										}

										OnlineBinary binary = getBinary(decl, childMessageCell);
										if (binary != null)
										{
											// Dictionary.Add throws on a duplicate key, so each
											// entry is expected to appear only once within one
											// target's list.
											onlineBinariesMultipleDbs.Add(entry, binary);
										}
									}
								}
							}
						}

						// All binaries for one target go out in a single write call. Nothing is
						// sent when every object was refused.
						if (onlineBinariesMultipleDbs.Count > 0)
						{
							WriteBinariesToActualValuesForMultipleDbs(targetEntry.Key, onlineBinariesMultipleDbs, childMessageCell);
						}

						this.BlockInterfaceFeedback.LogMessage(completedMessageId, new[] { targetEntry.Key.GetName() }, parentCell);
					}
				}
			}

			return countObjectHandled;
		}

		/// <summary>
		/// Get the online controller target
		/// </summary>
		/// <param name="controllerTarget">target</param>
		/// <returns>target from the online path</returns>
		private static ICoreObject GetOnlineControllerTarget(ICoreObject controllerTarget)
		{
			ISplOnlineService onlineUtils = controllerTarget.GetCommonService<ISplOnlineService>();
			TargetOnlineState onlineState = onlineUtils.GetOnlineState(controllerTarget);

			// Any state other than Online, including intermediate states, is treated as not
			// online.
			if (onlineState != TargetOnlineState.Online)
			{
				return null;
			}

			// If the target is already the online controller it is returned as is; otherwise the
			// online counterpart is fetched without opening a transaction.
			return onlineUtils.IsOnlineController(controllerTarget)
								? controllerTarget
								: onlineUtils.GetOnlineObject(controllerTarget, false, OnlineCreateMode.NoTransaction);
		}

		/// <summary>
		/// Checks if the target is online.
		/// </summary>
		private static bool IsTargetOnline(VELVOTROInfo plc)
		{
			// A missing target or an S7 environment counts as never online.
			if (plc == null || plc.Environment == TargetEnvironment.S7)
			{
				// probably coding template, which don't support online
				return false;
			}

			ISplOnlineService onlineUtils = plc.Services.Get<ISplOnlineService>();
			return onlineUtils.GetOnlineState(plc.ControllerTarget) == TargetOnlineState.Online;
		}

		/// <summary>
		/// Checks if the passed declarations can overwrite actual values
		/// </summary>
		/// <param name="declaration">Declaration to check</param>
		/// <param name="commandNeedsAdonisMemCopy">Performs mem-copy check if true</param>
		/// <returns>True if actual value overwrite is possible, false otherwise</returns>
		private static bool CanWriteToActualValues(IDeclaration declaration, bool commandNeedsAdonisMemCopy = true)
		{
			// General check whether the target can be online(CTO-36416) and the block is in Online scope (CTO-40095)
			if (!IsTargetOnline(declaration.PLC))
			{
				return false;
			}

			// The write paths need the declaration to be the offline scope; an online-scope
			// declaration is refused.
			if (!declaration.IsScopeOffline)
			{
				return false;
			}

			// Without offsets and offset storage there is no layout from which to build an online
			// binary.
			if (!declaration.HasOffsets ||
				!declaration.HasOffsetStorage)
			{
				return false;
			}

			if (!declaration.IsDB)
			{
				return false;
			}

			if (declaration.IsFailsafe)
			{
				return false;
			}

			if (declaration.IsSharedDB &&
				declaration.IsKnowHowProtected)
			{
				return false;
			}

			if (declaration.OnlyStoreInLoadMemory())
			{
				return false;
			}

			// CPU DBs are not systblocks but only partially settable by user requests
			// -> suppress any Write Action to them here (such actions lead to exceptions, ...)
			if (declaration.BlockLogicObject.IsCpuDb())
			{
				return false;
			}

			if (InstanceDBUtil.GetDataBlockTechnology(declaration.BlockLogicObject) == DataBlockTechnology.Engineering)
			{
				return false;
			}

			IOfflineOnlineStatus onlineStatus = declaration.CoreObject.GetService<IOfflineOnlineStatus>();
			if (onlineStatus == null || !onlineStatus.StatusDetails.IsStatusPossible)
			{
				return false;
			}

			// The setpoint write passes false and skips this check; snapshot and start-value
			// writes need the enhanced memcopy.
			if (commandNeedsAdonisMemCopy)
			{
				IMDDCache mddCache = declaration.GetMDD();

				if (!mddCache.SupportsEnhancedAdonisMemcopy)
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Converts the context object of a command into an associated core object
		/// </summary>
		internal static ICoreObject GetContextCoreObject(object contextObject)
		{
			// Lookup order is a direct core object, then an interface editor context, then a
			// service lookup; the first match wins.
			ICoreObject contextCoreObject = contextObject as ICoreObject;
			if (contextCoreObject != null)
			{
				return contextCoreObject;
			}

			InterfaceEditorContext contextEdit = contextObject as InterfaceEditorContext;
			if (contextEdit != null)
			{
				return contextEdit.Block;
			}

			ICoreObject blockCore;
			// If the context object is null the comparison yields null, not true, so null context
			// objects fall through to return null.
			if (contextObject?.TryGetService(out blockCore) == true)
			{
				return blockCore;
			}

			// no core object defined
			return null;
		}

		/// <summary>
		/// Determines the relevant targets for a given command
		/// </summary>
		/// <remarks>May return null</remarks>.
		private static IList<VELVOTROInfo> GetTargets(ICommand command)
		{
			IEnumerable<ICoreObject> objectsSelected = command.CommandObjects?.OfType<ICoreObject>();
			if (objectsSelected.IsNullOrEmpty())
			{
				return null;
			}

			List<VELVOTROInfo> targets = new List<VELVOTROInfo>();
			foreach (ICoreObject block in objectsSelected)
			{
				ITargetInfoContainer targetInfo = IecplUtilities.GetTargetInfo(block);

				// Targets are de-duplicated, so selecting several blocks of one controller yields
				// that controller once.
				if (targetInfo != null && !targets.Contains(targetInfo))
				{
					targets.Add(targetInfo);
				}
			}

			// An empty result is reported as null, never as an empty list; callers test for null.
			return targets.Count == 0 ? null : targets;
		}

		private static void CheckIfHSystemSecondaryPLC(ICommand command, ICommandUIUpdate updateUI, bool visible = true)
		{
			// hide the command in case we have selected only one H-system secondary PLC
			// disable it in case we have selected multiple H-system secondary PLC without the primary one

			IList<VELVOTROInfo> targets = GetTargets(command);
			if (targets == null)
			{
				return;
			}

			// Any secondary H-system controller in the selection disables the command. It is
			// hidden only when that controller is the sole target and visible is false.
			if (targets.Any(plc => plc.HSystem == HSystem.Secondary))
			{
				updateUI.Enabled = false;

				// set visibility to false only if we have selected only the H-system secondary PLC
				if (targets.Count == 1)
				{
					// With the default visible = true this line keeps the command shown; only
					// callers passing false actually hide it.
					updateUI.Visible = visible;
				}
			}
		}

		/// <summary>
		/// Method which determines the availability of mass operations for online PNVs
		/// </summary>
		private static bool IsPnvOnlineMassOpEnabled(ICommand command, bool disabledForClassic = false)
		{
			IList<VELVOTROInfo> targets = GetTargets(command);
			// The Count == 0 test is redundant given GetTargets, but it guards against an empty
			// list anyway.
			if (targets == null || targets.Count == 0)
			{
				return false;
			}

			if (!IsPnvMassOpEnabled(command))
			{
				return false;
			}

			foreach (VELVOTROInfo target in targets)
			{
				if (!IsTargetOnline(target))
				{
					return false;
				}

				// Classic controllers are excluded only when the caller asks for it; the write
				// commands pass true, the snapshot read does not.
				if (disabledForClassic && target.IsClassicPLC)
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Method which determines the availability of PNVs
		/// </summary>
		private static bool IsPnvMassOpEnabled(ICommand command)
		{
			if (command.CommandObjects.IsNullOrEmpty())
			{
				return false;
			}

			foreach (object objectSelected in command.CommandObjects)
			{
				ICoreObject blockselected = objectSelected as ICoreObject;
				ITargetInfoContainer plc = blockselected != null ? IecplUtilities.GetTargetInfo(blockselected) : null;

				// no PNVs in this context
				if (plc == null)
				{
					return false;
				}

				// command disabled for online
				if (plc.IsOnline)
				{
					return false;
				}

				// command disabled for read-only
				if (plc.IsReadonly)
				{
					return false;
				}

				// allow folder except shared, common and system DB folders and all downwards
				if (blockselected.IsFolder())
				{
					if (blockselected is IBrowsable browsable)
					{
						string browsableType = browsable.GetBrowsableType().TypeName;

						// Only these folder types pass, matched by type-name suffix. Every other
						// folder, including shared, common and system DB folders, disables the
						// command.
						if (browsableType.EndsWith(".ProgramBlocksFolder") ||
							browsableType.EndsWith(".ProgramBlocksFolder.Subfolder") ||
							browsableType.EndsWith(".TechnologicalParamFolder") ||
							browsableType.EndsWith(".SystemBlocksFolder"))
						{
							continue;
						}
					}

					return false;
				}

				// CTO-36416 do not allow shared, common DB and system DB
				if (!(blockselected.IsControllerTarget() ||
					blockselected.IsTypeOf(DataBlockData.FullName) ||
					blockselected.IsTypeOf(TechnologicalDataBlockData.FullName)))
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Do command on mulitple objects (mass operation)
		/// </summary>
		/// <param name="command">context information and command ID</param>
		/// <param name="parentCell">UI cell for log messages</param>
		/// <param name="massOp">delegate performing a single operation</param>
		/// <param name="completedMessageId">message id of the message shown for completion of a sub identity</param>
		/// <param name="objectTypes">object types supported by the command</param>
		/// <param name="checkOnline">perform online check per target</param>
		/// <returns>number of handled objects</returns>
		private int DoCommandMassOp(ICommand command,
									IMessageCell parentCell,
									string completedMessageId,
									Func<IDeclaration, IMessageCell, bool> massOp,
									string[] objectTypes = null,
									bool checkOnline = false)
		{
			int countObjectHandled = 0;

			if (command.CommandObjects != null && command.CommandObjects.Count > 0)
			{
				// determine all software objects of the targeted blocks in this command
				IDictionary<ICoreObject, IList<ICoreObject>> selection = InternalUtilities.GetSoftwareObjects(command.CommandObjects, objectTypes);
				if (!selection.IsNullOrEmpty())
				{
					foreach (KeyValuePair<ICoreObject, IList<ICoreObject>> targetEntry in selection)
					{
						IMessageCell messageCell = this.BlockInterfaceFeedback.LogMessage("MsgScopeTarget", new[] { targetEntry.Key.GetName() }, parentCell);
						if (checkOnline && !IsTargetOnline(IecplUtilities.GetTargetInfo(targetEntry.Key)))
						{
							this.BlockInterfaceFeedback.LogMessage("MsgTargetNotOnline", null, messageCell);
							continue;
						}

						int countSuccess = 0;
						int countFailed = 0;
						foreach (ICoreObject entry in targetEntry.Value)
						{
							if (objectTypes == null || objectTypes.Contains(entry.GetObjectType().FullName))
							{
								IIECPLObject iECPLObject = IecplUtilities.GetIECPLObject(entry);
								if (iECPLObject.IsSupported())
								{
									IDeclaration decl = this.GetDeclaration(entry);
									if (decl != null)
									{
										if (massOp(decl, messageCell))
										{
											countSuccess++;
											command.AddMultiuserAutomarkObject(entry);
										}
										else
										{
											countFailed++;
										}

										// Every declaration tried is counted here, whether it
										// succeeded or failed, and this total is what the method
										// returns.
										countObjectHandled++;
									}
								}
							}
						}

						// An empty completedMessageId suppresses the per-target completion
						// message.
						if (!string.IsNullOrEmpty(completedMessageId))
						{
							// The completion message gets three arguments: the target name, the
							// success count and the failure count. For example, 3 blocks with 1
							// failure gives name, "2", "1".
							this.BlockInterfaceFeedback.LogMessage(completedMessageId, new[] { targetEntry.Key.GetName(), countSuccess.ToString(), countFailed.ToString() }, parentCell);
						}

					}
				}
			}

			return countObjectHandled;
		}

		private IEnumerable<AcpOperationInfo> GetAcpOperationInfo(ICommand command)
		{
			string commandId = command.CommandID;
			if (IsCommandIdSupportAcpOperation(commandId))
			{
				// When the context object yields no core object, the first command object stands
				// in as the access object; this indexes CommandObjects directly, so it assumes
				// that list is non-empty whenever the context is empty.
				object accessObject = GetContextCoreObject(command.ContextObject) ?? command.CommandObjects[0];
				AcpRootObject acpRoot = AcpRootObjectHelper.GetFromDomainObject(accessObject);

				// A command may need both operations. The snapshot-read commands are grouped with
				// the online-value ones, so reading a snapshot needs ModifyOnlineValues rights.
				if (IsCommandIdUsedToModify(commandId))
				{
					AcpOperation acpMethod = new AcpOperation("Modify");
					yield return new AcpOperationInfo(acpRoot, acpMethod);
				}

				if (IsCommandUsedToModifyOnlineValues(commandId))
				{
					AcpOperation modifyOnlineValue = new AcpOperation("ModifyOnlineValues");
					yield return new AcpOperationInfo(acpRoot, modifyOnlineValue);
				}
			}
		}

		private static bool IsCommandIdSupportAcpOperation(string commandId)
		{
			// Commands missing from this list, such as setpoint writes and the Opns variants,
			// yield no access operations at all.
			return commandId == CopyAllSnapshotValueToStartValueCommandID
				|| commandId == CopyAllSnapshotValueToStartValueMassOpCommandID
				|| commandId == CopySetPointSnapshotValueToStartValueMassOpCommandID
				|| commandId == CopyRetainSnapshotValueToStartValueMassOpCommandID
				|| commandId == ResetAllValuesToDefaultsCommandID
				|| commandId == WriteAllSnapshotValueToActualValueCommandID
				|| commandId == WriteAllSnapshotValueToActualValueMassOpCommandID
				|| commandId == WriteAllStartValueToActualValueMassOpCommandID
				|| commandId == WriteAllStartValueToActualValueCommandID
				|| commandId == c_GetSnapshotCommandID
				|| commandId == c_GetSnapshotMassOpCommandID;
		}

		private bool IsCommandIdUsedToModify(string commandId)
		{
			return commandId == CopyAllSnapshotValueToStartValueCommandID
				|| commandId == CopyAllSnapshotValueToStartValueMassOpCommandID
				|| commandId == CopySetPointSnapshotValueToStartValueMassOpCommandID
				|| commandId == CopyRetainSnapshotValueToStartValueMassOpCommandID
				|| commandId == ResetAllValuesToDefaultsCommandID;
		}

		private bool IsCommandUsedToModifyOnlineValues(string commandId)
		{
			return commandId == WriteAllSnapshotValueToActualValueCommandID
				|| commandId == WriteAllSnapshotValueToActualValueMassOpCommandID
				|| commandId == WriteAllStartValueToActualValueMassOpCommandID
				|| commandId == WriteAllStartValueToActualValueCommandID
				|| commandId == c_GetSnapshotCommandID
				|| commandId == c_GetSnapshotMassOpCommandID;
		}
	}
}
