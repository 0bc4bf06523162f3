/*
 * Ties the project's user-management protection state and the logged-on user to the login state
 * and F-passwords of every fail-safe CPU. The constructor subscribes to project-protection and
 * current-user change events. When protection is switched on, every F-CPU gets Modify access, its
 * F-password is removed, and then UmacProtectionStateChanged subscribers are raised. When the user
 * changes in a protected project, each F-CPU gets Modify or Read depending on the user's safety
 * right, and a per-CPU notification is sent. Dispose detaches both subscriptions and drops all
 * registered handlers.
 */
using Siemens.Automation.CommonServices.AccessControl;
using Siemens.Automation.DomainObject.ObjectFrameLegacy;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Umac.BL.AccessControl.Authorization;
using Siemens.Automation.Umac.BL.ProjectProtection;
using Siemens.Automation.Umac.BL.UserManagement.Administration;
using Siemens.Automation.Umac.BL.UserManagement.Authentication;
using Siemens.Welrator.HwConfiguration.Basics.Services.DomainObject;
using Siemens.Welrator.HwConfiguration.BusinessLogic.PkiContainer.UserStoreConfiguration;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.Utilities;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical;
using Siemens.Welrator.Safety.Telemetry;
using Siemens.Welrator.Safety.Telemetry.Dto;
using System;
using System.Collections.Generic;
using System.Linq;
using IDomainObject = global::Siemens.Automation.DomainObject.IDomainObject;

namespace Siemens.Welrator.Safety.Tia.AccessControl.UMAC
{
    /// <summary>
    /// Must be disposed: the two services it subscribes to hold references back to this instance
    /// and keep calling its handlers until Dispose runs.
    /// </summary>
    internal class SafetyUmacService : ISafetyUmacAuthorization, ISafetyUmac, ISafetyUmacPLC, ISafetyUmacEventing, ISafetyUmacAction, IDisposable
    {
        private readonly IProjectProtectionService m_ProjectProtectionService;
        private readonly IAccessControlCheckFacade m_AccessControlCheckFacade;
        private readonly ILogonServiceFacade m_LogonServiceFacade;
        private readonly IFomTechnicalCoreObjectsBlFactory m_FomFactory;
        private readonly IFailsafeObjectFactory m_ObjectFactory;
        private readonly ICoreContext m_CoreContext;
        private readonly IFailsafeAccessControl m_AccessControl;
        private readonly IAccessControlTelemetry m_AccessControlTelemetry;
        private readonly ILoginStateChangedNotification m_LoginStateChangedNotification;
        private readonly IUmacModeProviderFactory m_UmacModeProviderFactory;
        private readonly ICoreToDomainObjectSupport m_CoreToDomainObjectSupport;

        public bool IsProjectProtected => m_ProjectProtectionService.IsProjectProtected;

        /// <summary>
        /// Backing delegate for the public event. It is changed only through the register and
        /// deregister helpers, so each target and method pair appears at most once.
        /// </summary>
        private event EventHandler<UmacProtectionStateChangedEventArgs> m_UmacProtectionStateChanged;

        /// <summary>
        /// Right name passed to the access-control check in HasUserSafetyRight. The same right
        /// decides Modify versus Read when the user changes.
        /// </summary>
        public string UmacEngineeringRightName => "SAFETY_MODIFY_PLC_PROGRAM";

        internal SafetyUmacService(
            IProjectProtectionService projectProtectionService,
            IAccessControlCheckFacade accessControlCheckFacade,
            ILogonServiceFacade logonServiceFacade,
            IFomTechnicalCoreObjectsBlFactory fomFactory,
            IFailsafeObjectFactory objectFactory,
            ICoreContext coreContext,
            IFailsafeAccessControl accessControl,
            IAccessControlTelemetry accessControlTelemetry,
            ILoginStateChangedNotification loginStateChangedNotification,
            IUmacModeProviderFactory umacModeProviderFactory,
            ICoreToDomainObjectSupport coreToDomainObjectSupport)
        {
            m_ProjectProtectionService = projectProtectionService ??
                                         throw new ArgumentNullException(nameof(projectProtectionService));
            m_AccessControlCheckFacade = accessControlCheckFacade ??
                                         throw new ArgumentNullException(nameof(accessControlCheckFacade));
            m_LogonServiceFacade = logonServiceFacade ?? throw new ArgumentNullException(nameof(logonServiceFacade));
            m_FomFactory = fomFactory ?? throw new ArgumentNullException(nameof(fomFactory));
            m_ObjectFactory = objectFactory ?? throw new ArgumentNullException(nameof(objectFactory));
            m_CoreContext = coreContext ?? throw new ArgumentNullException(nameof(coreContext));
            m_AccessControl = accessControl ?? throw new ArgumentNullException(nameof(accessControl));
            m_AccessControlTelemetry = accessControlTelemetry ??
                                       throw new ArgumentNullException(nameof(accessControlTelemetry));
            m_LoginStateChangedNotification = loginStateChangedNotification ??
                                              throw new ArgumentNullException(nameof(loginStateChangedNotification));
            m_UmacModeProviderFactory = umacModeProviderFactory ??
                                        throw new ArgumentNullException(nameof(umacModeProviderFactory));
          m_CoreToDomainObjectSupport = coreToDomainObjectSupport ?? throw new ArgumentNullException(nameof(coreToDomainObjectSupport));

          // These subscriptions are undone only in Dispose(true).
          m_ProjectProtectionService.ProjectProtectedStateChanged += OnProjectProtectedStateChanged;
            m_LogonServiceFacade.CurrentUserChanged += OnCurrentUserChanged;
        }

