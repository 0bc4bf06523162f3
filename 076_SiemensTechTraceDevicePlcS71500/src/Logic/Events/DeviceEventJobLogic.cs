/*
 * Runs a TODiagnostics debug job alongside a PLC trace job and loads the event buffer it returns
 * into the online trace record. InstallJob creates and installs the job. DetachJob disposes it but
 * keeps its id, and AttachToJob only stores an id, so EnsureDebugEventJobCreated can later rebuild
 * the job from that id. StartReading clears the old events, shows a modal progress dialog on a
 * task from the thread helper and asks the job to read. Results come back through
 * JobResultAsyncHandler, which parses the buffer, sets the record's event state and closes the
 * dialog. The cancelled and complete flags are shared by the dialog task, its continuation and the
 * result handler.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainObject;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.UI.Controls;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.Tech.TODiagnostics.BusinessLogic;
using Siemens.TechTrace.Device.Plc;
using Siemens.TechTrace.Device.Plc.Common;
using Siemens.TechTrace.Device.Plc.CultureVariant;
using Siemens.TechTrace.Device.Plc.S71500.Configuration;
using Siemens.TechTrace.Device.Plc.S71500.Helper;
using Siemens.TechTrace.Editor.Interfaces.Base.Core;
using Siemens.TechTrace.Editor.Interfaces.TraceManagement;
using Siemens.TechTrace.Editor.Interfaces.Presentation;
using Siemens.TechTrace.Editor.Common;
using Siemens.TechTrace.Editor.Common.Threading;

namespace Siemens.TechTrace.Device.Plc.S71500.Logic.Events
{
	internal class DeviceEventJobLogic : IDeviceEventJobLogic, IDisposable
	{
		private readonly IDebugDevice m_DebugDevice;
		private readonly IDeviceFeedbackHelper m_DeviceFeedbackHelper;

		// Do not use IDeviceEventsLogic as back reference. Dispositioning may not be complete here!
		private readonly Func<bool> m_TraceJobRemover;

		private readonly ITraceRecord m_TraceOnlineRecord;
		/// <summary>
		/// The same object as m_TraceOnlineRecord, seen through its event interface; the
		/// constructor cast throws if the record does not implement it.
		/// </summary>
		private readonly ITraceRecordEvent m_TraceOnlineRecordEvent;
		private readonly ICoreObject m_DeviceCoreObject;
		private readonly IWorkingContext m_WorkingContext;

		private readonly IThreadHelper m_ThreadHelper;
		private readonly IToDiagnosticsBufferReader m_ToDiagnosticsBufferReader;
		private readonly IEventStatisticsHelper m_EventStatisticsHelper;

		private IFeedbackService m_FeedbackService;
		private IDebugTODiagnosticsJob m_DebugToDiagnosticsJob;
		private IConnectionService m_ConnectionService;

		/// <summary>
		/// Re-entrancy guard: it is true only while EnsureDebugEventJobCreated is rebuilding the
		/// job.
		/// </summary>
		private bool m_ToJobRecreating;
		/// <summary>
		/// Id of a job that has no live object, set by DetachJob or AttachToJob; zero means there
		/// is nothing to rebuild.
		/// </summary>
		private uint m_DebugToDiagnosticsJobRid;
		private ProgressBox m_EventDataUploadProgressBox;
		private Task m_EventDataUploadProgressTask;
		/// <summary>
		/// Set when the progress dialog returns Cancel; checked by the buffer handler and by the
		/// dialog continuation.
		/// </summary>
		private bool m_IsReadingCancelled;
		/// <summary>
		/// Set once a buffer has been parsed, so the dialog continuation does not abort a read that
		/// already finished.
		/// </summary>
		private bool m_IsReadingComplete;

		/// <summary>
		/// Uses the live job's id when the job exposes IDebugJobId, otherwise falls back to the
		/// stored id.
		/// </summary>
		private uint JobRid
		{
			get
			{
				// Just return from the first type in the hierarchy which supports the jobrid
				if (m_DebugToDiagnosticsJob as IDebugJobId is IDebugJobId jobId)
				{
					return jobId.JobRid;
				}
				return m_DebugToDiagnosticsJobRid;
			}
		}

		/// <summary>
		/// Only a task that was started and has not finished counts, so a task that was created but
		/// not yet started is not treated as an upload in progress.
		/// </summary>
		private bool IsEventDataUploadInProgress => m_EventDataUploadProgressTask?.Status is TaskStatus.WaitingToRun or TaskStatus.Running;

		/// <summary>
		/// Activation time of the trace record whose events were last read to completion; the Unix
		/// start value means no completed read to reuse.
		/// </summary>
		private DateTime m_EventJobActivationTime = TraceTime.UnixStartTimeUTC;

		/// <summary>
		/// Loads the feedback service on first use and caches it in m_FeedbackService.
		/// </summary>
		private IFeedbackService FeedbackService => m_FeedbackService
			?? (m_FeedbackService = BusinessLogicHelper.LoadDlc<IFeedbackService>(m_WorkingContext.DlcManager, "Siemens.Automation.CommonServices.FeedbackService", true));

		public DeviceEventJobLogic(IWorkingContext workingContext, IDebugDevice debugDevice, ITraceRecord traceOnlineRecord,
			IBaseConfigurationContainer configuration, Func<bool> traceJobRemover)
		{
			m_DebugDevice = debugDevice;
			m_TraceJobRemover = traceJobRemover;
			m_DeviceFeedbackHelper = DeviceFeedbackHelper.Instance;

			m_TraceOnlineRecord = traceOnlineRecord;
			m_TraceOnlineRecordEvent = (ITraceRecordEvent)traceOnlineRecord;
			m_DeviceCoreObject = configuration.DeviceCoreObject;
			m_WorkingContext = workingContext;
			m_ThreadHelper = ThreadHelper.Instance;

			// Loaded here and unloaded in Dispose, which also nulls the field so the unload
			// happens once.
			m_ConnectionService = BusinessLogicHelper.LoadDlc<IConnectionService>(workingContext.DlcManager, "Siemens.Automation.DomainServices.ConnectionService", false);
			m_EventStatisticsHelper = new EventStatisticsHelper(m_TraceOnlineRecordEvent.EventStatistics);
			m_ToDiagnosticsBufferReader = new ToDiagnosticsBufferReader(m_TraceOnlineRecordEvent, m_DeviceCoreObject, workingContext, m_EventStatisticsHelper);
		}

		/// <summary>
		/// Throws on a null trace job; if the device cannot create a TODiagnostics job, nothing is
		/// installed and m_DebugToDiagnosticsJob stays null. The result handler is attached before
		/// Install is called.
		/// </summary>
		public void InstallJob(IDebugJob debugTraceJob)
		{
			ExceptionHelper.ThrowIfNull(debugTraceJob, nameof(debugTraceJob));

			if (TryCreateToDiagnosticJob(out IDebugTODiagnosticsJob debugToDiagnosticsJob))
			{
				m_DebugToDiagnosticsJob = debugToDiagnosticsJob;
				m_DebugToDiagnosticsJob.AssociateWith(debugTraceJob);
				m_DebugToDiagnosticsJob.JobResultAsync += JobResultAsyncHandler;
				m_DebugToDiagnosticsJob.Install();
			}
		}

		/// <summary>
		/// Returns whether a live job exists afterwards. Example: DetachJob stored id 7, so this
		/// call creates a job, and if Recreate(7) succeeds the job is kept and the stored id is
		/// reset to 0, so JobRid then reads the live job's id.
		/// </summary>
		public bool EnsureDebugEventJobCreated(IDebugJob debugTraceJob)
		{
			// If ToDiagnostics job already exists, don't recreate
			// If ToDiagnostics job has never been installed or jobRid was removed explicitly, don't recreate
			// If ToDiagnostics job is being recreated (re-entrant), don't recreate
			if (m_DebugToDiagnosticsJob is not null || m_DebugToDiagnosticsJobRid == 0 || m_ToJobRecreating)
			{
				return m_DebugToDiagnosticsJob is not null;
			}

			m_ToJobRecreating = true;
			try
			{
				if (TryCreateToDiagnosticJob(out IDebugTODiagnosticsJob debugToDiagnosticsJob))
				{
					debugToDiagnosticsJob.AssociateWith(debugTraceJob);
					// When Recreate fails, the new job object is disposed and the stored id is
					// kept, so a later call can try again.
					if (debugToDiagnosticsJob.Recreate(m_DebugToDiagnosticsJobRid))
					{
						m_DebugToDiagnosticsJob = debugToDiagnosticsJob;
						m_DebugToDiagnosticsJob.JobResultAsync += JobResultAsyncHandler;
						m_DebugToDiagnosticsJobRid = 0;
					}
					else
					{
						debugToDiagnosticsJob.Dispose();
					}
				}
			}
			finally
			{
				m_ToJobRecreating = false;
			}

			return m_DebugToDiagnosticsJob is not null;
		}

		public void AttachToJob(uint jobRid)
		{
			// We aren't attached to an actual trace job here, so we can just store the jobRid and let
			// EnsureDebugEventJobCreated reattach if needed
			m_DebugToDiagnosticsJobRid = jobRid;
		}

		/// <summary>
		/// The order matters: the dialog is closed and reading aborted first, then the handler is
		/// detached, and the id is saved before Dispose so the job can be rebuilt later.
		/// </summary>
		public void DetachJob()
		{
			if (m_DebugToDiagnosticsJob is not null)
			{
				// Ensure any upload is stopped, otherwise the JobResultAsyncHandler callback may throw an exception at some
				// inconvenient time
				if (IsEventDataUploadInProgress)
				{
					CloseEventDataUploadProgress();
					m_DebugToDiagnosticsJob.AbortReading();
				}
				StopReading();

				m_DebugToDiagnosticsJob.JobResultAsync -= JobResultAsyncHandler;
				// Read while the job is still live, so JobRid returns the live job's id rather
				// than the old stored one.
				m_DebugToDiagnosticsJobRid = JobRid;
				m_DebugToDiagnosticsJob.Dispose();
				m_DebugToDiagnosticsJob = null;
			}
		}

		public void RemoveJob()
		{
			// The job is removed only when its state has the Deactivated flag; in any other state,
			// or with no job, nothing happens.
			if (m_DebugToDiagnosticsJob?.JobState.HasFlag(JobState.Deactivated) == true)
			{
				m_DebugToDiagnosticsJob.Remove();
			}
		}

		/// <summary>
		/// Does nothing while the dialog task runs. Otherwise it stops any current read and reads
		/// again unless the events of this same activation were already read to completion.
		/// Example: same activation time and state Completed means no read.
		/// </summary>
		public void StartReading()
		{
			if (IsEventDataUploadInProgress)
			{
				return;
			}

			StopReading();
			if (m_DebugToDiagnosticsJob is not null)
			{
				if (m_EventJobActivationTime != m_TraceOnlineRecord.ActivationTime
					|| m_TraceOnlineRecordEvent.EventState != EventState.Completed)
				{
					SetEventState(EventState.Reading);
					m_IsReadingComplete = false;
					m_IsReadingCancelled = false;
					// Events are cleared and a new dialog is shown only when there is no progress
					// task or the previous one has completed.
					if (m_EventDataUploadProgressTask is null || m_EventDataUploadProgressTask.IsCompleted)
					{
						ClearEventsAndFilters();
						DisplayEventDataUploadProgress();
					}
					m_DebugToDiagnosticsJob.StartReading(false, out ulong _);
				}
			}
		}

		public void StopReading() => m_DebugToDiagnosticsJob?.StopReading();

		public void ResetState()
		{
			ClearEventsAndFilters();		
			SetEventState(EventState.Inactive);
		}

		public void Dispose()
		{
			Dispose(true);
		}

		/// <summary>
		/// Closes any open dialog, unloads the connection service once and disposes the buffer
		/// reader.
		/// </summary>
		private void Dispose(bool disposing)
		{
			if (disposing)
			{
				CloseEventDataUploadProgress();
				if (m_ConnectionService is not null)
				{
					m_WorkingContext.DlcManager.Unload((IDlc)m_ConnectionService);
					m_ConnectionService = null;
				}
				m_ToDiagnosticsBufferReader.CallDispose();
			}
		}

		private bool TryCreateToDiagnosticJob(out IDebugTODiagnosticsJob debugToDiagnosticsJob)
		{
			// Null when the device returns nothing or a job that is not a TODiagnostics job.
			debugToDiagnosticsJob = m_DebugDevice.CreateJob(JobType.TODiagnostics) as IDebugTODiagnosticsJob;
			return debugToDiagnosticsJob is not null;
		}

		private void JobResultAsyncHandler(object sender, JobResultArgs jobResultArgs)
		{
			// Any result other than Ok or Error sets the event state to Inactive.
			switch (jobResultArgs.Result)
			{
				case JobResult.Ok:
					OnJobResultAsyncReadHandler(jobResultArgs);
					break;
				case JobResult.Error:
					OnJobResultAsyncErrorHandler(jobResultArgs);
					break;
				default:
					SetEventState(EventState.Inactive);
					break;
			}
		}

		private void OnJobResultAsyncReadHandler(JobResultArgs jobResultArgs)
		{
			// A result with zero changes is ignored, so the dialog stays open until a buffer
			// arrives.
			if (jobResultArgs.Changes > 0)
			{
				HandleToDiagnosticsBuffer();
			}
		}

		private void OnJobResultAsyncErrorHandler(JobResultArgs jobResultArgs)
		{
			// While the job is still active an error counts as a trace failure: its message is
			// shown unless a message box already showed it, and the trace job is removed through
			// the delegate. Otherwise only an error during Reading becomes an upload error.
			if (m_DebugToDiagnosticsJob.JobState.HasFlag(JobState.Active))
			{
				// Error in trace reading
				IMessageCell message = jobResultArgs.ErrorMessage;
				// check, that the message is already shown via an Message box
				if (message != null && !message.AlreadyDisplayedInMessageBox)
				{
					ShowMessageBox(CommonIds.FeedbackService_InstallErrorTOJobTIS,
						new MultiLanguageString("TraceInstallFailedHeader", typeof(Resources)),
						new [] { message.Text });
				}
				m_TraceJobRemover();
			}
			else
			{
				if (m_TraceOnlineRecordEvent.EventState == EventState.Reading)
				{
					SetUploadError();
				}
			}
		}

		/// <summary>
		/// If the user cancelled before the buffer arrived, only the dialog is closed. When the
		/// buffer is null or cannot be converted, the event state stays unchanged but the dialog is
		/// still closed.
		/// </summary>
		private void HandleToDiagnosticsBuffer()
		{
			if (m_IsReadingCancelled)
			{
				CloseEventDataUploadProgress();
				return;
			}

			IDebugProfilingResultBuffer debugToDiagnosticsResultBuffer = m_DebugToDiagnosticsJob.GetNextBuffer();

			ITODiagnosticsResultBufferHandler toDiagnosticsResultBufferHandler = new TODiagnosticsResultBufferHandler(m_DeviceCoreObject);

			if (debugToDiagnosticsResultBuffer !=null
				&& toDiagnosticsResultBufferHandler.CreateTODiagnosticsResultBuffer(debugToDiagnosticsResultBuffer, out ITODiagnosticsResultBuffer toDiagnosticsResultBuffer))
			{
				m_ToDiagnosticsBufferReader.ReadEventsBuffer(toDiagnosticsResultBuffer);
				if (!m_IsReadingCancelled)
				{
					// Recording the activation time lets the next StartReading skip a read for the
					// same activation.
					m_EventJobActivationTime = m_TraceOnlineRecord.ActivationTime;
					SetEventState(EventState.Completed);
				}
				else
				{
					// Resetting the time means the cancelled activation is not treated as already
					// read.
					m_EventJobActivationTime = TraceTime.UnixStartTimeUTC;
					SetEventState(EventState.Cancelled);
				}
				// The reader is cleared after each buffer, so each buffer is parsed on its own.
				m_ToDiagnosticsBufferReader.Clear();
				m_IsReadingComplete = true;
			}
			CloseEventDataUploadProgress();
		}

		private void SetEventState(EventState eventState) => m_TraceOnlineRecordEvent.EventState = eventState;

		private void SetUploadError()
		{
			SetEventState(EventState.Error);
			m_TraceOnlineRecord.JobStateMessage = new MultiLanguageString("EventsUploadErrorStatusMessage", typeof(Resources));
			ShowMessageBox(CommonIds.FeedbackService_ToEventsUploadError,
				new MultiLanguageString("EventsUploadErrorHeader", typeof(Resources)));
		}

		private void ShowMessageBox(string messageId, MultiLanguageString title, params MultiLanguageString[] messageParams)
		{
			m_DeviceFeedbackHelper.LogDialogBoxMessage(FeedbackService, messageId, title, messageParams);
		}
		/// <summary>
		/// The task shows the dialog modally; the continuation is registered before the task
		/// starts, runs only when the task ran to completion and runs on the current
		/// synchronization context.
		/// </summary>
		private void DisplayEventDataUploadProgress()
		{
			SetupEventDataUploadProgressBox();
			// Create, setup and display the progress dialog
			m_EventDataUploadProgressTask = m_ThreadHelper.CreateTask(() =>
			{
				if (m_EventDataUploadProgressBox.ShowDialog() == DialogResult.Cancel)
				{
					m_IsReadingCancelled = true;
				}
			});

			// Ensure that the progress dialog is closed after the operation completed execution.
			// Note: This is the main thread, so the callback will not be executed asynchronously since it has the same SynchronizationContext.
			m_ThreadHelper.ContinueWith(m_EventDataUploadProgressTask, (continueWith) =>
			{
				// Reading is aborted and marked Cancelled only when the user cancelled before a
				// buffer was fully parsed.
				if (m_IsReadingCancelled && !m_IsReadingComplete)
				{
					// ToDiagnostics cannot be stopped while uploading.
					m_DebugToDiagnosticsJob?.AbortReading();
					SetEventState(EventState.Cancelled);
				}
				// The continuation disposes the dialog itself, so the box field is null when it
				// ends.
				m_EventDataUploadProgressBox.CallDispose();
				m_EventDataUploadProgressBox = null;
			}, TaskContinuationOptions.OnlyOnRanToCompletion,
				TaskScheduler.FromCurrentSynchronizationContext(),
				CancellationToken.None);
			m_EventDataUploadProgressTask.Start();
		}

		/// <summary>
		/// When the dialog task is running, the box is closed on its own thread through Invoke and
		/// the call blocks until the task ends; then the box and task are disposed and nulled. It
		/// does nothing when no dialog was opened.
		/// </summary>
		private void CloseEventDataUploadProgress()
		{
			if (IsEventDataUploadInProgress)
			{
				// ReSharper disable once AccessToModifiedClosure
				if (m_EventDataUploadProgressBox is not null && m_EventDataUploadProgressBox.IsHandleCreated)
				{
					m_EventDataUploadProgressBox.Invoke(new Action(() =>
					{
						// Close reader progress box
						// ReSharper disable once AccessToDisposedClosure
						m_EventDataUploadProgressBox.Close();
					}));
				}
				m_EventDataUploadProgressTask.Wait();
			}
			if (m_EventDataUploadProgressBox is not null)
			{
				m_EventDataUploadProgressBox.CallDispose();
				m_EventDataUploadProgressBox = null;
			}
			if (m_EventDataUploadProgressTask is not null)
			{
				m_EventDataUploadProgressTask.CallDispose();
				m_EventDataUploadProgressTask = null;
			}
		}

		private void SetupEventDataUploadProgressBox()
		{
			// A waiting-style progress box kept above other windows; it has no percentage to
			// update.
			m_EventDataUploadProgressBox = new ProgressBox
			{
				MultiLanguageCaption = new MultiLanguageString("ToDiagnosticsProgressCaption_ReadBuffer", typeof(Resources)),
				MultiLanguageProgressCoreText = new MultiLanguageString("ToDiagnosticsProgressCoreText_ReadBuffer", typeof(Resources)),
				MultiLanguageProgressText = new MultiLanguageString("ToDiagnosticsProgressProgressText_ReadBuffer", typeof(Resources)),
				Type = ProgressBoxProgressType.Waiting,
				TopMost = true
			};
		}

		/// <summary>
		/// Clears the record's events, its event filters and the event statistics together, so they
		/// stay in step.
		/// </summary>
		private void ClearEventsAndFilters()
		{
			m_TraceOnlineRecordEvent.EventContainer.Clear();
			m_TraceOnlineRecordEvent.EventFilters.ClearFilters();
			m_EventStatisticsHelper.ResetStatistics();
		}
	}
}
