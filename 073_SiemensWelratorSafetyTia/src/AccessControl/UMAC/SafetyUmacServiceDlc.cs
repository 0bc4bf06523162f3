using Siemens.Automation.CommonServices;
using Siemens.Automation.Umac.BL.AccessControl.Authorization;
using Siemens.Automation.Umac.BL.AccessControl.Authorization.AccessControlProvider;
using Siemens.Automation.Umac.BL.UserManagement.Authentication;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Automation.Umac.BL.ProjectProtection;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical;
using Siemens.Welrator.Safety.Telemetry;
using Siemens.Welrator.HwConfiguration.BusinessLogic.PkiContainer.UserStoreConfiguration;
using Siemens.Automation.DomainObject.ObjectFrameLegacy;
using System;
using IAccessControlCheckFacade = global::Siemens.Automation.CommonServices.AccessControl.IAccessControlCheckFacade;
using Dlcs = global::Siemens.Welrator.Safety.Interface.Dlcs;

namespace Siemens.Welrator.Safety.Tia.AccessControl.UMAC
{
    /// <summary>
    /// Uses the UMAC BL COM interfaces to notify the engineer UMAC user when he tries to change the safety program of a protected project.
    /// </summary>
    internal class SafetyUmacServiceDlc : AbstractDlc, ISafetyUmacAuthorization, ISafetyUmac, ISafetyUmacPLC, ISafetyUmacEventing, ISafetyUmacAction, ISafetyUmacFeedback
    {
        #region Private members

        /// <summary>
        /// Created on first use by the SafetyUmacService property and disposed in OnPreDetach.
        /// </summary>
        private SafetyUmacService m_SafetyUmacService;

        private SafetyUmacFeedbackService m_SafetyUmacFeedbackService;

        #endregion Private members

        #region Constructor

        private SafetyUmacServiceDlc()
        {
        }

        #endregion Constructor

        #region Properties

        /// <summary>
        /// Resolving is deferred to the first access, so every interface it needs must already be
        /// registered in OnPostAttach. The lazy creation is not guarded against concurrent first
        /// access.
        /// </summary>
        protected SafetyUmacService SafetyUmacService
        {
            get
            {
                if (m_SafetyUmacService == null)
                {
                    m_SafetyUmacService = new SafetyUmacService(
                        Resolve<IProjectProtectionService>(),
                        Resolve<IAccessControlCheckFacade>(),
                        Resolve<ILogonServiceFacade>(),
                        Resolve<IFomTechnicalCoreObjectsBlFactory>(),
                        Resolve<IFailsafeObjectFactory>(),
                        Resolve<ICoreContext>(),
                        Resolve<IFailsafeAccessControl>(),
                        Resolve<IAccessControlTelemetry>(),
                        Resolve<ILoginStateChangedNotification>(),
                        Resolve<IUmacModeProviderFactory>(),
                        Resolve<ICoreToDomainObjectSupport>()
                        );
                }
                return m_SafetyUmacService;
            }
        }

        protected SafetyUmacFeedbackService SafetyUmacFeedbackService
        {
            get
            {
                if (m_SafetyUmacFeedbackService == null)
                {
                    // The engineering state is created from the current working context; it
                    // decides whether the access-denied message box is displayed.
                    m_SafetyUmacFeedbackService = new SafetyUmacFeedbackService(
                        Resolve<IFeedbackService>(),
                        Resolve<IFeedbackMessageFactory>(),
                        Interface.Utilities.OpennessStateFactoryWrapper.GetInstance().CreateEngineeringStateInstance(WorkingContext,true));
                }
                return m_SafetyUmacFeedbackService;
            }
        }

        #endregion Properties

        #region AbstractDlc implementation

