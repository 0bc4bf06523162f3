using System;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices.AccessControl;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Openness.State;
using Siemens.Automation.ProjectManager.Enumerations;
using Siemens.Automation.ReleaseManagement;
using Siemens.Automation.ReleaseManagement.Releases;
using Siemens.Welrator.Hwcn.ProgrammingMode;
using Siemens.Welrator.Lang.IdentManager.Interfaces.MultilingualInformation;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.ProgramEvents;
using Siemens.Welrator.Safety.Interface.SafetyGlobalSettings;
using Siemens.Welrator.Safety.Interface.Security;
using Siemens.Welrator.Safety.Interface.Utilities;
using Siemens.Welrator.Safety.Model.Common;
using Siemens.Welrator.Safety.Tia.Common.Constants;
using Siemens.Welrator.Safety.Tia.Common.Interfaces;
using Siemens.Welrator.Safety.Tia.AccessControl.Feedback;
using Siemens.Welrator.Safety.Tia.AccessControl.UMAC;
using Siemens.Welrator.Safety.Tia.Common.EventHandling;
using Siemens.Welrator.Safety.Tia.Common.EventHandling.EventArgs;
using Encapsulation = Siemens.Welrator.Hwcn.Basics.Utilities.Encapsulation;

namespace Siemens.Welrator.Safety.Tia.AccessControl
{
	/// <summary>
	/// Security Access Control handling for a CPU
	/// </summary>
	internal class FailsafeAccessControlProviderPlcManager : IFailsafeAccessControlProviderPlcManager, IDisposable
	{

		private IFailsafeAccessControlTransactionHandling FailsafeAccessControlTransactionHandling
		{
			get ;
		}

		private IFailsafeAccessControlProviderListener FailsafeAccessControlProviderListener
		{
			get ;
		}
		private IFailsafePassword FailsafePasswordService
		{
			get ;
		}
		private readonly IWorkingContext m_WorkingContext;

		/// <summary>
		/// Cpu with access control.
		/// </summary>
		private readonly IFCpu m_Cpu;

		/// <summary>
		///  Cpu is valid and has a password
		/// </summary>
		private bool IsCpuValidWithPassword
		{
			get
			{
				// Both conditions must hold; FailsafeProgram is only read after IsValid is true,
				// so a deleted CPU is never dereferenced here.
				return m_Cpu.IsValid && m_Cpu.FailsafeProgram.HasPassword;;
			}
		}

		/// <summary>
		/// Cpu is valid anymore and has got a password which is deleted in the current transaction
		/// </summary>
		private bool IsCpuValidAndGotPasswordDeletedInCurrentTransaction
		{
			get
			{
				// The cached password survives a deletion in the program until
				// UpdateCachedPassword runs, so a non-null cache with no current password means it
				// was removed after the last access-right change.
				return m_Cpu.IsValid && m_Password != null;
			}
		}

		/// <summary>
		/// This property checks if the password dialog is allowed to be opened
		/// </summary>
		private bool PasswordRequestNeeded
		{
			get
			{
				// A deleted CPU still asks for the password, so removing the CPU cannot be used to
				// skip authorization.
				return (m_Cpu.IsDeleted) || IsCpuValidWithPassword || IsCpuValidAndGotPasswordDeletedInCurrentTransaction;
			}
		}

		/// <summary>
		/// True, if the CPU or the project is protected
		/// </summary>
		private bool IsProtected
		{
			// Protection comes from either the CPU password or project user management; an invalid
			// CPU never counts as protected.
			get { return ( m_Cpu.IsValid && ( m_Cpu.FailsafeProgram.HasPassword || m_UmacAuthorization.IsProjectProtected ) ); }
		}

		/// <summary>
		/// Dialog to open for access control.
		/// </summary>
		private IFailsafePasswordDialog m_DialogProxy;

		/// <summary>
		/// The current accesst right - used if the password is deleted or set.
		/// </summary>
		private AccessRight m_AccessRight;

		/// <summary>
		/// Cached password of CPU.
		/// </summary>
		private IPassword m_Password;

		/// <summary>
		/// Password type of CPU.
		/// </summary>
		private IPasswordType m_PasswordType;

		/// <summary>
		/// The notification, which needs to be executed to update the command explorer.
		/// </summary>
		private readonly ILoginStateChangedNotification m_LoginStateChangedNotification;