        /// <summary>
        /// Throws if the project is not protected. When it is protected but no identity is
        /// available, it returns null rather than an empty identity.
        /// </summary>
        public IUmacIdentity GetUser()
        {
            if (!IsProjectProtected)
            {
                throw new InvalidOperationException(
                    "Project is not protected. Call IsProjectProtected before to check the protection state.");
            }

            IIdentity umacIdentity = m_LogonServiceFacade.UserIdentity;

            IUmacIdentity user = null;

            if (umacIdentity != null)
            {
                user = new SafetyUmacIdentity(umacIdentity);
            }

            return user;
        }

        public bool HasUserSafetyRight()
        {
            if (!IsProjectProtected)
            {
                throw new InvalidOperationException("Project is not protected! Call IsProjectProtected before, to check the protection state!");
            }

            return m_AccessControlCheckFacade.Check(UmacEngineeringRightName);
        }

        /// <summary>
        /// Custom accessors route adding through the duplicate check, so subscribing the same
        /// handler twice still yields one call per change.
        /// </summary>
        public event EventHandler<UmacProtectionStateChangedEventArgs> UmacProtectionStateChanged
        {
            add => RegisterUmacProtectionStateChangedEventHandler(value);
            remove => DeregisterUmacProtectionStateChangedEventHandler(value);
        }

        public void RemoveFPassword(IFCpu cpu)
        {
            if (cpu == null)
            {
                throw new ArgumentNullException(nameof(cpu));
            }
            
            // Writing, flag suppression and telemetry happen only when the reader reports a
            // password, so calling this on a CPU without one does nothing.
            if (HasPassword(cpu))
            {
                // Writes null through a password writer built for this CPU's model.
                m_FomFactory.CreatePasswordWriter(cpu, cpu.CpuModel).Write(null);

                // Done after the write, so the Plus-CPU changed-password flag set by this removal
                // is reset afterwards.
                SuppressNotificationOfChangedFPasswordForPlusCpus(cpu);
                m_AccessControlTelemetry.FProgramPasswordRemovedByUmac(new PlcInformation(cpu.TypeInformation.TargetFamily), "N/A");
            }
        }

        public bool IsUmacAtPlcSupported(IUnspecificCpu cpu)
        {
            return GetUmacMode(cpu) != UmacMode.Disabled;
        }

        /// <summary>
        /// Classic CPUs return Disabled without any domain-object lookup. For all other CPUs, the
        /// wrapped core object is resolved to its IHwTarget domain object, and the provider the
        /// factory builds for it supplies the mode.
        /// </summary>
        public UmacMode GetUmacMode(IUnspecificCpu cpu)
        {
            if (cpu.TypeInformation.IsClassic)
            {
                return UmacMode.Disabled;
            }

            ICoreObject coreObject = cpu.ExtractEncapsulatedCoreObject();

            IDomainObject domainObject = m_CoreToDomainObjectSupport.TryGetDomainObject(typeof(IHwTarget), coreObject);
            return m_UmacModeProviderFactory.Create((IHwTarget) domainObject).UmacMode;
        }

        public void Dispose()
        {
          Dispose(true);
          GC.SuppressFinalize(this);
        }

    /// <summary>
    /// With disposing false nothing is released; only event detachment is done, and only on the
    /// managed path.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
      if (disposing)
      {
        m_ProjectProtectionService.ProjectProtectedStateChanged -= OnProjectProtectedStateChanged;
        m_LogonServiceFacade.CurrentUserChanged -= OnCurrentUserChanged;
        m_UmacProtectionStateChanged = null;
      }
    }

