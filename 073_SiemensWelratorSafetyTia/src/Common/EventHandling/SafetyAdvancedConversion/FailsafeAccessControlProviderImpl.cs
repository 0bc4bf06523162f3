using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.AccessControl;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Events;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Tia.AccessControl;

namespace Siemens.Welrator.Safety.Tia.Common.EventHandling.SafetyAdvancedConversion
{
    /// <summary>
    /// The work behind the access control provider service: one access manager per fail-safe CPU
    /// (kept in the provider state under the CPU's unique id), the login queries of the CPUs, and
    /// the command transaction across the pre and post calls of the access control provider.
    /// </summary>
    internal class FailsafeAccessControlProviderImpl : IFailsafeAccessControlTransactionHandling, ILoginStateChangedNotification
    {
        private readonly IFailsafeAccessControlProviderFactory m_Factory;
        private readonly IFailsafeAccessControlProviderState m_State;
        private readonly IFailsafeObjectFactory m_FailsafeObjectFactory;
        private readonly ICoreContext m_CoreContext;
        private readonly IWorkingContext m_WorkingContext;

        /// <summary>
        /// The commands started and not yet finished, the outermost first.
        /// </summary>
        private readonly List<ICommand> m_RunningCommands = new List<ICommand>();

        /// <summary>
        /// The command that opened the current transaction, or null when none is open.
        /// </summary>
        private ICommand m_TransactionCommand;

        /// <summary>
        /// True once a right that refuses access was recorded in the current transaction. Kept
        /// beside the state's highest right, so that a refusal is not hidden by a right recorded
        /// later for another CPU.
        /// </summary>
        private bool m_TransactionDenied;

        public FailsafeAccessControlProviderImpl(IFailsafeAccessControlProviderFactory factory, IFailsafeAccessControlProviderState state,
            IFailsafeObjectFactory failsafeObjectFactory, ICoreContext coreContext, IWorkingContext workingContext)
        {
            m_Factory = factory ?? throw new ArgumentNullException(nameof(factory));
            m_State = state ?? throw new ArgumentNullException(nameof(state));
            m_FailsafeObjectFactory = failsafeObjectFactory ?? throw new ArgumentNullException(nameof(failsafeObjectFactory));
            m_CoreContext = coreContext;
            m_WorkingContext = workingContext;
        }

        public event EventHandler<CoreObjectEventArgs> LoginStateChanged;

        #region CPU managers and login

        public void SuspendNotifications(IFCpu cpu)
        {
            GetOrCreatePlcManager(cpu).SuspendNotifications();
        }

        public void ResumeNotifications(IFCpu cpu)
        {
            GetOrCreatePlcManager(cpu).ResumeNotifications();
        }

        /// <summary>
        /// Creates the access manager of the CPU; a CPU already known keeps its manager.
        /// </summary>
        public void RegisterProgramChangedEvents(IFCpu cpu)
        {
            GetOrCreatePlcManager(cpu);
        }

        /// <summary>
        /// The manager is keyed by the CPU's unique id, which is cpuId@persistenceId.
        /// </summary>
        public void UnregisterProgramChangedEvents(string cpuId, string persistenceId)
        {
            string key = cpuId + '@' + persistenceId;
            if (m_State.TryGetPlc(key, out var plcManager))
            {
                m_State.RemovePlc(key);
                plcManager.Dispose();
            }
        }

        public AccessRight Login(IFCpu plc, IWorkingContext wc)
        {
            return GetOrCreatePlcManager(plc).Login(wc ?? m_WorkingContext);
        }

        public AccessRight GetLoginState(ICoreObject plc)
        {
            if (plc == null)
            {
                throw new ArgumentNullException(nameof(plc));
            }
            return GetOrCreatePlcManager(m_FailsafeObjectFactory.Create<IFCpu>(plc)).GetCurrentRights();
        }

        /// <summary>
        /// A CPU that the project no longer holds has no login state to set.
        /// </summary>
        public void SetLoginState(ObjectId plcId, AccessRight accessRight)
        {
            var plc = m_CoreContext?.LookupInstance(plcId);
            if (plc == null)
            {
                return;
            }
            GetOrCreatePlcManager(m_FailsafeObjectFactory.Create<IFCpu>(plc)).SetLoginState(accessRight);
        }

        public void NotifyLoginStateChanged(IFCpu cpu)
        {
            LoginStateChanged?.Invoke(this, new CoreObjectEventArgs(cpu.ExtractEncapsulatedCoreObject()));
        }

        private IFailsafeAccessControlProviderPlcManager GetOrCreatePlcManager(IFCpu cpu)
        {
            if (cpu == null)
            {
                throw new ArgumentNullException(nameof(cpu));
            }

            if (!m_State.TryGetPlc(cpu.UniqueId, out var plcManager))
            {
                plcManager = m_Factory.CreateFailsafeAccessControlProviderPlcManager(cpu, this, this);
                m_State.AddPlc(cpu.UniqueId, plcManager);
            }
            return plcManager;
        }

        #endregion

        #region Commands and transaction

        public bool CommandRunning => m_RunningCommands.Count > 0;

        public bool IsFirstCommandInQueue => m_RunningCommands.Count == 1;

        public bool OpennessTransactionIsActive { get; set; }

        public bool OpennessMultiCommandIsActive { get; set; }

        public bool SpecialCommandUseCaseIsActive { get; set; }

        public bool IsOutermostBoundaryCommandCanceled { get; set; }

        public AccessRight LastTransactionAccessRight => m_State.LastTransactionAccessRight;

