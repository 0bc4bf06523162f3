/*
 * Forwards every member of its interfaces to one FailsafeAccessControlProviderImpl: event
 * subscriptions, login queries, notification control, command and transaction tracking, and the
 * Openness flags. The implementation is built in OnPostAttach from a factory, the shared provider
 * state and the core context, which are registered with the DLC base class just before. Because
 * each member dereferences m_DlcImplementation, OnPostAttach must run before any other member is
 * used. Otherwise the call throws a NullReferenceException. OnPreDetach disposes the resolved
 * factory.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.AccessControl;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Events;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.ObjectIdAddress;
using Siemens.Welrator.Safety.Tia.Common.EventHandling;
using Siemens.Welrator.Safety.Tia.Common.EventHandling.EventArgs;
using Siemens.Welrator.Safety.Tia.Common.EventHandling.SafetyAdvancedConversion;
using Siemens.Welrator.Safety.Tia.Common.Interfaces;

namespace Siemens.Welrator.Safety.Tia.AccessControl
{
	/// <summary>
	/// Provides security access control for the plcs.
	/// </summary>
	internal class FailsafeAccessControlProviderService : AbstractDlc, IFailsafeAccessControlProviderService, IFailsafeAccessControl, IFailsafeStartupChangeListener, IFailsafeAccessControlTransactionHandling, ILoginStateChangedNotification
	{
		/// <summary>
		/// Null until OnPostAttach assigns it; it holds all state and logic behind this class's
		/// members.
		/// </summary>
		private FailsafeAccessControlProviderImpl m_DlcImplementation;
		
		/// <summary>
		/// Private, so code outside the class cannot create an instance with new.
		/// </summary>
		private FailsafeAccessControlProviderService()
		{
		}

		/// <summary>
		/// Handlers are attached to and removed from the implementation's event, so the sender seen
		/// by subscribers is whatever the implementation raises with.
		/// </summary>
		public event EventHandler<CoreObjectEventArgs> LoginStateChanged
		{
			add { m_DlcImplementation.LoginStateChanged += value; }
			remove { m_DlcImplementation.LoginStateChanged -= value; }
		}

		public void SuspendNotifications(IFCpu cpu)
		{
			m_DlcImplementation.SuspendNotifications(cpu);
		}

		public void ResumeNotifications(IFCpu cpu)
		{
			m_DlcImplementation.ResumeNotifications(cpu);
		}

		public void RegisterProgramChangedEvents(IFCpu cpu)
		{
			m_DlcImplementation.RegisterProgramChangedEvents(cpu);
		}

		public void UnregisterProgramChangedEvents(string cpuId, string persistenceId)
		{
			m_DlcImplementation.UnregisterProgramChangedEvents(cpuId, persistenceId);
		}

		public AccessRight Login(IFCpu plc, IWorkingContext wc)
		{
			return m_DlcImplementation.Login(plc, wc);
		}

		public AccessRight GetLoginState(ICoreObject plc)
		{
			return m_DlcImplementation.GetLoginState(plc);
		}

		public void SetLoginState(ObjectId plcId, AccessRight accessRight)
		{
			m_DlcImplementation.SetLoginState(plcId, accessRight);
		}

		/// <summary>
		/// Both flags are read-only here and are computed entirely by the implementation.
		/// </summary>
		public bool CommandRunning { get { return m_DlcImplementation.CommandRunning; } }
		public bool IsFirstCommandInQueue { get { return m_DlcImplementation.IsFirstCommandInQueue; } }

		public void SetAccessRight(string cpuIdentifier, AccessRight accessRight)
		{
			m_DlcImplementation.SetAccessRight(cpuIdentifier, accessRight);
		}

		public void InitTransaction(ICommand command)
		{
			m_DlcImplementation.InitTransaction(command);
		}

		public void CommandStarted(Automation.CommonServices.ICommand command)
		{
			m_DlcImplementation.CommandStarted(command);
		}

		public void CommandFinished(Automation.CommonServices.ICommand command)
		{
			m_DlcImplementation.CommandFinished(command);
		}

		public bool IsOutermostTransactionBoundary(ICommand command)
		{
			return m_DlcImplementation.IsOutermostTransactionBoundary(command);
		}

		public bool IsOutermostOpennessMultiCommand(ICommand command)
		{
			return m_DlcImplementation.IsOutermostOpennessMultiCommand(command);
		}

		/// <summary>
		/// Getter and setter both pass through, so the flag's value lives only in the
		/// implementation and survives across calls to this wrapper.
		/// </summary>
		public bool IsOutermostBoundaryCommandCanceled
		{
			get { return m_DlcImplementation.IsOutermostBoundaryCommandCanceled; }
			set { m_DlcImplementation.IsOutermostBoundaryCommandCanceled = value; }
		}

		public void FinishTransaction()
		{
			m_DlcImplementation.FinishTransaction();
		}

		public AccessRight LastTransactionAccessRight
		{
			get { return m_DlcImplementation.LastTransactionAccessRight; }
		}

		public bool IsTransactionAuthorizationNeeded(string cpuIdentifier)
		{
			return m_DlcImplementation.IsTransactionAuthorizationNeeded(cpuIdentifier);
		}

		public void RegisterNeedsPwRequest(string cpuIdentifier)
		{
			m_DlcImplementation.RegisterNeedsPwRequest(cpuIdentifier);
		}

		public void HandlePendingPwRequests()
		{
			m_DlcImplementation.HandlePendingPwRequests();
		}

		public string GetTransactionIdentifier()
		{
			return m_DlcImplementation.GetTransactionIdentifier();
		}

		/// <summary>
		/// The Openness flags are writable from outside. Setting them here changes what the
		/// implementation sees in its later transaction checks.
		/// </summary>
		public bool OpennessTransactionIsActive
		{
			get { return m_DlcImplementation.OpennessTransactionIsActive; }
			set { m_DlcImplementation.OpennessTransactionIsActive = value; }
		}

		public bool OpennessMultiCommandIsActive
		{
			get { return m_DlcImplementation.OpennessMultiCommandIsActive; }
			set { m_DlcImplementation.OpennessMultiCommandIsActive = value; }
		}

		public bool SpecialCommandUseCaseIsActive
		{
			get { return m_DlcImplementation.SpecialCommandUseCaseIsActive; }
			set { m_DlcImplementation.SpecialCommandUseCaseIsActive = value; }
		}

		public bool IsTransactionBoundary(ICommand command)
		{
			return m_DlcImplementation.IsTransactionBoundary(command);
		}

		public AccessRight RequestAccessByToken(string plcToken)
		{
			return m_DlcImplementation.RequestAccessByToken(plcToken);
		}

		public AccessRight GetTransactionAccessRight()
		{
			return m_DlcImplementation.GetTransactionAccessRight();
		}

		public void FinishPostCommand(ICommand command)
		{
			m_DlcImplementation.FinishPostCommand(command);
		}

		public void NotifyLoginStateChanged(IFCpu cpu)
		{
			m_DlcImplementation.NotifyLoginStateChanged(cpu);
		}

		/// <summary>
		/// The three registrations must come before the Resolve calls, because each constructor
		/// argument is resolved from them; FailsafeObjectFactory and WorkingContext come from the
		/// base class.
		/// </summary>
		protected override void OnPostAttach()
		{
			Register<IFailsafeAccessControlProviderFactory, FailsafeAccessControlProviderFactory>();
			Register<IFailsafeAccessControlProviderState>(Dlcs.FailsafeAccessControlProviderState);
			Register<ICoreContext>(Dlcs.CoreContext);
			m_DlcImplementation = new FailsafeAccessControlProviderImpl(Resolve<IFailsafeAccessControlProviderFactory>(),
				Resolve<IFailsafeAccessControlProviderState>(),
				FailsafeObjectFactory,
				Resolve<ICoreContext>(),
				WorkingContext);
		}

		/// <summary>
		/// Resolves the same factory registered in OnPostAttach and disposes it when the DLC is
		/// detached.
		/// </summary>
		protected override void OnPreDetach()
		{
			Resolve<IFailsafeAccessControlProviderFactory>().Dispose();
		}
	}
}