        private void RegisterUmacProtectionStateChangedEventHandler(EventHandler<UmacProtectionStateChangedEventArgs> handlerToRegister)
        {
            // A null invocation list means no handlers yet, so the check returns false and the
            // handler is added.
            if (IsHandlerAlreadyRegisteredToEvent(m_UmacProtectionStateChanged?.GetInvocationList(), handlerToRegister))
            {
                return;
            }

            m_UmacProtectionStateChanged += handlerToRegister;
        }

        private void DeregisterUmacProtectionStateChangedEventHandler(EventHandler<UmacProtectionStateChangedEventArgs> handlerToDeregister)
        {
            // Because registration keeps a single copy, one removal fully detaches a handler;
            // removing one never added leaves the delegate unchanged.
            m_UmacProtectionStateChanged -= handlerToDeregister;
        }

        private void OnProjectProtectedStateChanged(object sender, ProjectProtectedStateChangedEventArgs e)
        {
            // Passwords are removed before subscribers are raised, so handlers already see every
            // F-CPU without an F-password and with Modify access.
            RemoveFPasswords(e);
            RaiseUmacProtectionStateChanged(this, e.ProjectProtectedState);
        }

        private void RaiseUmacProtectionStateChanged(object sender, bool protectionState)
        {
            m_UmacProtectionStateChanged?.Invoke(sender, new UmacProtectionStateChangedEventArgs(protectionState));
        }

        private static bool IsHandlerAlreadyRegisteredToEvent<T>(IEnumerable<Delegate> invocationListOfEvent, EventHandler<T> handlerToCheck) where T : EventArgs
        {
            // Matches on Target and Method instead of delegate identity. For example, two
            // separately created delegates for the same instance method on the same object count
            // as one, while two different lambdas on that object do not. Static handlers have a
            // null Target and match by Method alone.
            return invocationListOfEvent != null && invocationListOfEvent.Any(x => x.Target == handlerToCheck.Target && x.Method == handlerToCheck.Method);
        }

        private void RemoveFPasswords(ProjectProtectedStateChangedEventArgs eventArgs)
        {
            // Only the switch to protected triggers removal; switching protection off leaves
            // passwords and login states as they are.
            if (eventArgs.ProjectProtectedState)
            {
                RemoveAllFPasswords();
            }
        }

        private void RemoveAllFPasswords()
        {
            foreach (IFCpu cpu in GetAllFCpus())
            {
                // Login state is set to Modify for each CPU before its password is removed, CPU by
                // CPU.
                m_AccessControl.SetLoginState(cpu.Id, AccessRight.Modify);
                RemoveFPassword(cpu);
            }
        }

        private IEnumerable<IFCpu> GetAllFCpus()
        {
            // Queries the core context again on every call, so CPUs added since the last call are
            // included. The raw S7 controller core objects are handed to TryCreateList to obtain
            // the IFCpu wrappers.
            return m_ObjectFactory.TryCreateList<IFCpu>(CommonUtilities.GetAllCoreObjectsOfType(S7ControllerTargetData.TypeId, m_CoreContext, false, default(CollectionFlag)).ToListAndDispose());
        }

        private bool HasPassword(IFCpu fCpu)
        {
            FOM.CoreObjects.Technical.Additionals.IPasswordReader reader = m_FomFactory.CreatePasswordReader(fCpu, fCpu.CpuModel);
            return reader.HasPassword;
        }

        private void OnCurrentUserChanged(object sender, CurrentUserChangedEventArgs e)
        {
            // A change to a null identity or an unprotected project is ignored, so the existing
            // login states stay in place.
            if (IsProjectProtected && e.UserIdentity != null)
            {
                foreach (IFCpu cpu in GetAllFCpus())
                {
                    // HasUserSafetyRight is evaluated once per CPU but checks the same right, so
                    // every CPU gets the same value. The protection check above keeps it from
                    // throwing unless protection changes during the loop.
                    m_AccessControl.SetLoginState(cpu.Id, HasUserSafetyRight() ? AccessRight.Modify : AccessRight.Read);
                    // Sent right after each CPU's state is set, so listeners see the new state.
                    m_LoginStateChangedNotification.NotifyLoginStateChanged(cpu);
                }
            }
        }

        private static void SuppressNotificationOfChangedFPasswordForPlusCpus(IFCpu cpu)
        {
            // Non-Plus CPUs are left untouched.
            if (cpu.TypeInformation.IsPlus)
                cpu.FProgramSettings.FProgramPasswordChanged = false;
        }
    }
}