		/// <summary>
		/// The instance to query the DevSetting for safety settings.
		/// </summary>
		private readonly ISafetyGlobalSettings m_SafetyGlobalSettings;

		/// <summary>
		/// The service for showing the feedback if safety modifications are blocked
		/// </summary>
		private readonly IFailsafeAccessDeniedFeedback m_AccessDeniedFeedback;

		/// <summary>
		/// Unique Id of Cpu.
		/// </summary>
		private readonly string m_CpuIdentifier;

		/// <summary>
		/// The wrapper for the states of the Openness API
		/// </summary>
		private readonly IOpennessStateFactoryWrapper m_OpennessStateFactoryWrapper;

		/// <summary>
		/// Handle the UMAC access
		/// </summary>
		private ISafetyUmacAuthorization m_UmacAuthorization;

		/// <summary>
		/// Initializes a new instance of the <see cref="FailsafeAccessControlProviderPlcManager"/> class.
		/// </summary>
		/// <param name="failsafeAccessControlTransactionHandling">The failsafe access control transaction handling.</param>
		/// <param name="workingContext">Working context.</param>
		/// <param name="cpu">Cpu, for which the AccessControl Manager should be (de-)activated.</param>
		/// <param name="failsafeControlProviderListener">the accesss control listener</param>
		/// <param name="failsafePasswordService">Password service</param>
		/// <param name="loginStateChangedNotification">the notification which is executed in UI event to update the command explorer.</param>
		/// <param name="safetyGlobalSettings">The details of Safety project</param>
		/// <param name="accessDeniedFeedback">to show the notification if the save is denied</param>
		/// <param name="umacAuthorization">The access to the user authorization and management</param>
		/// <param name="opennessStateFactory">Provide a openness state</param>
		public FailsafeAccessControlProviderPlcManager(IFailsafeAccessControlTransactionHandling failsafeAccessControlTransactionHandling, IWorkingContext workingContext, IFCpu cpu,
			IFailsafeAccessControlProviderListener failsafeControlProviderListener,
			IFailsafePassword failsafePasswordService, ILoginStateChangedNotification loginStateChangedNotification, ISafetyGlobalSettings safetyGlobalSettings,
			IFailsafeAccessDeniedFeedback accessDeniedFeedback, ISafetyUmacAuthorization umacAuthorization, IOpennessStateFactoryWrapper opennessStateFactory)
		{
			// The password service is the only dependency not null-checked, yet InitAccessData
			// calls it at once.
			FailsafeAccessControlProviderListener = failsafeControlProviderListener ?? throw new ArgumentNullException("failsafeControlProviderListener");
			FailsafeAccessControlTransactionHandling = failsafeAccessControlTransactionHandling ?? throw new ArgumentNullException("failsafeAccessControlTransactionHandling");
			FailsafePasswordService = failsafePasswordService;
			m_WorkingContext = workingContext ?? throw new ArgumentNullException("workingContext");
			m_Cpu = cpu ?? throw new ArgumentNullException("cpu");
			m_CpuIdentifier = m_Cpu.UniqueId;
			m_LoginStateChangedNotification = loginStateChangedNotification ?? throw new ArgumentNullException("loginStateChangedNotification");
			m_SafetyGlobalSettings = safetyGlobalSettings ?? throw new ArgumentNullException("safetyGlobalSettings");
			m_AccessDeniedFeedback = accessDeniedFeedback ?? throw new ArgumentNullException("accessDeniedFeedback");
			m_UmacAuthorization = umacAuthorization ?? throw new ArgumentNullException("umacAuthorization");
			m_OpennessStateFactoryWrapper = opennessStateFactory ?? throw new ArgumentNullException("opennessStateFactory");
			// Order matters: access data must exist before the listener decision, because
			// SubscriptionNeeded reads IsProtected, which reads the same CPU and user-management
			// state.
			InitAccessData();
			ControlFailsafeAccessProviderListener();
			SubscribeSafetyGlobalSettingsChanged();
		}

		/// <summary>
		/// Dispose part
		/// </summary>
		void IDisposable.Dispose()
		{
			Dispose( true );
		}

