/*
 * Builds per-PLC access-control managers by wiring resolved services into new feedback, listener
 * and safety-detector objects. Each manager gets its own listener and detector, while every
 * listener made by one factory shares a single event provider that is created on first use.
 * RegisterServices maps the interfaces these builders resolve, and Dispose releases the shared
 * event provider once.
 */
using System;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Blocks.DOLExternal.PlusOB;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.SafetyGlobalSettings;
using Siemens.Welrator.Safety.Interface.Security;
using Siemens.Welrator.Safety.Interface.ServiceContainer;
using Siemens.Welrator.Safety.Interface.Utilities;
using Siemens.Welrator.Safety.Interfaces;
using Siemens.Welrator.Safety.Tia.AccessControl.Feedback;
using Siemens.Welrator.Safety.Tia.AccessControl.UMAC;
using Siemens.Welrator.Safety.Tia.Common.EventHandling;

namespace Siemens.Welrator.Safety.Tia.AccessControl
{
    internal class FailsafeAccessControlProviderFactory : AbstractFactory, IFailsafeAccessControlProviderFactory, IDisposable
    {
        private IFailsafeObjectsChangedEventProvider m_EventProvider;
        private bool m_Disposed;
        public FailsafeAccessControlProviderFactory(IServiceContainer serviceContainer) : base(serviceContainer)
        {
        }

        public IFailsafeAccessControlProviderPlcManager CreateFailsafeAccessControlProviderPlcManager(IFCpu plc, IFailsafeAccessControlTransactionHandling failsafeAccessControlTransactionHandling, ILoginStateChangedNotification loginStateChangedNotification)
        {
            // A new denied-feedback object is built for each manager, combining the UMAC feedback
            // service with the general feedback service.
            IFailsafeAccessDeniedFeedback failsafeAccessDeniedFeedback = new FailsafeAccessDeniedFeedback(Resolve<ISafetyUmacFeedback>(), Resolve<IFeedbackService>());
            // The manager receives a newly made listener for this PLC; the transaction handling
            // and login-state notification come from the caller unchanged.
            return new FailsafeAccessControlProviderPlcManager(failsafeAccessControlTransactionHandling, ServiceContainer.WorkingContext, plc, CreateFailsafeAccessControlProviderListener(plc), Resolve<IFailsafePassword>(), loginStateChangedNotification, Resolve<ISafetyGlobalSettings>(), failsafeAccessDeniedFeedback, Resolve<ISafetyUmacAuthorization>(), OpennessStateFactoryWrapper.GetInstance());
        }

        private IFailsafeAccessControlSafetyDetector CreateFailsafeAccessControlSafetyDetector()
        {
            return new FailsafeAccessControlSafetyDetector(Resolve<IClassifier>(), Resolve<IFailsafeObjectFactory>());
        }

        private IFailsafeAccessControlProviderListener CreateFailsafeAccessControlProviderListener(IFCpu cpu)
        {
            // Each listener gets its own detector but the shared event provider, so all PLC
            // listeners observe the same event source.
            return new FailsafeAccessControlProviderListener(cpu, GetFailsafeAccessControlEventProvider(), CreateFailsafeAccessControlSafetyDetector(), Resolve<IFailsafeDevSettingDispatch>());
        }

        protected override void RegisterServices()
        {
            Register<IClassifier>(Dlcs.FailsafeClassifierService);
            Register<IFailsafeKnowHowFactory>(Dlcs.FailsafeKnowHowFactory);
            Register<ICoreContext>(Dlcs.CoreContext);
            Register<IFailsafeEventManager>(Dlcs.FailsafeEventManager);
            Register<IFailsafeDevSettingDispatch>(Dlcs.DevSettingDispatch);
            // The password service may be absent; this is the only registration marked that way.
            Register<IFailsafePassword>(Dlcs.FailsafePasswordService).AllowServiceNotPresent();
            Register<ISafetyGlobalSettings>(Dlcs.SafetyGlobalSettings);
            Register<IFeedbackService>(Dlcs.FeedbackService);
            Register<IOBEventSupport>(Dlcs.OBManager);
            Register<ISafetyUmacAuthorization>(Dlcs.SafetyUmacAuthorizationServiceDlc);
            Register<ISafetyUmacFeedback>(Dlcs.SafetyUmacFeedbackServiceDlc);
        }

        private IFailsafeObjectsChangedEventProvider GetFailsafeAccessControlEventProvider()
        {
            // Created lazily on the first listener, so a factory that never builds a manager never
            // creates an event provider.
            if (m_EventProvider == null)
            {
                m_EventProvider = new FailsafeAccessControlEventHandlerPlugin(Resolve<ICoreContext>(),
                    Resolve<IFailsafeObjectFactory>(), Resolve<IFailsafeEventManager>(),
                    new FailsafeAccessControlEventFilterFactory(Resolve<IFailsafeDevSettingDispatch>(), Resolve<IOBEventSupport>()),
                    Resolve<IClassifier>(), Resolve<IFailsafeKnowHowFactory>().LibraryKnowHow);
            }
            return m_EventProvider;
        }

        public void Dispose()
        {
            // Repeated calls return at once, so the event provider is disposed at most once; the
            // ?. skips it when no manager was ever built.
            if (m_Disposed)
            {
                return;
            }
            m_Disposed = true;

            ((IDisposable)m_EventProvider)?.Dispose();
        }
    }
}
