/*
 * Shows the force-status table in a grid and passes device and force-job events on to the grid's
 * actions. GetRootItems is the entry point: when the context object changes, it clears the old
 * view and calls InitView, which loads and opens the table, links it to this view and signs in to
 * events. GetRootItems then refreshes the online and force-capability state and gives the grid a
 * collection view of the table's lines. The connection and force-job callbacks refresh line
 * monitoring and toolbar state, and ClearVarTableView and Dispose make later callbacks do nothing.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices;
using Siemens.Automation.FrameApplication;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.PLDomain.Language;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Controls.Grid;
using Siemens.Welrator.Lang.Model.Debugging;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;
using Siemens.Welrator.PlcLanguages.VatService.Jobs;
using Siemens.Welrator.PlcLanguages.VatService.Translation;

namespace Siemens.Welrator.PlcLanguages.VatService.Views
{
	internal class VarTableViewForceStatus : VarTableViewForceExtension
	{
		#region Constructors
		public VarTableViewForceStatus()
		{
		}
		#endregion

		#region Implementation of IForceView
		/// <summary>
		/// Returns 1 when the device can run a force job, 0 when it cannot or there is no device,
		/// and 2 when no table is loaded; the next two methods use the same three values.
		/// </summary>
		public long CanPLCForce()
		{
			if (Table != null)
			{
				if (Table.Device != null && Table.Device.CanJob(VarJobBase.GetDebugJobType(VatJob.ForceOperation)))
				{
					return 1L;
				}
				return 0L;
			}
			return 2L;
		}

		public long IsPLCOnline()
		{
			if (Table != null)
			{
				if (Table.Device != null && Table.Device.IsConnected())
				{
					return 1L;
				}
				return 0L;
			}
			return 2L;
		}

		public long PLCCanForceNoAddressForced()
		{
			if (Table != null)
			{
				// Adds the condition that the table is not already forcing, so a device that can
				// force but already has forced addresses gives 0.
				if (Table.Device != null && Table.Device.CanJob(VarJobBase.GetDebugJobType(VatJob.ForceOperation)) && !Table.IsForcing)
				{
					return 1L;
				}
				return 0L;
			}
			return 2L;
		}
		#endregion

		#region Methods
		internal void UpdateVarTableForceView()
		{
			// Refresh the whole view (all visible lines)
			Table.SetClientArea(0, Table.VarLineCollection.Count);
			UpdateGridComplete();
		}
		#endregion

		#region Implementation of IDomainGridView 
		public override IDlc Clone(IWorkingContext workingContext)
		{
			return null;
		}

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
			// Held true only while the view is being set up here, and reset on each return after
			// this point.
			IsCurrentlyInitialized = true;
			ICoreObject iCoreObject = ((ICoreObject)context).GetTarget();
			// This is a reference comparison, so a request for the same target object keeps the
			// current table and skips reinitialising.
			if ((object)iCoreObject != ContextObject)
			{
				ClearVarTableView();
				InitView(iCoreObject, policy, collContext);
			}
			// With no table there is nothing to show, so the flag is cleared and the grid gets no
			// items.
			if (Table == null)
			{
				IsCurrentlyInitialized = false;
				return null;
			}
			GridActionHandler.InvokeAction("IsPLCOnline");
			// Whether the PLC can force with no forced address is asked only while the table is
			// not forcing.
			if (!Table.IsForcing)
			{
				GridActionHandler.InvokeAction("PLCCanForceNoAddressForced");
			}
			GridActionHandler.InvokeGridAction("UpdateToolbar");
			IsCurrentlyInitialized = false;
			// The grid gets the table's lines through a collection view, as the other table views give them.
			return ((VarLineCollection)Table.VarLineCollection).CreateVarLineCollectionView();
		}

		public override void InitView(ICoreObject context, string policy, IDomainGridObjectCollectionContext collContext)
		{
			// Does nothing while a table is loaded; GetRootItems clears the view first, so a
			// context change still reaches the code below.
			if (Table != null)
			{
				return;
			}

			// Force starts disabled and force-delete enabled for this view.
			ForceEnabled = false;
			ForceDeleteEnabled = true;
			// Register and set the datacontext
			base.InitView(context, policy, collContext);

			// load DataCollection
			Table = (VarTableForceStatus) Service.GetForceStatusTable(context);

			// Manage debug events
			if (!Table.IsInitializedCompletely)
			{
				Table.Open();
			}

			// Must set after Open()
			Table.VarTableView = this;

			InitializeColumnSettings();

			SignInEvents();

			// initial synchronized with engineering
			if (Table.Device != null && !Table.Device.IsConnected())
			{
				GridActionHandler.InvokeGridAction("EditorFrameOffline");
			}
		}

		public override void ClearVarTableView()
		{
			// Delete context
			ContextObject = null;
			Policy = null;
			CollContext = null;
			// The handler is removed before the table is dropped, so a frame close cannot reach a
			// cleared view.
			IsClosing = false;

			// Remove event handler
			if (DomainGrid != null && DomainGrid.ViewFrame != null)
			{
				DomainGrid.ViewFrame.Closed -= OnViewFrameClosed;
			}
			// Remove DataCollection
			if (Table != null)
			{
				// Events are signed out before the back-link and the table are nulled, so no event
				// arrives with Table null.
				SignOutEvents();
				Table.VarTableView = null;
				Table = null;
			}
		}
		#endregion

		#region User Settings
		public override void UpdateLayoutSettings(List<string> changedColumns)
		{
		}

		public override void ServiceInitColWidth()
		{
		}

		public override void InitializeColumnSettings()
		{
		}
		#endregion

		#region IVarTableView interfaces

		/// <summary>
		/// Only ForceWindow.ForceDelete is answered, and its answer comes from CanForceDelete; a
		/// null argument or any other command gives false.
		/// </summary>
		public override object CanDisplayCommand(string CommandID, ICommandUIUpdate updateUI)
		{
			if (CommandID == null)
			{
				return false;
			}
			if (updateUI == null)
			{
				return false;
			}
			if (CommandID == "ForceWindow.ForceDelete")
			{
				return CanForceDelete();
			}
			return false;
		}

		public override void OnConnectionStateChangeOnline(object resultObject, DeviceResultArgs resultArgs)
		{
			if (IsClosing || IsDisposed)
			{
				return;
			}

			// The frame is switched online before the base handler runs, and the toolbar is
			// refreshed after it, so the toolbar reflects the new state.
			GridActionHandler.InvokeGridAction("EditorFrameOnline");
			base.OnConnectionStateChangeOnline(resultObject, resultArgs);
			GridActionHandler.InvokeGridAction("UpdateToolbar");
			
		}

		public override void OnConnectionStateChangeOffline(object resultObject, DeviceResultArgs resultArgs)
		{
			if (IsClosing || IsDisposed)
			{
				return;
			}
			base.OnConnectionStateChangeOffline(resultObject, resultArgs);
			GridActionHandler.InvokeGridAction("EditorFrameOffline");
			GridActionHandler.InvokeGridAction("UpdateToolbar");
		}

		public override void OnForceJobResult(VarForceJob job, JobResultArgs varJobResultArgs)
		{
			if (IsClosing || IsDisposed)
			{
				return;
			}
			if (job == null)
			{
				return;
			}
			int oldLineCount = 0;
			switch (varJobResultArgs.Result)
			{
			case JobResult.Done:
				// A recreated job pushes each line's current force JobValue into monitoring and
				// marks the line updated.
				if (job.IsRecreatedForceJob)
				{
					for (int i = 0; i < job.VarValues.Count; i++)
					{
						object varValue = job.VarValues[i];
						if (!(varValue is VarLine varLine))
						{
							continue;
						}
						varLine.VarLineView.DoUpdatedLineChange();
						varLine.VarLineView.DoMonitorThroughForcenChange(varLine.ForceValue.JobValue);
					}
				}
				else if (job.IsReplaced && job.OldLineList != null)
				{
					// For a replaced job, old lines whose force value is unchecked get their
					// monitoring value cleared before the forced lines are refreshed.
					oldLineCount = job.OldLineList.Count;
					for (int j = 0; j < oldLineCount; j++)
					{
						if (!((VarLine)job.OldLineList[j] is VarLine varLine2) || varLine2.ForceValue == null || varLine2.ForceValue.Checked)
						{
							continue;
						}
						varLine2.VarLineView.DoMonitorThroughForcenChange(string.Empty);
					}
					UpdateForceStateForcedLines(job);
				}
				else
				{
					UpdateForceStateForcedLines(job);
				}
				GridActionHandler.InvokeAction("PLCCanForceNoAddressForced");
				GridActionHandler.InvokeGridAction("UpdateToolbar");
				break;
			case JobResult.Deleted:
				// Only a removed job clears monitoring on its old lines, skipping lines that are
				// being deleted or are disposed; the force-delete button and toolbar are refreshed
				// in every Deleted case.
				if (job.IsJobRemoved)
				{
					if (job != null && job.OldLineList != null)
					{
						oldLineCount = job.OldLineList.Count;
						for (int k = 0; k < oldLineCount; k++)
						{
							if ((VarLine)job.OldLineList[k] is VarLine varLine3 && !varLine3.IsDeleting && !varLine3.IsDisposed)
							{
								varLine3.VarLineView.DoMonitorThroughForcenChange(string.Empty);
							}
						}
					}
					GridActionHandler.InvokeAction("PLCCanForceNoAddressForced");
				}
				EnableForceDeleteButton();
				GridActionHandler.InvokeGridAction("UpdateToolbar");
				break;
			case JobResult.Error:
				if (varJobResultArgs.ErrorMessage != null)
				{
					switch (varJobResultArgs.ErrorMessage.MessageNumber)
					{
					case 255:
					case 274:
						// not configured
						GridActionHandler.InvokeGridAction("ForcenWithoutHWConfig");
						break;
					default:
						if (varJobResultArgs.ErrorMessage.ChildrenMessage != null && varJobResultArgs.ErrorMessage.ChildrenMessage.Count > 0)
						{
							foreach (IMessageCell item in varJobResultArgs.ErrorMessage.ChildrenMessage)
							{
								switch (item.MessageNumber)
								{
								case 53348:
									// ... not possible because no hardware configuration is loaded in the target system.
									GridActionHandler.InvokeGridAction("ForcenWithoutHWConfig");
									break;
								case 53412:
								case 53415:
								case 53416:
								case 53422:
									// Install shows the "no forcing" notice and moves on to the
									// next child message; Remove leaves the switch to show the "no
									// delete forcing" notice; any other action skips the message.
									switch (ForceAction)
									{
									case Action.Install:
										GridActionHandler.InvokeGridAction("SetForcenAlreadyEstablishedNoForcing");
										continue;
									case Action.Remove:
										break;
									default:
										continue;
									}
									GridActionHandler.InvokeGridAction("SetForcenAlreadyEstablishedNoDelForcing");
									break;
								}
							}
						}
						break;
					}
				}
				GridActionHandler.InvokeGridAction("UpdateToolbar");
				break;
			}
			// Runs after every result kind, including errors, so all visible lines show the
			// current force state.
			UpdateForceStateAllVisibleLines();
		}

		public override void UpdateForceStateForcedLines(VarJob job)
		{
			if (job == null)
			{
				return;
			}
			int count = job.VarValues.Count;
			for (int i = 0; i < count; i++)
			{
				VarLine varLine = (VarLine)job.VarValues[i];
				// Until the job's first run has finished, every line is updated; after that, only
				// lines whose change counter moved are updated.
				if (varLine.ForceValue.HasChangeCounterChanged || !job.FirstRunFinished)
				{
					varLine.VarLineView.DoMonitorThroughForcenChange(varLine.ForceValue.JobValue);
				}
			}
		}

		#endregion

		#region Implementation of IDisposable
		public override void Dispose(bool cleanManagedResources)
		{
			try
			{
				// IsDisposed is set before the base cleanup, so callbacks that arrive during or
				// after disposal return early; the finally block still runs the base cleanup.
				IsDisposed = true;
			}
			finally
			{
				base.Dispose(cleanManagedResources);
			}
		}
		#endregion
	}
}