		private void Dispose( bool disposing )
		{
			if( disposing )
			{
				// Unsubscribing before disposing the listener keeps the handler from running
				// against a listener that is already gone.
				UnsubscribeNotifications();
				UnsubscribeSafetyGlobalSettingsChanged();
				FailsafeAccessControlProviderListener.Dispose();
				m_Password = null;
			}
		}


		/// <summary>
		/// Suspend notification about changes.
		/// </summary>
		public void SuspendNotifications()
		{
			UnsubscribeNotifications();
		}

		/// <summary>
		/// Resume Notifications.
		/// </summary>
		public void ResumeNotifications()
		{
			// Only protected CPUs listen for changes; an unprotected one stays suspended after a
			// resume.
			if( SubscriptionNeeded() )
			{
				SubscribeNotifications();
			}
		}

		/// <summary>
		/// Gets the current rights.
		/// </summary>
		/// <returns>The login state as AccessRights object.</returns>
		/// <remarks>This method has no side effects.</remarks>
		public AccessRight GetCurrentRights()
		{
			// The global lock overrides everything, including user management and a prior password
			// login, but only for protected CPUs.
			if (IsProtected && (!m_SafetyGlobalSettings.SafetyModificationsPossible) )
			{
				return AccessRight.NoAccess;
			}
			// With project user management, the stored right is ignored and the user's safety
			// right decides alone.
			if (m_UmacAuthorization.IsProjectProtected)
			{
				if ( !m_UmacAuthorization.HasUserSafetyRight() )
				{
					return AccessRight.NoAccess;
				}
				return AccessRight.Full;
			}
			else
			{
				return m_AccessRight;
			}
		}

		/// <summary>
		/// performs a login with the password of this plc.
		/// Has no effect if no password is set.
		/// </summary>
		/// <returns>The login state as AccessRights object.</returns>
		public AccessRight Login(IWorkingContext wc)
		{
			wc = wc ?? m_WorkingContext;
			var failsafeDevSetting = (IFailsafeDevSetting) wc.DlcManager.Load(Dlcs.DevSettingDispatch);
			// Either developer setting grants full access before any lock or login check, and
			// nothing is recorded for the transaction.
			if (failsafeDevSetting.IsDeveloperSettingActive(DevelopmentSettings.PreprogPreviouslyCompiled) ||
				failsafeDevSetting.IsDeveloperSettingActive(DevelopmentSettings.SkipSignatureVerification))
			{
				return AccessRight.Full;
			}

			// Unlike GetCurrentRights, this path shows the lock feedback and records NoAccess for
			// the transaction without changing m_AccessRight.
			if (IsProtected && (!m_SafetyGlobalSettings.SafetyModificationsPossible) )
			{
				m_AccessDeniedFeedback.Show(FailsafeAccessDeniedFeedbackType.Euchner);
				FailsafeAccessControlTransactionHandling.SetAccessRight(m_CpuIdentifier, AccessRight.NoAccess);
				return AccessRight.NoAccess;
			}

			AccessRight oldAccessRight = m_AccessRight;
			if (m_UmacAuthorization.IsProjectProtected)
			{
				m_AccessRight = m_UmacAuthorization.HasUserSafetyRight() ? AccessRight.Full : AccessRight.NoAccess;
				if (m_AccessRight == AccessRight.NoAccess)
				{
					m_AccessDeniedFeedback.Show(FailsafeAccessDeniedFeedbackType.Umac);
				}

			}
			else if (m_AccessRight != AccessRight.Full && PasswordRequestNeeded && FailsafeAccessControlTransactionHandling.IsTransactionAuthorizationNeeded(m_CpuIdentifier))
			{
				ShowPasswordDialog(wc);
			}

			// OnAccessRightChanged also records the right, but the unconditional call below
			// records it even when nothing changed, which marks the CPU as decided in the
			// transaction.
			if (oldAccessRight != m_AccessRight)
			{
				OnAccessRightChanged();
			}
			FailsafeAccessControlTransactionHandling.SetAccessRight(m_CpuIdentifier, m_AccessRight);
			return m_AccessRight;
		}

		/// <summary>
		/// Sets the login state without requesting a login
		/// </summary>
		/// <param name="accessRight">Access level</param>
		public void SetLoginState(AccessRight accessRight)
		{
			// Only a real change triggers notification, resubscription and password recaching.
			if (m_AccessRight != accessRight)
			{
				m_AccessRight = accessRight;
				OnAccessRightChanged();
			}
		}

