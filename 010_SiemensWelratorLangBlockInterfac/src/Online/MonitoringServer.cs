/*
 * Runs live monitoring of a block interface's members against a PLC device. Editors get one
 * MonitorItem per member, and subscribing to an item's Changed event puts it into the monitored
 * set. A single debug monitor job then reads all monitored items at once. Start and stop requests
 * come from UI commands or the IMonitorService methods and change reference counts;
 * ToggleMonitoring creates or removes the job only when the shared count crosses zero. Job
 * installation and removal finish asynchronously in OnJobResult, with in-progress flags and a
 * restart timer keeping rebuilds in order, while device connection and online-state events
 * restart, stop or reset the whole state.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using System.Linq;

using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Block.Compiler;
using Siemens.Welrator.Lang.Block.Compiler.DOLInternal.IPI.PLC;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Block;
using Siemens.Welrator.Lang.BlockInterface.Services;
using Siemens.Welrator.Lang.Documents.DOLInternal.TIA.DocumentService.Online;
using Siemens.Welrator.Lang.Model.Facade.DlcResolver;
using Siemens.Welrator.Lang.NamedValueTypes.DOLInternal.DomainObjects;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.Extension;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;

using BI = Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using MemberID = Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemberID;

namespace Siemens.Welrator.Lang.BlockInterface.Online {
	/// <summary>
	/// Implements the monitoring service for block interfaces
	/// </summary>
	/// <threadsafety instancemembers="true"/>
	internal sealed partial class MonitoringServer : IServiceProvider, BI.IMonitorService {

		#region Field Declarations

		/// <summary>
		/// Reference count shared by both command paths and IMonitorService; IsMonitoring is true
		/// while it is above zero. ToggleMonitoring starts the job when the count leaves zero and
		/// stops it when the count returns to zero. A disconnect, a failed go-online and a failed
		/// legitimation reset it to zero.
		/// </summary>
		private uint m_MonitorStartCount;					// Number of active monitoring items (incremented for each requested DB interface window in monitor mode)
		/// <summary>
		/// Kept apart from the shared count so the toolbar toggle can be disabled while an external
		/// client holds monitoring; decrements stop at zero.
		/// </summary>
		private uint m_MonitorStartCountExternalClients;	// Number of active monitoring items from external clients (monitor option in fb editor).
		/// <summary>
		/// Flipped by every accepted toolbar command; when a toolbar command has no MonitorState
		/// argument, this flag decides whether it means start or stop.
		/// </summary>
		private bool m_IsMonitoringInDB;                    // Is set to true if a DB is monitored from Online toolbar command

		private IUICommandHandler m_CommandHandler;			// Command handler for the monitoring command
		/// <summary>
		/// Captured in MonitoringDBCommandExecute only for a project-scope view context in the host
		/// area. ConnectToDevice cannot issue go-online without it, and deactivation clears it.
		/// </summary>
		private IWorkingContext m_ViewWorkingContext;		// Used only for 'StartOnline' command (when called from monitoring item)
		/// <summary>
		/// Cleared while a job is being installed or removed and set again when the job result
		/// arrives. This keeps the command UI from firing another start or stop in between.
		/// </summary>
		private bool m_MonitorButtonEnabled;                // Set to true, if activation of monitoring is allowed

		/// <summary>
		/// Commands with this ID are counted in m_MonitorStartCountExternalClients and must carry a
		/// MonitorState argument.
		/// </summary>
		private const string MonitorDBCommandID = "IECPL.BlockInterface.MonitorDataBlock"; //Command for monitoring from external client

		// Command for monitoring from Online toolbar
		private const string s_StartMonitoringDBCommandID = "InterfaceEditor.Monitor";

		/// <summary>
		/// Interval passed to CreateMonitorJob for the single monitor job.
		/// </summary>
		private const int s_JobIntervallTime = 100;
		/// <summary>
		/// Interval of the Windows Forms restart timer in milliseconds; the timer polls until the
		/// old job is gone before StartJob runs again.
		/// </summary>
		private const int s_RestartTimerInterval = 500;

		/// <summary>
		/// Holds a reference to the storage manager
		/// </summary>
		private readonly StorageManagerBase m_StorageManager;

		/// <summary>
		/// Guards ActivateServer so repeating the same activation state does nothing; ReleaseDevice
		/// frees the device only while this is false.
		/// </summary>
		private bool m_Activated;                       // Monitoring is activated: block interface should be connected to the device

		/// <summary>
		/// Contains MonitorItem's that are created from Member, but not all available MonitorItem's are in the m_MonitoredItems.
		/// </summary>
		private readonly IDictionary<MemberID, MonitorItem> m_MonitorItemsCache;

		/// <summary>
		/// Contains the members that should be monitored.
		/// </summary>
		private readonly IDictionary<MemberID, MonitorItem> m_MonitoredItems;

		private IDebugService m_DebugService;		// Handles all debug related things
		private IDebugDevice m_DebugDevice;			// Provides connection of a debug service to a PLC device

		/// <summary>
		/// True once the debug device reports Connected; it is set in GetDevice, ConnectToDevice
		/// and OnConnectionStateChanged. While it is false, StartMonitoring tries to go online
		/// first, and a disconnect clears it.
		/// </summary>
		private bool m_ReadyForMonitor;

        /// <summary>
        /// Pending start request. It is set whenever a start cannot install the job yet (no
        /// connection, compare not equal, no items, structure changed), so the connection or
        /// online-state handlers can call StartJob later. It is cleared once StartJob begins
        /// installing, and on disconnect.
        /// </summary>
        private bool m_StartMonitorJob;

		private IDebugMonitorJob m_MonitorJob;				// Monitor Job instance that should track all data blocks at once
		/// <summary>
		/// Created lazily by InitiateRestartTimer and disposed by StopRestartTimer or by
		/// deactivation.
		/// </summary>
		private Timer m_RestartJobTimer;			// If a job is to be replaced its stopped and on done is started a timer to avoid direct restarting.

		/// <summary>
		/// Installation runs from StartJob until OnJobResult gets Installed or Failed; removal runs
		/// from StopJob until Removed or Failed. While either flag is set StartJob does nothing. A
		/// stop requested during installation is deferred through m_DeleteJobAfterInstallation.
		/// </summary>
		private bool m_JobInstallationInProgress;
		/// <summary>
		/// Set just before Install. The first Success result loops over a copy of the monitored
		/// items, and later results loop over the live collection.
		/// </summary>
		private bool m_FirstRead;
		private bool m_DeleteJobAfterInstallation;
		private bool m_JobRemovingInProgess;

		/// <summary>
		/// Raised after each successful job cycle, once all monitored items have been updated.
		/// </summary>
		private EventHandler<BI.MonitorCycleEventArgs> m_MonitorCycle;
		/// <summary>
		/// Raised with two flags: the first is true for start and false for stop, the second is
		/// true while the request is executing and false once it has finished.
		/// </summary>
		private EventHandler<BI.MonitorStateChangeEventArgs> m_MonitorStateChange;

		private ISplOnlineService m_OnlineService;

		// Events
		private DeviceResultHandler m_ConnectionStateChanged;
		/// <summary>
		/// Data block online provider taken from the storage manager. Its IsOnline value serves as
		/// the compare state, and its two events lead to OnOnlineStateChanged. It is subscribed on
		/// activation and dropped on deactivation.
		/// </summary>
		private IOnlineStateProvider m_OnlineStateProvider;

		#endregion

		#region Interface IServiceProvider

		/// <summary>
		/// The command handler is the only service exposed here; any other service type returns
		/// null.
		/// </summary>
		object System.IServiceProvider.GetService(Type serviceType)
		{
			if (serviceType == typeof (IUICommandHandler))
			{
				return this.CommandHandler;
			}
			return null;
        }
        
        #endregion

		#region Monitor Commands

		/// <summary>
		/// Gets the command handler of this IServiceProvider.
		/// </summary>
		private IUICommandHandler CommandHandler
		{
			get
			{
				if (m_CommandHandler != null)
				{
					return m_CommandHandler;
				}

				// Created on first request and then reused. The handler routes the toolbar monitor
				// command to MonitoringDBCommandExecute and its UI state to
				// MonitoringDBCommandUpdateUI.
				m_CommandHandler = new UICommandHandler(s_StartMonitoringDBCommandID, MonitoringDBCommandExecute, MonitoringDBCommandUpdateUI) { UndoBehavior = TargetUndoBehavior.None };

                // Explicitly no update of the user interface if the scope is not offline.
                if (!this.Declaration.IsScopeOffline)
                {
	                // When the scope is not offline, the handler gets no UI callback and starts
	                // disabled.
	                m_CommandHandler.UpdateUI = null;
	                m_CommandHandler.Enabled = false;
                }

				return m_CommandHandler;
			}
		}

		/// <summary>
		/// Defines or undefines commands, which are relevant for this monitoring server.
		/// </summary>
		internal bool MonitoringDBCommandUpdateUI(ICommand command, ICommandUIUpdate updateui)
		{
			// Returns false when the command is not one this server answers for; returning true
			// means updateui has been filled in. A null command, an empty ID or a null updateui is
			// rejected before any state is read.
			if (command == null)
			{
				return false;
			}
			if (string.IsNullOrEmpty(command.CommandID))
			{
				return false;
			}
			if (updateui == null)
			{
				return false;
			}

			bool isFromExternalClient;
			if (!IsValidMonitorCommand(command, out isFromExternalClient))
			{
				return false;
			}

			// When monitoring is not possible the command shows unchecked and disabled, but true
			// is still returned so that state is applied.
			if (!CanBeMonitored())
			{
				updateui.Enabled = false;
				updateui.Checked = false;
				return true;
			}

			// Checked follows the shared start count, so it is on whichever client started
			// monitoring.
			updateui.Checked = IsMonitoring;

			if (!isFromExternalClient)
			{
				// Toolbar toggle: it is disabled while an external client holds monitoring or a
				// job change is pending. Example: an editor started monitoring through
				// IMonitorService, so the external count is 1 and the toolbar button is disabled.
				updateui.Enabled = !IsMonitoringExternalClient && m_MonitorButtonEnabled;
				return true;
			}
			else
			{
				MonitorAction monitorAction = MonitorActionFromCommand(command);
				updateui.Checked = IsMonitoring;

				// External clients must send an explicit MonitorState; without one the command is
				// disabled and not claimed.
				if (monitorAction == MonitorAction.None)
				{
					updateui.Enabled = false;
					return false;
				}

				if(m_MonitorButtonEnabled)
				{
					// Only the action that changes the current state is enabled: while monitoring
					// only StopMonitoring, otherwise only StartMonitoring.
					updateui.Enabled = IsMonitoring
						? (monitorAction == MonitorAction.Stop)
						: (monitorAction == MonitorAction.Start);
				}
                else
                {
                    updateui.Enabled = false;
                }

                return true;
			}
		}

		/// <summary>
		/// Determines whether the data block/ function block can be downloaded at monitoring
		/// based on the properties of declaration and its project structure.
		/// </summary>
		private bool CanBeMonitored()
		{
			if (IsMonitoring)
			{
				return true;	// if monitoring has been started, CanBeMonitored has to return true in every condition, otherwise monitoring can't be stopped.
			}

			// The checks from here on apply only before monitoring starts. Invalid declarations,
			// library elements, scopes that are not offline, technology objects and projects
			// without monitoring support are refused.
			if (!this.Declaration.IsValid())
			{
				return false;
			}
			if (this.Declaration.HasLibraryElementEnvironment)
			{
				return false;
			}
			if (!this.Declaration.IsScopeOffline)
			{
				return false;
			}
			if (this.Declaration.BlockTypeFamily == BlockTypeFamily.TECHNOLOGICALOBJECT)
			{ // we don't support monitoring of TO's
				return false;
			}
            if (!Declaration.ProjectSupportsMonitoring())
            {
				return false;
			}
            // Without the offline/online status service the state cannot be judged, so monitoring
            // is refused.
            IOfflineOnlineStatus offlineOnlineStatus = this.Declaration.CoreObject.GetService<IOfflineOnlineStatus>();
			if (null == offlineOnlineStatus)
			{
				return false;
            }

            if (offlineOnlineStatus.StatusDetails.IsStatusPossible)
			{
                // If IsStatusPossible returns true we are online already
                return true;
            }

			// When status is not yet possible, the decision falls to the online state of the
			// declaration's target.
			ICoreObject targetObject = this.Declaration.Target;
			if (targetObject == null)
			{
				return false;
			}

			switch (OnlineService.GetOnlineState(targetObject))
			{
				case TargetOnlineState.NotConnected:
				case TargetOnlineState.InconsistentTime:
					// We can also monitor without being connected since Compare can be executed in this state
					return true;
				default:
					// No other status can be monitored
					return false;
			}
		}

		/// <summary>
		/// Handles both monitor command IDs. It returns NotHandled for a foreign command, a command
		/// without a working context, or when monitoring is not possible. It returns Handled only
		/// when ExecuteMonitorAction accepted the action. A null command throws
		/// ArgumentNullException.
		/// </summary>
		internal CommandResult MonitoringDBCommandExecute(ICommand command)
		{
			if (command == null)
			{
				throw new ArgumentNullException("command");
			}

			// Remember parameters from command, that are needed later
			IWorkingContext workingContext = command.WorkingContext;
			if (workingContext != null)
			{
				// The view context is kept before validation so ConnectToDevice can later issue
				// go-online in it; only a project-scope view in the host area qualifies.
				if (workingContext.IsViewContext && workingContext.WorkingContextEnvironment == WorkingContextEnvironment.HostArea && workingContext.Scope == "Project")
				{
					m_ViewWorkingContext = command.WorkingContext;
				}
			}

            // If handled FALSE -> Command is not for this monitoring server.
			bool isFromExternalClient;
			if (!IsValidMonitorCommand(command, out isFromExternalClient))
			{
                return CommandTargetBase.NotHandled;
			}

			if (!CanBeMonitored())
			{
                return CommandTargetBase.NotHandled;
			}

			MonitorAction monitorAction = MonitorActionFromCommand(command);
            if (ExecuteMonitorAction(monitorAction, isFromExternalClient))
            {
                return CommandTargetBase.Handled;
            }
            else
            {
                return CommandTargetBase.NotHandled;
            }
		}

        /// <summary>
        /// Applies a command action to the counters. External clients send an explicit start or
        /// stop and keep their own count. The toolbar path is a toggle tracked by
        /// m_IsMonitoringInDB: a repeated start or stop is rejected, and a missing action flips the
        /// current state. Example: with the flag false and action None, the action becomes Start,
        /// the flag turns true, and the shared count goes from 0 to 1, so ToggleMonitoring starts
        /// the job.
        /// </summary>
        private bool ExecuteMonitorAction(MonitorAction action, bool isFromExternalClient)
        {
            if (isFromExternalClient)
            {
                // Specialized commands.
                switch (action)
                {
                    case MonitorAction.Start:
                        ++m_MonitorStartCountExternalClients;
                        break;
                    case MonitorAction.Stop:
                        if (m_MonitorStartCountExternalClients > 0)
                            --m_MonitorStartCountExternalClients;
                        break;
                    default:
                        // Unknown monitoring action.
                        return false;
                }
            }
            else
            {
                // Toggle commands.
                switch (action)
                {
                    case MonitorAction.Start:
                        if (m_IsMonitoringInDB) return false;
                        break;

                    case MonitorAction.Stop:
                        if (!m_IsMonitoringInDB) return false;
                        break;

                    default:
                        action = m_IsMonitoringInDB ? MonitorAction.Stop : MonitorAction.Start;
                        break;
                }
                // Each accepted toolbar command flips the flag, since the checks above ensure the
                // action differs from the current state.
                m_IsMonitoringInDB = !m_IsMonitoringInDB;
            }

            // Execute action and react
            switch (action)
            {
                case MonitorAction.Start:
                    ++m_MonitorStartCount;
                    ToggleMonitoring(true);
                    return true;

                case MonitorAction.Stop:
                    // Clamped at zero so an unmatched Stop cannot wrap the unsigned counter round
                    // to uint.MaxValue.
                    if (m_MonitorStartCount > 0)
                    {
                        --m_MonitorStartCount;
                    }
                    ToggleMonitoring(false);
                    return true;
            }
            return false;
        }

		/// <summary>
		/// Recognises the two command IDs. The external-client ID sets isFromExternalClient, the
		/// toolbar ID leaves it false, and any other ID returns false.
		/// </summary>
		private static bool IsMonitorCommand(ICommand command, out bool isFromExternalClient)
		{
			if (command.CommandID == MonitorDBCommandID)
			{
				isFromExternalClient = true;
				return true;
			}

			isFromExternalClient = false;
			return command.CommandID == s_StartMonitoringDBCommandID;
		}

		private bool IsValidMonitorCommand(ICommand command, out bool isFromExternalClient)
		{
			if (!IsMonitorCommand(command, out isFromExternalClient))
			{
				return false;
			}

			// A monitor command aimed at another block's core object is treated as an error, so it
			// throws instead of returning false.
			if (StandardCommandTarget.GetContextCoreObject(command.ContextObject) != this.Declaration.CoreObject)
			{
				throw new BlockInterfaceException("Monitor command has an unexpected context object.");
			}

			// Online toolbar command has no Argument parameter, so we have to check WorkingContext is valid.
			if (command.WorkingContext == null)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Reads the MonitorState argument. Missing arguments, a missing or empty value, or any
		/// text other than the two known values give None. The toolbar path treats None as a
		/// toggle, and external clients reject it.
		/// </summary>
		private static MonitorAction MonitorActionFromCommand(ICommand command)
		{
			NameObjectCollection arguments = command.Arguments;
			if (arguments == null || arguments.Count == 0)
			{
				return MonitorAction.None;
			}
			string monitorState = arguments["MonitorState"] as string;
			if (monitorState.IsNullOrEmpty())
			{
				return MonitorAction.None;
			}
			switch (monitorState)
			{
				case "StartMonitoring":
					return MonitorAction.Start;
				case "StopMonitoring":
					return MonitorAction.Stop;
				default:
					return MonitorAction.None;
			}
		}

		/// <summary>
		/// Acts only when the shared count changes the job state. A count of zero with a job
		/// present stops the job, and a nonzero count without a job starts it. Otherwise the job
		/// already matches, so only the executing event is raised for the requesting client.
		/// Example: a second client starts while a job exists, the count goes from 1 to 2, and only
		/// UIStartMonitoringExecuting fires.
		/// </summary>
		private void ToggleMonitoring(bool monitoring)
		{
			if (m_MonitorStartCount == 0 && m_MonitorJob != null)
			{
				this.DisableMonitorButton();
                UIStopMonitoringExecuting();
	            StopMonitoring();
			}
			else if (m_MonitorStartCount != 0 && m_MonitorJob == null)
			{
				this.DisableMonitorButton();
                UIStartMonitoringExecuting();
                StartMonitoring();
			}
            else
            {
                if (monitoring)
                    UIStartMonitoringExecuting();
                else
                    UIStopMonitoringExecuting();
            }
		}

        /// <summary>
        /// The four UI helpers raise MonitorStateChange with a start/stop flag and an
        /// executing/executed flag; they do nothing when no handler is subscribed.
        /// </summary>
        private void UIStartMonitoringExecuting()
        {
            if (m_MonitorStateChange != null)
            {
                m_MonitorStateChange(this, new BI.MonitorStateChangeEventArgs(true, true));
            }
        }

        private void UIStartMonitoringExecuted()
        {
            if (m_MonitorStateChange != null)
            {
                m_MonitorStateChange(this, new BI.MonitorStateChangeEventArgs(true, false));
            }
        }

        private void UIStopMonitoringExecuting()
        {
            if (m_MonitorStateChange != null)
            {
                m_MonitorStateChange(this, new BI.MonitorStateChangeEventArgs(false, true));
            }
        }

        private void UIStopMonitoringExecuted()
        {
            if (m_MonitorStateChange != null)
            {
                m_MonitorStateChange(this, new BI.MonitorStateChangeEventArgs(false, false));
            }
        }

		private void EnableMonitorButton()
		{
			m_MonitorButtonEnabled = true;
		}

		private void DisableMonitorButton()
		{
			m_MonitorButtonEnabled = false;
		}

		/// <summary>
		/// Returns true when a connection is pending, or the target is in another state without a
		/// device connection yet, and the caller must wait for the connection event. Returns false
		/// when the job may start at once (m_ReadyForMonitor set) or nothing can be done. Only the
		/// NotConnected and InconsistentTime states lead to a go-online command.
		/// </summary>
		private bool ConnectToDevice()
		{
			//StartOnline
			ICoreObject block = this.Declaration.Target;
			if (block == null)
			{
				return false;
			}
			if (m_DebugDevice == null)
			{
				return false;
			}

			switch (OnlineService.GetOnlineState(block))
			{
				case TargetOnlineState.NotConnected:
				case TargetOnlineState.InconsistentTime:
					break;

				default:
					if (m_DebugDevice.ConnectionState == ConnectionState.Connected)
					{
                        m_ReadyForMonitor = true;
                        return false; // Already connected, the job can be started directly.
					}
					return true;
			}

			// ExecuteGoOnline
			if (m_ViewWorkingContext == null)
			{
				// Without a captured view context go-online cannot be issued. False is returned
				// with m_ReadyForMonitor still false, so StartMonitoring returns without a job.
				return false;
			}

            if (!MonitoringExtensions.ExecuteGoOnlineCommand(OnlineService, block, m_ViewWorkingContext))
            {
                // Go-online command could not be executed.
                // reset monitor state, so restart monitoring command works properly.
                m_MonitorStartCount = 0;
                m_IsMonitoringInDB = false;

                // Fire event so that monitor window closes.
                DeviceResultArgs resultArgs = new DeviceResultArgs { ErrorMessage = null, ConnectionState = ConnectionState.Disconnected };
                // This runs the Disconnected path of OnConnectionStateChanged, which clears the
                // remaining counters and flags and forwards the result to ConnectionStateChanged
                // subscribers.
                OnConnectionStateChanged(m_DebugDevice, resultArgs);
                UIStopMonitoringExecuted();

                return false;
            }
            else
            {
                // Go-online command initiated.
                // do nothing, state change will occur later.
				return true;
			}
		}

		#endregion

		#region Properties

		internal bool MonitorButtonEnabled
		{
			get { return m_MonitorButtonEnabled; }
		}

		private IDeclaration Declaration
		{
			get { return m_StorageManager.Declaration; }
		}

		private IDebugDevice DebugDevice
		{
			get { return m_DebugDevice; }
		}

		/// <summary>
		/// Monitoring counts as on from the first start request, before any job is installed.
		/// </summary>
		internal bool IsMonitoring
		{
			get { return m_MonitorStartCount > 0; }
		}

		internal bool IsMonitoringExternalClient
		{
			get { return m_MonitorStartCountExternalClients > 0; }
		}

		/// <summary>
		/// A job counts as running while it is installed or finishing. A job that is still
		/// installing, or has not been created, is not running; RestartJob relies on this.
		/// </summary>
		internal bool IsMonitorJobRunning
		{
			get
			{
				if (m_MonitorJob == null)
				{
					return false;
				}
				if ((m_MonitorJob.JobState & (DebugJobStates.Finishing | DebugJobStates.Installed)) > 0)
				{
					return true;
				}
				return false;
			}
		}

        internal IDictionary<MemberID, MonitorItem> MonitoredItems
		{
			get { return m_MonitoredItems; }
		}

		private ISplOnlineService OnlineService
		{
			// Looked up once from the declaration's working context and then cached.
			get { return m_OnlineService ?? (m_OnlineService = ((IWorkingContextServiceFacade)WorkingContextExtensionFacade.Instance).GetCommonService<ISplOnlineService>(Declaration.WorkingContext)); }
		}

		#endregion

		#region Construction
		/// <summary>
		/// The server starts deactivated; ActivateServer runs once an item is added or monitoring
		/// starts. Monitored items are kept in a SortedList, so the job receives them ordered by
		/// MemberID.
		/// </summary>
		public MonitoringServer(StorageManagerBase storageManager)
		{
			m_StorageManager = storageManager;
			m_MonitoredItems = new SortedList<MemberID, MonitorItem>(32);
			m_MonitorItemsCache = new PEDictionary<MemberID, MonitorItem>();
			m_MonitorButtonEnabled = true;
		}

		/// <summary>
		/// Activates or deactivates the monitor service
		/// </summary>
		/// <param name="activate">
		/// Set to <see langword="true"/> to activate the monitor service. 
		/// Set to <see langword="false"/> to deactivate.
		/// </param>
		/// <threadsafety static="false"/>
		private void ActivateServer(bool activate = true)
		{
			// Does nothing when the server is already in the requested state. Each change resets
			// readiness and the job-progress flags, so a reactivation starts from a fresh job
			// state.
			if (m_Activated == activate)
			{
				return;
			}

			m_Activated = activate;
			m_ReadyForMonitor = false;

			m_DeleteJobAfterInstallation = false;
			m_JobInstallationInProgress = false;
			m_JobRemovingInProgess = false;

			if (activate)
			{
				// Activation fetches the device and subscribes to the online and offset events;
				// both online events lead to OnOnlineStateChanged.
				this.GetDevice();

                m_OnlineStateProvider = (IOnlineStateProvider)m_StorageManager.GetDataBlockOnlineProvider();
                m_OnlineStateProvider.IsOnlineChanged += OnOnlineStateChanged;
                m_OnlineStateProvider.RestartMonitorJob += OnOnlineStateChanged;
				this.Declaration.EventBrokerClient.OffsetsChanged += OnOffsetDatabaseChanged;
			}
			else
			{
				// Deactivation disposes every cached item, empties both item collections and drops
				// the restart timer. It releases the device only if no connection listener still
				// needs it.
				foreach (MonitorItem item in m_MonitorItemsCache.Values)
				{
					item.Dispose();
				}
				m_MonitorItemsCache.Clear();
				m_MonitoredItems.Clear();

				if (m_RestartJobTimer != null)
				{
					m_RestartJobTimer.Dispose();
					m_RestartJobTimer = null;
				}
				this.ReleaseDevice();

                if (m_OnlineStateProvider != null)
                {
                    m_OnlineStateProvider.RestartMonitorJob -= OnOnlineStateChanged;
                    m_OnlineStateProvider.IsOnlineChanged -= OnOnlineStateChanged;
                    m_OnlineStateProvider = null;
                }
				this.Declaration.EventBrokerClient.OffsetsChanged -= OnOffsetDatabaseChanged;
				m_ViewWorkingContext = null;
			}
		}

		/// <summary>
		/// Resolves the debug service and device once and subscribes to the device's connection
		/// events. Readiness is refreshed on every call from the current connection state.
		/// </summary>
		private void GetDevice()
		{
			if (m_DebugDevice == null)
			{
				if (m_DebugService == null)
				{
					m_DebugService = this.Declaration.GetService<IDebugService>();
				}

				ICoreObject target = this.Declaration.Target;
				m_DebugDevice = m_DebugService.GetDevice(target);
				m_DebugDevice.ConnectionStateChanged += this.OnConnectionStateChanged;
			}
			m_ReadyForMonitor = m_DebugDevice.ConnectionState == ConnectionState.Connected;
		}

		/// <summary>
		/// The device is kept while the server is active or while an external
		/// ConnectionStateChanged subscriber exists. ActivateServer(false) and removing the last
		/// subscriber both call this, and whichever comes last frees the device.
		/// </summary>
		private void ReleaseDevice()
		{
			if (m_DebugDevice != null)
			{
				if (!m_Activated && m_ConnectionStateChanged == null)
				{
					m_DebugDevice.ConnectionStateChanged -= this.OnConnectionStateChanged;
					m_DebugDevice.Dispose();
					m_DebugDevice = null;
				}
			}
		}

		#endregion

		#region Interface IBI2Monitor

		#region Methods

		bool BI.IMonitorService.IsMonitoring => IsMonitoring;

		/// <summary>
		/// Starts monitoring mode
		/// </summary>
		/// <threadsafety static="false" instancemembers="false"/>
		void BI.IMonitorService.StartMonitoring()
		{
			// Calls through this API raise both counters, so the toolbar button stays disabled
			// while such a client is active.
			++m_MonitorStartCount;
			++m_MonitorStartCountExternalClients;
			this.ToggleMonitoring(true);
		}

		/// <summary>
		/// Stops monitoring mode
		/// </summary>
		/// <threadsafety static="false" instancemembers="false"/>
		void BI.IMonitorService.StopMonitoring()
		{
			// Both counters stop at zero, so extra Stop calls only run ToggleMonitoring again.
			if (m_MonitorStartCount > 0)
			{
				--m_MonitorStartCount;
			}
			if (m_MonitorStartCountExternalClients > 0)
			{
				--m_MonitorStartCountExternalClients;
			}
			this.ToggleMonitoring(false);
		}

		#endregion

		#region Events
		/// <inheritdoc/>
		event EventHandler<BI.MonitorCycleEventArgs> BI.IMonitorService.MonitorCycle
		{
			add { m_MonitorCycle += value; }
			remove { m_MonitorCycle -= value; }
		}
		#endregion

		/// <inheritdoc />
		event EventHandler<BI.MonitorStateChangeEventArgs> BI.IMonitorService.MonitorStateChange
		{
		    add { m_MonitorStateChange += value; }
		    remove { m_MonitorStateChange -= value; }
		}

		/// <inheritdoc/>
		/// <exception cref="System.ArgumentNullException">
		/// Param <paramref name="value"/> is <see langword="null"/>.
		/// </exception>
		event DeviceResultHandler BI.IMonitorService.ConnectionStateChanged
		{
			// The first subscriber triggers GetDevice, so connection events flow even while the
			// server is not activated. Each new subscriber is called once at once with the current
			// connection state.
			add
			{
				if (value == null)
				{
					throw new ArgumentNullException("value");
				}

				bool firstRun = m_ConnectionStateChanged == null;
				m_ConnectionStateChanged += value;
				if (firstRun)
				{
					this.GetDevice();
				}

				// We don't really have a job status, so just refer to the connection state of the device
				if (m_DebugDevice != null)
				{
					DeviceResultArgs resultArgs = new DeviceResultArgs() { ConnectionState = m_DebugDevice.ConnectionState };
					value(this, resultArgs);
				}
			}
			remove
			{
				if (value == null)
				{
					throw new ArgumentNullException("value");
				}

				// Removing the last subscriber releases the device unless the server is still
				// active. The removed handler gets a final Disconnected notification in every
				// case.
				if (m_ConnectionStateChanged != null)
				{
					m_ConnectionStateChanged -= value;

					if (m_ConnectionStateChanged == null)
					{
						this.ReleaseDevice();
					}
				}

				// fire event that the client is disconnected now
				DeviceResultArgs resultArgs = new DeviceResultArgs() { ConnectionState = ConnectionState.Disconnected };
				value(this, resultArgs);
			}
		}

		#endregion

		#region Monitor

		/// <summary>
		/// Returns null for members MonitoringUtils refuses. Otherwise it returns one cached item
		/// per MemberID, so repeated calls for the same member give the same instance. Creating an
		/// item does not monitor it yet; that starts when its Changed event gets a first
		/// subscriber.
		/// </summary>
		public IMonitorItem GetOrCreateMonitorItem(BI.IMember member)
		{
			if (!MonitoringUtils.CanBeMonitored(member))
			{
				return null;
			}

			MonitorItem item;
			if (m_MonitorItemsCache.TryGetValue(member.MemberID, out item) == false)
			{
				item = new MonitorItem(this, member);
				m_MonitorItemsCache[member.MemberID] = item;
			}
			return item;
		}

		/// <summary>
		/// Called when an item gets its first Changed subscriber. A running job is removed and
		/// rebuilt with the new item through the restart timer. With no running job, the timer
		/// starts a first job while monitoring and connected. Add throws ArgumentException if the
		/// MemberID is already monitored; the Changed accessor only calls this when the item had no
		/// subscriber.
		/// </summary>
		private void AddMonitorItem(MonitorItem item)
		{
			this.ActivateServer();

			BI.IMember member = item.Member;
			m_MonitoredItems.Add(member.MemberID, item);

			if (!RestartJob())
			{
				if (IsMonitoring && m_ReadyForMonitor)
				{
					this.InitiateRestartTimer();
				}
			}
		}

		/// <summary>
		/// Called when the last Changed subscriber leaves. The item's value is dropped and a
		/// running job is rebuilt without it. With no job, no monitoring and no items left, the
		/// server deactivates.
		/// </summary>
		private void RemoveMonitorItem(MonitorItem item)
		{
			m_MonitoredItems.Remove(item.Member.MemberID);
			item.DebugValue = null;

			if (!RestartJob())
			{
				if (!IsMonitoring && m_MonitoredItems.Count == 0)
				{
					this.ActivateServer(false);
				}
			}
		}

		/// <summary>
		/// Runs when the shared count leaves zero. While not ready it first tries ConnectToDevice;
		/// a pending connection returns and leaves m_StartMonitorJob set, so
		/// OnConnectionStateChanged calls StartJob once Connected arrives.
		/// </summary>
		private void StartMonitoring()
		{
			this.ActivateServer();       // Activates server, gets device, etc.

			// Start monitor item (open monitoring window) triggers monitoring. We connect to device here, before job is installed (so device ConnectionState event has not yet happened).
            if (!m_ReadyForMonitor)
            {
                m_StartMonitorJob = true;
			    if (ConnectToDevice())
			    {
				    if (m_MonitoredItems.Count > 0)
				    {
					    // The button is disabled only when a job will be built for existing items;
					    // with no items, StartJob enables it again and waits.
					    this.DisableMonitorButton();
				    }
                    return;
			    }
                if (!m_ReadyForMonitor)
                {
                    // Go-Online not ready, wait for connectionstate change, which will call this function again.
			        return;
                }
            }
			if (m_MonitoredItems.Count > 0)
			{
				this.DisableMonitorButton();
			}

			StartJob();
		}

		/// <summary>
		/// Removes the job only if one is installed. Returns true when removal was started, which
		/// callers use to decide whether to log a structure change on the PLC.
		/// </summary>
		private bool StopMonitoring()
		{
			if (m_MonitorJob == null || (m_MonitorJob.JobState & DebugJobStates.Installed) == 0)
			{
                return false;
			}
			this.DisableMonitorButton();
            return StopJob();
		}

        /// <summary>
        /// Task to create and start a new monitoring job. If jobs are installed or removed at that time we have to wait for it.
        /// </summary>
		private void StartJob()
		{
			if (m_JobInstallationInProgress || m_JobRemovingInProgess)
			{
				// Wait until job installation or removing is done
				return;
			}

			if (!IsMonitoring)
			{
				return;
			}

			// Installing over a job already on the PLC throws. An existing job that is not
			// installed is reused below instead of creating a new one.
			if (m_MonitorJob != null && (m_MonitorJob.JobState & DebugJobStates.Installed) > 0)
			{
				throw new BlockInterfaceException("MonitoringService: Cannot install a job that is already running on the PLC.");
			}

			if (m_DebugDevice == null)
			{
				return;
			}
			// Any missing precondition (not connected, compare not equal, no monitored items)
			// leaves a pending start and enables the button again. The connection, online-state or
			// restart-timer path tries again later.
			if ((m_DebugDevice.ConnectionState != ConnectionState.Connected) || (!IsCompareStateEqual) || (m_MonitoredItems.Count == 0))
			{
				m_StartMonitorJob = true;
				this.EnableMonitorButton();
				return;
			}

			// Any pending restart is cancelled, because this call carries out the start itself.
			StopRestartTimer();

			m_StartMonitorJob = false;
			m_JobInstallationInProgress = true;
			if (m_MonitorJob == null)
			{
				// One job covers every monitored item; its results arrive asynchronously in
				// OnJobResult.
				m_MonitorJob = MonitoringExtensions.CreateMonitorJob(DebugDevice, s_JobIntervallTime);
				m_MonitorJob.JobResultAsync += OnJobResult;
			}

			// Each item adds its address to the job and records an AppendJobResult; the item
			// itself skips InOut parameters and members that cannot be monitored.
			foreach (MonitorItem item in m_MonitoredItems.Values)
			{
				item.AppendToJob(m_MonitorJob);
			}

			m_FirstRead = true;
			// Install finishes asynchronously; the Installed or Failed result clears
			// m_JobInstallationInProgress.
			m_MonitorJob.Install();
		}

        /// <summary>
        /// Returns true only when removal of an installed or finishing job was started. During
        /// installation the stop is deferred: the Installed result then calls RestartJob, which
        /// removes the job, and a new start follows only if monitoring is still requested.
        /// </summary>
        private bool StopJob()
		{
			if (m_JobInstallationInProgress)
			{
				// due to asynchron debug manager job installation can be in progress, so wait the end of installation
				// after installation is in finished state, job will be deleted from debug manager, operation is also asynchron
				m_DeleteJobAfterInstallation = true;
				return false;
			}
			if (m_JobRemovingInProgess || m_MonitorJob == null)
			{
				// When there is nothing to remove, or removal is already running, a pending start
				// is cancelled.
				m_StartMonitorJob = false;
				return false;
			}

			if (this.IsMonitorJobRunning)
			{
				m_JobRemovingInProgess = true;
                m_MonitorJob.Remove();
				return true;
			}
			return false;
		}

		/// <summary>
		/// Rebuilds a running job. Removal starts now, and the timer polls every 500 ms until
		/// OnJobResult has set the job to null; then StartJob installs a new job with the current
		/// items. Returns false, doing nothing, when no job is running.
		/// </summary>
		internal bool RestartJob()
		{
			bool jobRunning = this.IsMonitorJobRunning;
			if (jobRunning)
			{
				this.StopJob();
                InitiateRestartTimer();
			}
			return jobRunning;
		}

		/// <summary>
		/// Results of any job other than the current one are ignored. Success updates values,
		/// Installed and Removed complete transitions, and Failed drops the job and marks items
		/// with OtherError.
		/// </summary>
		internal void OnJobResult(object resultObject, JobResultArgs args)
		{
			IDebugMonitorJob monitorJob = resultObject as IDebugMonitorJob;
			if (monitorJob == null || monitorJob != m_MonitorJob || args == null)
			{
				return;
			}

			ICollection<MonitorItem> monitorItems;
			DebugValueJobFlags jobFlags;

			JobResult result = args.Result;
			switch (result)
			{
				case JobResult.Success:
					// On the first read after an install the loop runs over a copy, so the
					// monitored collection may change during handler calls; later reads loop over
					// the live collection.
					monitorItems = m_MonitoredItems.Values;
					if (m_FirstRead)
					{
						m_FirstRead = false;
						monitorItems = monitorItems.ToArray();
					}

					jobFlags = DebugValueJobFlags.None;
					foreach (MonitorItem item in monitorItems)
					{
						// The flags of all items are OR-combined, so one item reporting Invalid or
						// StructureChanged stops the whole job.
						jobFlags |= item.TriggerUpdate();
					}

					if (m_MonitorCycle != null)
					{
						m_MonitorCycle(this, new BI.MonitorCycleEventArgs());
					}

					// After each successful cycle, cache entries with no monitored counterpart are
					// disposed.
					CleanupUnsedMonitorItems();

                    // If structural change of the program has occured stop monitoring.
                    // In that case (restart) monitoring will start again.
					if ((jobFlags & (DebugValueJobFlags.Invalid | DebugValueJobFlags.StructureChanged)) != 0)
					{
						// A stop that actually began means the program on the PLC was changed, and
						// that is logged. Every item shows HardwareConfigurationChanged, and a new
						// start waits for the next online or connection event.
						if (this.StopMonitoring())
						{
							this.Declaration.LogStructureModifiedOnPLCError();
						}
						foreach (MonitorItem item in m_MonitoredItems.Values.ToArray())
						{
							item.SetErrorState(AppendJobResult.HardwareConfigurationChanged);
						}
						m_StartMonitorJob = true;
					}
					break;

				case JobResult.Installed:	// Job installed
					m_JobInstallationInProgress = false;
					// A stop requested during installation is carried out now by removing the new
					// job.
					if (m_DeleteJobAfterInstallation)
					{
						m_DeleteJobAfterInstallation = false;
						RestartJob();
					}
					else
					{
						EnableMonitorButton();
                        UIStartMonitoringExecuted();
					}
					break;

				// Job removed from PLC
				case JobResult.Removed:
					m_JobRemovingInProgess = false;

					// Setting the job to null lets the restart timer start a new job on its next
					// tick.
					m_MonitorJob.Dispose();
					m_MonitorJob = null;

					foreach (MonitorItem item in m_MonitoredItems.Values)
					{
						item.DebugValue = null;
					}

					EnableMonitorButton();
					// Stop-executed is reported only when no client still wants monitoring; a
					// removal for a restart keeps the UI in monitoring state.
					if (!IsMonitoring)
					{
                        UIStopMonitoringExecuted();
					}

					// With no items left the cache is disposed as well, and if monitoring is also
					// off the server deactivates.
					if (m_MonitoredItems.Count == 0)
					{
						foreach (MonitorItem item in m_MonitorItemsCache.Values)
						{
							item.Dispose();
						}
						m_MonitorItemsCache.Clear();
						if (!IsMonitoring)
						{
							ActivateServer(false);
						}
					}
					break;

				case JobResult.Error:
				case JobResult.FinishedWithAlarms:
					// nothing special to do
					break;
                
				case JobResult.Failed:
                    // The progress flags are read before they are cleared, so the matching
                    // executed event can be raised for the interrupted install or removal.
                    bool installInProgress = m_JobInstallationInProgress;
                    bool removeInProgress = m_JobRemovingInProgess;
					m_JobInstallationInProgress = false;
					m_JobRemovingInProgess = false;
					m_MonitorJob.Dispose();
					m_MonitorJob = null;

					foreach (MonitorItem item in m_MonitoredItems.Values.ToArray())
					{
						item.SetErrorState(AppendJobResult.OtherError);
					}

					this.EnableMonitorButton();
					if (installInProgress)
					{
                        UIStartMonitoringExecuted();
					}
					if (removeInProgress)
					{
                        UIStopMonitoringExecuted();
					}

                    IMessageCell messageCell = args.ErrorMessage;
                    if (messageCell != null && messageCell.Id.MessageId == "BL_CANNOT_LEGITIMATE")
                    {
                        // Legitimation failed: reset the monitoring state.
                        m_MonitorStartCount = 0;
                        m_IsMonitoringInDB = false;
                        this.ToggleMonitoring(false); // Update UI and unregister events for previously created monitor items.
                    }
					break;

				default:
					break;
			}
		}

		/// <summary>
		/// Disposes cached items that are not monitored. delta is zero when every cached item is
		/// monitored, and then the loops are skipped; Math.Max keeps the list capacity
		/// non-negative. Example: 5 cached and 3 monitored give capacity 2 for the two items
		/// removed. Removal happens in a second loop because the cache cannot change while it is
		/// being enumerated.
		/// </summary>
		private void CleanupUnsedMonitorItems()
		{
			int monitorItemsCount = m_MonitorItemsCache.Count;
			int monitoredItemsCount = m_MonitoredItems.Count;
			int delta = monitorItemsCount - monitoredItemsCount;

			if (delta == 0)
			{
				return;
			}

			List<MonitorItem> monitorItemsToRemove = new List<MonitorItem>(Math.Max(delta, 0));
			foreach (KeyValuePair<MemberID, MonitorItem> pair in m_MonitorItemsCache)
			{
				if (!m_MonitoredItems.ContainsKey(pair.Key))
				{
					monitorItemsToRemove.Add(pair.Value);
				}
			}

			foreach (MonitorItem item in monitorItemsToRemove)
			{
				item.Dispose();
				m_MonitorItemsCache.Remove(item.Member.MemberID);
			}
		}

		private void InitiateRestartTimer()
		{
			if (m_RestartJobTimer == null)
			{
				// Created once and reused while it exists. A Windows Forms timer raises Tick
				// through the message loop of the thread that created it.
				m_RestartJobTimer = new Timer { Interval = s_RestartTimerInterval };
				m_RestartJobTimer.Tick += OnTimerEventRestartJob;
			}
			m_RestartJobTimer.Start();
		}

		/// <summary>
		/// Ticks from a replaced timer are ignored. While the old job still exists the timer is
		/// restarted, so it polls every 500 ms until OnJobResult has cleared m_MonitorJob; then the
		/// timer is disposed and StartJob runs.
		/// </summary>
		private void OnTimerEventRestartJob(object sender, EventArgs args)
		{
			if (sender == m_RestartJobTimer)
			{
				if (m_MonitorJob == null)
				{
					StopRestartTimer();
					StartJob();
				}
				else
				{
					m_RestartJobTimer.Start();
				}
			}
		}

		private void StopRestartTimer()
		{
			if (m_RestartJobTimer == null)
			{
				return;
			}
			m_RestartJobTimer.Stop();
			m_RestartJobTimer.Dispose();
			m_RestartJobTimer = null;
		}

        /// <summary>
        /// Handles both IsOnlineChanged and RestartMonitorJob from the data block online provider.
        /// Without an equal compare state the job is stopped and every item is marked as changed.
        /// With an equal compare state, while connected and not installing, offsets are refreshed
        /// and the job is rebuilt or a pending start is carried out.
        /// </summary>
        private void OnOnlineStateChanged(object sender, EventArgs e)
        {
            if (m_DebugDevice == null)
            {
                return;
            }

			if (!IsCompareStateEqual)
			{
				// no comparison result, can't install job
				bool jobStarted = this.StopMonitoring();
				ICoreObject coreObject = this.Declaration.CoreObject;
				// A block that is no longer a valid object ends monitoring by deactivating the
				// server.
				if (!coreObject.IsValidObject())
				{
					ActivateServer(false);
					return;
				}

				// The structure message is logged only when a running job was actually stopped and
				// the block was overwritten on the PLC.
				if ((jobStarted && this.Declaration.OverwrittenOnPLC()))
				{
					this.Declaration.LogStructureModifiedOnPLCError();
				}
                foreach (MonitorItem item in m_MonitoredItems.Values.ToArray())
                {
					item.SetErrorState(AppendJobResult.HardwareConfigurationChanged);
				}

                // Wait until "compare" has been executed successfully, then StartJob gets called again.
				m_StartMonitorJob = true;
				return;
			}

			if (m_DebugDevice.ConnectionState == ConnectionState.Connected && m_ReadyForMonitor && !m_JobInstallationInProgress)
			{
				// Called with null arguments only to drop cached addresses before the job is
				// rebuilt.
				OnOffsetDatabaseChanged(null, null);

				if (m_MonitorJob != null)
				{
					this.RestartJob();
				}
                else
                {
                    if (m_StartMonitorJob)
                    {
                        StartJob();
                    }
				}
			}
		}

        /// <summary>
        /// For global databases (only) determine whether the Compare has been done.
        /// </summary>
        private bool IsCompareStateEqual
        {
            // False while the online provider is not subscribed, that is, before activation or
            // after deactivation.
            get { return (m_OnlineStateProvider != null) && m_OnlineStateProvider.IsOnline; }
        }

		/// <summary>
		/// Only declarations with offsets are affected. Every cached item releases its address and
		/// value, and AppendToJob creates a new address from the current layout at the next job
		/// build.
		/// </summary>
		private void OnOffsetDatabaseChanged(object sender, EventArgs args)
		{
			if (!Declaration.HasOffsets)
			{
				return;
			}
			foreach (MonitorItem item in m_MonitorItemsCache.Values)
			{
				item.ReCreateDebugDataAddress();
			}
		}

		/// <summary>
		/// Only events from the current device without an error message change state; results with
		/// an error are not forwarded either. Connected marks readiness and carries out a pending
		/// start once the compare state is equal. Disconnected resets all counters and flags, marks
		/// items with NetworkError, drops the job, and deactivates when nothing is monitored. Each
		/// handled result is then forwarded to ConnectionStateChanged subscribers.
		/// </summary>
		private void OnConnectionStateChanged(object resultObject, DeviceResultArgs resultArgs)
		{
			if (resultArgs == null)
			{
				return;
			}
			IDebugDevice device = resultObject as IDebugDevice;
			if (device != m_DebugDevice)
			{
				return;
			}

			// m_ConnectionStateChanged can be null, so pass result args back to caller *after* state handling

			if (resultArgs.ErrorMessage != null)
			{
				return;
			}

			switch (resultArgs.ConnectionState)
			{
				case ConnectionState.Connected:
					m_ReadyForMonitor = true;

					if (m_StartMonitorJob && IsCompareStateEqual)
					{
						StartJob();
					}
					break;

				case ConnectionState.Disconnected:
					m_ReadyForMonitor = false;
					m_MonitorStartCount = 0;
					m_MonitorStartCountExternalClients = 0;
                    m_IsMonitoringInDB = false;

					m_JobInstallationInProgress = false;
					m_JobRemovingInProgess = false;
					m_StartMonitorJob = false;
					if (m_MonitorJob != null)
					{
						foreach (MonitorItem item in m_MonitoredItems.Values.ToArray())
						{
							item.SetErrorState(AppendJobResult.NetworkError);
						}
						m_MonitorJob.Dispose();
						m_MonitorJob = null;
					}

					this.EnableMonitorButton();
					this.UIStopMonitoringExecuted();

					if (m_MonitoredItems.Count == 0)
					{
						ActivateServer(false);
					}
					break;

				case ConnectionState.Unknown:
				case ConnectionState.InConnection:
				case ConnectionState.StartUnknownState:
				case ConnectionState.StopUnknownState:
					break;

				default:
					// A ConnectionState outside the handled values throws BlockInterfaceException.
					throw new BlockInterfaceException("Unknown ConnectionState '" + resultArgs.ConnectionState + "'.");
			}

			if (m_ConnectionStateChanged != null)
			{
				m_ConnectionStateChanged(this, resultArgs);
			}
		}

		#endregion

		#region Debugging

		[Conditional("DEBUG")]
		[ExcludeFromCodeCoverage]
		private static void Trace(string format, params object[] args)
		{
		}

		#endregion

        #region MonitorItem

        [DebuggerDisplay("MonitorItem: {m_Member}  addr={m_DebugDataAddress.AbsDispString}")]
        internal partial class MonitorItem : IMonitorItem, IDisposable
        {
            #region Variables

            private readonly MonitoringServer m_MonitorServer;
            private readonly BI.IMember m_Member;
            private IDebugDataAddress m_DebugDataAddress;
            private IDebugValue m_DebugValue;
            /// <summary>
            /// Last ChangeCounter seen. It is reset to 0 on each successful append, so a new value
            /// whose counter is nonzero raises Changed at once.
            /// </summary>
            private int m_OldChangeCounter;
            private AppendJobResult m_AppendJobResult;
            private EventHandler<EventArgs> m_ChangedEvent;
            /// <summary>
            /// False only when the declaration is both IsLibraryBlockOrIDB and IsInstanceDB. Only
            /// items where this is true return null instead of "???" on NetworkError.
            /// </summary>
            private readonly bool m_IsNoLibIDB;
            private ISplDocumentOfflineOnlineStatus m_OfflineOnlineStatus;
            /// <summary>
            /// Follows the compare state of the member's named value type document; a change forces
            /// a Changed event.
            /// </summary>
            private bool m_NamedValueTypeDiffers;

            #endregion

            internal IDebugValue DebugValue
            {
                private get { return m_DebugValue; }
                set { m_DebugValue = value; }
            }

            /// <summary>
            /// Reading this property stores the new counter, so each change is reported once.
            /// TriggerUpdate reads it only when a Changed handler exists.
            /// </summary>
            private bool HasChangeCounterChanged
            {
                get
                {
                    if (m_DebugValue == null)
                    {
                        return false;
                    }
                    if (m_OldChangeCounter != m_DebugValue.ChangeCounter)
                    {
                        m_OldChangeCounter = m_DebugValue.ChangeCounter;
                        return true;
                    }
                    return false;
                }
            }

            internal AppendJobResult AppendJobResult
            {
                private get { return m_AppendJobResult; }
                // Any non-Success result raises Changed at once so editors can show the error
                // state; success is announced by the next value update instead.
                set
                {
                    m_AppendJobResult = value;
                    if (m_AppendJobResult != AppendJobResult.Success)
                    {
                        if (m_ChangedEvent != null)
                        {
                            m_ChangedEvent(this, EventArgs.Empty);
                        }
                    }
                }
            }

            internal BI.IMember Member
            {
                get { return m_Member; }
            }

            #region Construction

            /// <summary>
            /// Initializes a new instance of the <see cref="MonitorItem"/> class.
            /// </summary>
            /// <param name="monitorServer">
            /// The monitor server owning this monitor item.
            /// </param>
            /// <param name="member">
            /// The block interface member represented by this monitor item.
            /// </param>
            /// <exception cref="System.ArgumentNullException">
            /// Param <paramref name="monitorServer"/> is <see langword="null"/>.
            /// </exception>
            /// <exception cref="System.ArgumentNullException">
            /// Param <paramref name="member"/> parameter is <see langword="null" />.
            /// </exception>
            /// <threadsafety static="false" instancemembers="false"/>
            public MonitorItem(MonitoringServer monitorServer, BI.IMember member)
            {
                if (monitorServer == null)
                {
                    throw new ArgumentNullException("monitorServer");
                }
                if (member == null)
                {
                    throw new ArgumentNullException("member");
                }

                m_MonitorServer = monitorServer;
                m_Member = member;

                IDeclaration declaration = m_MonitorServer.Declaration;
                // Example: an instance DB whose declaration reports IsLibraryBlockOrIDB gives
                // false || false, which is false; a global DB gives !IsInstanceDB, which is true.
                m_IsNoLibIDB = !declaration.IsLibraryBlockOrIDB ||  // Custom Editor
                            !declaration.IsInstanceDB;

                // New items start as NetworkError so they report not monitoring until appended; no
                // Changed handler exists yet, so no event fires.
                this.AppendJobResult = AppendJobResult.NetworkError;
            }

            #endregion

            #region Basic services

            public void Dispose()
            {
                this.ReleaseResouces();
            }

            /// <summary>
            /// Frees the address and value and detaches from the named value type status. Both
            /// Dispose and ReCreateDebugDataAddress use it, so the item can be appended again after
            /// release.
            /// </summary>
            private void ReleaseResouces()
            {
                if (m_DebugDataAddress != null)
                {
                    m_DebugDataAddress.Dispose();
                    m_DebugDataAddress = null;
                }
                if (m_DebugValue != null)
                {
                    m_DebugValue.Dispose();
                    m_DebugValue = null;
                }

                if (m_OfflineOnlineStatus != null)
                {
                    m_OfflineOnlineStatus.StatusChanged -= OfflineOnlineStatus_StatusChanged;
                    m_OfflineOnlineStatus = null;
                }
            }

            #endregion

            #region Monitor item handling

            /// <summary>
            /// Appends a member of block interface to the monitoring job.
            /// </summary>
            /// <param name="monitorJob">
            /// The monitoring job.
            /// </param>
            internal void AppendToJob(IDebugMonitorJob monitorJob)
            {
				BI.MemoryLayout.IMemberLayout memberLayout = m_Member.MemoryLayout.Member;
	            // Members whose parameter access is InOut are not added to the job. For those
	            // this method returns at once.
	            if (memberLayout != null && memberLayout.ParameterAccess == BI.ParameterAccess.InOut)
	            {
					return;
	            }

                // The address is created once and kept across job rebuilds until offsets change or
                // the item is released.
                if (m_DebugDataAddress == null)
                {
                    if (!MonitoringUtils.CanBeMonitored(m_Member))
                    {
                        this.AppendJobResult = AppendJobResult.NetworkError;
                        return;
                    }
                    m_DebugDataAddress = m_MonitorServer.DebugDevice.CreateDataAddress(Member);
                }

                // AppendAndFormat replaces m_DebugValue. On success with a value the counter is
                // reset to 0, so any nonzero ChangeCounter raises Changed at once.
                AppendJobResult = MonitoringExtensions.AppendAndFormat(monitorJob, m_DebugDataAddress, out m_DebugValue);
                if (AppendJobResult == AppendJobResult.Success && m_DebugValue != null)
                {
                    m_OldChangeCounter = 0;
                    TriggerUpdate();
                }

                // For a member whose type is a named value type, the item follows that type's
                // offline/online compare status. The subscription is replaced on each append, so
                // only one handler stays attached.
                INamedValueTypeInternal nvti = m_Member.TypeData.TryGetNamedValueType() as INamedValueTypeInternal;

                if (nvti != null)
                {
                    IWorkingContext workingContext = m_MonitorServer.Declaration.WorkingContext;
                    ISplDocumentOfflineOnlineStatusService statusService = workingContext.DlcResolver.Get<ISplDocumentOfflineOnlineStatusService>();
                    ISplDocumentOfflineOnlineStatus offlineOnlineStatus;
                    if (statusService.TryGetOfflineOnlineStatus(nvti.Document.Id, out offlineOnlineStatus))
                    {
                        if (m_OfflineOnlineStatus != null)
                        {
                            m_OfflineOnlineStatus.StatusChanged -= OfflineOnlineStatus_StatusChanged;
                        }
                        m_OfflineOnlineStatus = offlineOnlineStatus;
                        m_OfflineOnlineStatus.StatusChanged += OfflineOnlineStatus_StatusChanged;
                        UpdateNamedValueTypeState(m_OfflineOnlineStatus.CompareState == Automation.DomainModel.OnlineCompareState.DifferenceOrNotComparable);
                    }
                }
            }

            private void OfflineOnlineStatus_StatusChanged(object sender, SplDocumentOfflineOnlineStatusEventArgs e)
            {
                UpdateNamedValueTypeState(e.CompareState == Automation.DomainModel.OnlineCompareState.DifferenceOrNotComparable);
            }

            /// <summary>
            /// Keeps whether the named value type of the member differs between offline and online;
            /// a change makes the editors read the value again.
            /// </summary>
            private void UpdateNamedValueTypeState(bool namedValueTypeDiffers)
            {
                if (m_NamedValueTypeDiffers != namedValueTypeDiffers)
                {
                    m_NamedValueTypeDiffers = namedValueTypeDiffers;
                    TriggerUpdate(forceUpdate: true);
                }
            }

            /// <summary>
            /// Raises Changed when the value counter moved or forceUpdate is set, and returns the
            /// value's job flags for OnJobResult to combine. The non-short-circuit | still reads
            /// HasChangeCounterChanged when forceUpdate is set, so the stored counter stays
            /// current.
            /// </summary>
            internal DebugValueJobFlags TriggerUpdate(bool forceUpdate = false)
            {
                if (m_ChangedEvent != null)
                {
                    if (HasChangeCounterChanged | forceUpdate)
                    {
                        m_ChangedEvent(this, EventArgs.Empty);
                    }
                }
                if (this.DebugValue != null)
                {
                    return DebugValue.JobFlags;
                }
                return DebugValueJobFlags.None;
            }

            internal void ReCreateDebugDataAddress()
            {
                this.ReleaseResouces();
            }

            /// <summary>
            /// Drops the value first, so Value returns null or "???"; the result setter then raises
            /// Changed for any non-Success code.
            /// </summary>
            internal void SetErrorState(AppendJobResult jobResult)
            {
                DebugValue = null;
                AppendJobResult = jobResult;
            }

            #endregion

            #region Interface IMonitor

            event EventHandler<EventArgs> IMonitorItem.Changed
            {
                add 
                {
                    // The first subscriber adds the item to the monitored set and the last one
                    // removes it, so the presence of subscribers decides which members the job
                    // reads.
                    if (m_ChangedEvent == null)
                    {
                        m_MonitorServer.AddMonitorItem(this);
                    } 
                    m_ChangedEvent += value; 
                }
                remove 
                { 
                    m_ChangedEvent -= value;
                    if (m_ChangedEvent == null)
                    {
                        m_MonitorServer.RemoveMonitorItem(this);
                    }
                }
            }

            bool IMonitorItem.IsMonitoring
            {
                // An item counts as monitoring only after a successful append.
                get { return this.AppendJobResult == AppendJobResult.Success; }
            }

            AppendJobResult IMonitorItem.JobResult
            {
                get { return AppendJobResult; }
            }

			string IMonitorItem.Value
			{
				get
				{
					if (AppendJobResult == AppendJobResult.NetworkError && m_IsNoLibIDB)
					{
						// If the value cannot be fetched from the PLC,
						// nothing should be shown in editor controls (eg. monitoring as date time control)
                        return null;
                    }

                    // A value whose status is not valid is shown as "???", like a missing one; a
                    // NetworkError on an item where m_IsNoLibIDB is false also ends here.
                    string outputString = DebugValue == null ? null : DebugValue.OutputString;
                    if (outputString != null && !DebugValue.StatusValid)
					{
                        outputString = null;
                    }

                    return (outputString ?? "???");
                }
            }
            #endregion
        }

        #endregion

        /// <summary>
        /// None means the command carried no usable MonitorState; only the toolbar toggle accepts
        /// it.
        /// </summary>
        private enum MonitorAction
        {
            None,
            Start,
            Stop
        }
    }
}