        /// <summary>
        /// Executed after the connection to the TIA Openness DLC concept has been established.
        /// </summary>
        protected override void OnPostAttach()
        {
            // The base attach runs first, before the service registrations below.
            base.OnPostAttach();

            Register<IProjectProtectionService>(Dlcs.ProjectProtectionService);
            Register<IAccessControlCheckFacade>(Dlcs.AccessControlCheckFacade);
            Register<ILogonServiceFacade>(Dlcs.UmacLogonServiceFacade);
            Register<Automation.ObjectFrame.ICoreContext>(Dlcs.CoreContext);
            Register<IFomTechnicalCoreObjectsBlFactory, FomTechnicalCoreObjectsBlFactory>();
            Register<IFailsafeAccessControl>(Dlcs.FailsafeAccessControl);
            Register<IFeedbackService>(Dlcs.FeedbackService);
            Register<IFeedbackMessageFactory>(Dlcs.UmacFeedbackMessageFactory);
            // Telemetry is registered by its full DLC name instead of a Dlcs constant.
            Register<IAccessControlTelemetry>("Siemens.Welrator.Safety.Telemetry.Dlc.SafetyTelemetry");
            Register<ILoginStateChangedNotification>(Dlcs.FailsafeAccessControlProviderService);
            Register<IUmacModeProviderFactory>(Dlcs.UmacModeProviderFactory);
            Register<ICoreToDomainObjectSupport>(Dlcs.HwTargetProvider);
        }

        /// <summary>
        /// Executed when the AbstractDlc shall disconnect from TIA Openness DLC concept.
        /// </summary>
        protected override void OnPreDetach()
        {
            // Only a service that was actually created is disposed; the feedback service needs no
            // disposal.
            if (null != m_SafetyUmacService)
            {
                m_SafetyUmacService.Dispose();
            }

            // The base detach runs last, after the service it depends on has been disposed.
            base.OnPreDetach();
        }

        #endregion AbstractDlc implementation

        #region SafetyUmacService properties

        /// <summary>
        /// Gets a value indicating whether the project is protected by UMAC or not.
        /// </summary>
        public bool IsProjectProtected
        {
            get
            {
                // Reading this property creates the service on first access.
                return SafetyUmacService.IsProjectProtected;
            }
        }

        /// <summary>
        /// Gets UMAC right name for ingineering right required to change safety program.
        /// </summary>
        public string UmacEngineeringRightName
        {
            get
            {
                return SafetyUmacService.UmacEngineeringRightName;
            }
        }

        #endregion

        #region SafetyUmacServicefunctions

        /// <summary>
        /// Gets the user.
        /// </summary>
        /// <returns></returns>
        public IUmacIdentity GetUser()
        {
            return SafetyUmacService.GetUser();
        }

        /// <summary>
        /// Determines whether the specified engineer user has safety right.
        /// </summary>
        /// <returns></returns>
        public bool HasUserSafetyRight()
        {
            return SafetyUmacService.HasUserSafetyRight();
        }

        /// <summary>
        /// Occurs when [UMAC protection state changed].
        /// </summary>
        public event EventHandler<UmacProtectionStateChangedEventArgs> UmacProtectionStateChanged
        {
            add
            {
                // Handlers are forwarded to the service, so subscribing creates it. After
                // OnPreDetach has disposed it, a later access does not create a new one.
                SafetyUmacService.UmacProtectionStateChanged += value;
            }
            remove
            {
                SafetyUmacService.UmacProtectionStateChanged -= value;
            }
        }

        /// <summary>
        /// Removes the f password.
        /// </summary>
        /// <param name="cpu">The cpu.</param>
        public void RemoveFPassword(IFCpu cpu)
        {
            SafetyUmacService.RemoveFPassword(cpu);
        }

        /// <summary>
        /// Puts the message box to the Windows messages queue for display with the localized text from UMAC resource file
        /// saying that the user has no safety right
        /// </summary>
        public void ShowSafetyFunctionRightMissingMessageBox()
        {
            SafetyUmacFeedbackService.ShowSafetyFunctionRightMissingMessageBox();
        }

        /// <summary>
        /// Check if UMAC at PLC is supported.
        /// </summary>
        /// <param name="cpu">The cpu.</param>
        public bool IsUmacAtPlcSupported(IUnspecificCpu cpu)
        {
            return SafetyUmacService.IsUmacAtPlcSupported(cpu);
        }

        /// <summary>
        /// Gets the UMAC mode.
        /// </summary>
        /// <param name="cpu">The cpu.</param>
        public UmacMode GetUmacMode(IUnspecificCpu cpu)
        {
            return SafetyUmacService.GetUmacMode(cpu);
        }

        #endregion SafetyUmacServicefunctions

    }
}