		/// <summary>
		///Init the file access data and access password
		/// </summary>
		private void InitAccessData()
		{
			// The password type must exist before any dialog can be opened.
			m_PasswordType = FailsafePasswordService.CreatePasswordType(m_Cpu);
			bool hasPassword = UpdateCachedPassword();

			// The global lock is tested first: when modifications are blocked, user management is
			// bypassed and the result is NoAccess.
			if (m_SafetyGlobalSettings.SafetyModificationsPossible && m_UmacAuthorization.IsProjectProtected)
			{
				m_AccessRight = m_UmacAuthorization.HasUserSafetyRight() ? AccessRight.Full : AccessRight.NoAccess;
			}
			else if ( !m_SafetyGlobalSettings.SafetyModificationsPossible | hasPassword )
			{
				m_AccessRight = AccessRight.NoAccess;
			}
			else
			{
				// Without a password or lock the CPU starts at Read, not Full, so Login still runs
				// its checks.
				m_AccessRight = AccessRight.Read;
			}
		}

		/// <summary>
		/// Shows a password dialog.
		/// </summary>
		private void ShowPasswordDialog(IWorkingContext wc)
		{
			IFailsafePasswordDialog passwordDialog;
			// If the dialog component cannot be loaded, access is denied instead of granted.
			if( !TryGetDialogProxy( out passwordDialog ) )
			{
				m_AccessRight = AccessRight.NoAccess;
				return;
			}

			// Under Openness automation no dialog can be shown, so access is denied rather than
			// blocking on user input.
			var engineeringState = m_OpennessStateFactoryWrapper.CreateEngineeringStateInstance(m_WorkingContext, true);
			if(engineeringState.ExternalApplicationMode)
			{
				m_AccessRight = AccessRight.NoAccess;
				return;
			}

			// The dialog uses the cached password, which may belong to a password deleted in this
			// transaction.
			m_AccessRight = passwordDialog.OpenPasswordDialog(m_Cpu.Id, m_Cpu.Name, m_Password, m_PasswordType,wc)
								? AccessRight.Full
								: AccessRight.NoAccess;
		}

		/// <summary>
		/// Tries the get dialog proxy.
		/// </summary>
		/// <param name="passwordDialog">Open password dialog proxy.</param>
		/// <returns>True, if the password dialog is loaded; false otherwise.</returns>
		private bool TryGetDialogProxy( out IFailsafePasswordDialog passwordDialog )
		{
			// we have to testify for a missing password dialog, since in some programs the dlc is not available
			if( m_DialogProxy == null )
			{
				// A failed load leaves the proxy null, so the load is retried on each call until
				// it succeeds.
				m_DialogProxy =
					m_WorkingContext.DlcManager.Load(
						Dlcs.ProtectionDialogManager, new DlcVersion() ) as IFailsafePasswordDialog;
			}

			passwordDialog = m_DialogProxy;
			return m_DialogProxy != null;
		}

		/// <summary>
		/// Control if the FailsafeAccessProviderListener is activated or deactivated.
		/// </summary>
		private void ControlFailsafeAccessProviderListener()
		{
			if( SubscriptionNeeded() )
			{
				SubscribeNotifications();
				return;
			}

			UnsubscribeNotifications();
		}

		/// <summary>
		/// Returns true in case of registering for Failsafe object changed event handler is needed.
		/// False otherwise.
		/// </summary>
		/// <returns>Returns true in case of registering for Failsafe object changed event handler is needed. False otherwise.</returns>
		private bool SubscriptionNeeded()
		{
			return IsProtected;
		}

		/// <summary>
		/// Subscribe events to listen to changes.
		/// </summary>
		private void SubscribeNotifications()
		{
			FailsafeAccessControlProviderListener.ResumeNotifications();
			// Removing before adding keeps the handler attached once even when subscribe runs
			// repeatedly.
			FailsafeAccessControlProviderListener.FailsafeObjectsChanged -= FailsafeAccessControlProviderListenerOnFailsafeObjectsChanged;
			FailsafeAccessControlProviderListener.FailsafeObjectsChanged += FailsafeAccessControlProviderListenerOnFailsafeObjectsChanged;
		}