        public void CommandStarted(ICommand command)
        {
            m_RunningCommands.Add(command);
        }

        public void CommandFinished(ICommand command)
        {
            int index = m_RunningCommands.LastIndexOf(command);
            if (index >= 0)
            {
                m_RunningCommands.RemoveAt(index);
            }
        }

        /// <summary>
        /// A transaction already open is joined: its recorded rights and pending requests stay.
        /// </summary>
        public void InitTransaction(ICommand command)
        {
            if (m_TransactionCommand != null && m_RunningCommands.Contains(m_TransactionCommand))
            {
                return;
            }
            m_TransactionCommand = command;
            IsOutermostBoundaryCommandCanceled = false;
            ResetTransactionState();
        }

        /// <summary>
        /// Closes the command's post step. The transaction ends with the command that opened it,
        /// or once no command runs any more.
        /// </summary>
        public void FinishPostCommand(ICommand command)
        {
            bool isOutermostOpennessMultiCommand = IsOutermostOpennessMultiCommand(command);
            CommandFinished(command);

            if (isOutermostOpennessMultiCommand)
            {
                // The next command of the scripted batch is decided on its own.
                m_State.ResetLastOpennessMultiCommandAccessRight();
                m_TransactionDenied = false;
            }

            if (ReferenceEquals(command, m_TransactionCommand) || !CommandRunning)
            {
                FinishTransaction();
            }

            if (!CommandRunning)
            {
                SpecialCommandUseCaseIsActive = false;
            }
        }

        public void FinishTransaction()
        {
            m_TransactionCommand = null;
            ResetTransactionState();
        }

        /// <summary>
        /// Only commands that carry the boolean argument IsTransactionBoundary set to true are
        /// boundaries; the last such argument counts.
        /// </summary>
        public bool IsTransactionBoundary(ICommand command)
        {
            var arguments = command?.Arguments;
            if (arguments == null)
            {
                return false;
            }
            for (var index = arguments.Count - 1; index >= 0; index--)
            {
                var argument = arguments[index];
                if (TiaCommandArguments.IsTransactionBoundary.Equals(argument.Key?.ToString()))
                {
                    return argument.Value is bool isBoundary && isBoundary;
                }
            }
            return false;
        }

        public bool IsOutermostTransactionBoundary(ICommand command)
        {
            return IsTransactionBoundary(command) && (m_TransactionCommand == null || !m_RunningCommands.Contains(m_TransactionCommand));
        }

        public bool IsOutermostOpennessMultiCommand(ICommand command)
        {
            return OpennessMultiCommandIsActive && m_RunningCommands.Count > 0 && ReferenceEquals(m_RunningCommands[0], command);
        }

        public void SetAccessRight(string cpuIdentifier, AccessRight accessRight)
        {
            m_State.SetLastTransactionAccessRight(cpuIdentifier, accessRight);
            m_TransactionDenied = m_TransactionDenied || IsRefusing(accessRight);
        }

        public bool IsTransactionAuthorizationNeeded(string cpuIdentifier)
        {
            return m_State.IsTransactionAuthorizationNeeded(cpuIdentifier);
        }

        public void RegisterNeedsPwRequest(string cpuIdentifier)
        {
            m_State.RegisterNeedsPwRequest(cpuIdentifier);
        }

        /// <summary>
        /// Logs in to each CPU changed in the transaction and not yet decided. The state offers no
        /// further request once one CPU refused access. A CPU without manager is refused.
        /// </summary>
        public void HandlePendingPwRequests()
        {
            string cpuIdentifier;
            while ((cpuIdentifier = m_State.PlcsNeedsPwRequest.FirstOrDefault()) != null)
            {
                // Recorded here as well, so that each CPU is asked once even where the manager's
                // login records nothing.
                SetAccessRight(cpuIdentifier, m_State.TryGetPlc(cpuIdentifier, out var plcManager) ? plcManager.Login(m_WorkingContext) : AccessRight.NoAccess);
            }
        }

        public string GetTransactionIdentifier()
        {
            return m_State.TransactionIdentifier;
        }

        /// <summary>
        /// Logs in to the CPU of the unique id a transaction token named. An id of no CPU known here
        /// is refused.
        /// </summary>
        public AccessRight RequestAccessByToken(string plcToken)
        {
            if (string.IsNullOrEmpty(plcToken) || !m_State.TryGetPlc(plcToken, out var plcManager))
            {
                return AccessRight.Denied;
            }

            m_State.SetTransactionIdentifier(plcToken);
            var accessRight = plcManager.Login(m_WorkingContext);
            SetAccessRight(plcToken, accessRight);
            return IsRefusing(accessRight) ? AccessRight.Denied : AccessRight.Granted;
        }

        /// <summary>
        /// The transaction's result in the terms of the access control provider: Denied once a CPU
        /// refused access in it, Granted otherwise.
        /// </summary>
        public AccessRight GetTransactionAccessRight()
        {
            return m_TransactionDenied || IsRefusing(m_State.LastTransactionAccessRight) ? AccessRight.Denied : AccessRight.Granted;
        }

        private void ResetTransactionState()
        {
            m_State.ResetTransaction();
            m_TransactionDenied = false;
        }

        /// <summary>
        /// The CPU managers refuse with NoAccess, the access control provider with Denied.
        /// </summary>
        private static bool IsRefusing(AccessRight accessRight)
        {
            return accessRight == AccessRight.NoAccess || accessRight == AccessRight.Denied;
        }

        #endregion
    }
}