		/// <summary>
		/// Unsubscribe events to listen to changes.
		/// </summary>
		private void UnsubscribeNotifications()
		{
			FailsafeAccessControlProviderListener.SuspendNotifications();
			FailsafeAccessControlProviderListener.FailsafeObjectsChanged -= FailsafeAccessControlProviderListenerOnFailsafeObjectsChanged;
		}

		/// <summary>
		/// Eventhandler method for the failsave object changed event.
		/// </summary>
		/// <param name="sender">The event sender.</param>
		/// <param name="failsafeObjectChangedEventArgs">Given event args.</param>
		private void FailsafeAccessControlProviderListenerOnFailsafeObjectsChanged(object sender,
			IFailsafeObjectChangedEventArgs failsafeObjectChangedEventArgs)
		{
			// Only the first change per CPU in a transaction is handled; once a right was
			// recorded, later changes pass.
			if (FailsafeAccessControlTransactionHandling.IsTransactionAuthorizationNeeded(m_CpuIdentifier))
			{
				if (!m_SafetyGlobalSettings.SafetyModificationsPossible)
				{
					m_AccessDeniedFeedback.Show(FailsafeAccessDeniedFeedbackType.Euchner);
					FailsafeAccessControlTransactionHandling.SetAccessRight(m_CpuIdentifier, AccessRight.NoAccess);
				}
				else if(FailsafeAccessControlTransactionHandling.OpennessTransactionIsActive)
				{
					if (m_AccessRight != AccessRight.Full)
					{
						FailsafeAccessControlTransactionHandling.SetAccessRight(m_CpuIdentifier, AccessRight.NoAccess);
					}
				}
				else
				{
					// Outside Openness the request is deferred and handled when the transaction's
					// pending requests are processed.
					FailsafeAccessControlTransactionHandling.RegisterNeedsPwRequest(m_CpuIdentifier);
				}
			}
		}

		/// <summary>
		/// Executes all necessary steps and handling if the access right changed.
		/// </summary>
		private void OnAccessRightChanged()
		{
			FailsafeAccessControlTransactionHandling.SetAccessRight(m_CpuIdentifier, m_AccessRight);
			ControlFailsafeAccessProviderListener();
			// Recached after each change so a later deletion of the password is still detected by
			// IsCpuValidAndGotPasswordDeletedInCurrentTransaction.
			UpdateCachedPassword();
			m_LoginStateChangedNotification.NotifyLoginStateChanged(m_Cpu);
		}

		/// <summary>
		/// Updates the cached password of the plc.
		/// </summary>
		private bool UpdateCachedPassword()
		{
			m_Password = IsCpuValidWithPassword ? m_Cpu.FailsafeProgram.Password : null;
			return m_Password != null;
		}

		/// <summary>
		/// Starts lisetning to global settings change.
		/// </summary>
		private void SubscribeSafetyGlobalSettingsChanged()
		{
			m_SafetyGlobalSettings.SafetyModificationsPossibleChanged += SafetyGlobalSettings_SafetyModificationsPossibleChanged;
		}

		/// <summary>
		/// Stops lisetning to global settings change.
		/// </summary>
		private void UnsubscribeSafetyGlobalSettingsChanged()
		{
			m_SafetyGlobalSettings.SafetyModificationsPossibleChanged -= SafetyGlobalSettings_SafetyModificationsPossibleChanged;
		}

		/// <summary>
		/// Handles the login state if safety modifications state.
		/// </summary>
		/// <param name="sender">The object that raised the event.</param>
		/// <param name="e">The event data.</param>
		private void SafetyGlobalSettings_SafetyModificationsPossibleChanged(object sender, EventArgs e)
		{
			// Recomputes rights from the lock and user management; without user management it
			// returns the stored right, so lifting the lock does not grant access by itself.
			SetLoginState(GetCurrentRights());
			if ( m_SafetyGlobalSettings.SafetyModificationsPossible && !m_UmacAuthorization.IsProjectProtected )
			{
				// The lock feedback is hidden only when user management is off; with it on, the
				// feedback stays.
				m_AccessDeniedFeedback.Hide(FailsafeAccessDeniedFeedbackType.Euchner);
			}
		}

	}
}
