/*
 * Hands out one safety mode service per failsafe connection and caches it until that connection
 * signals it is disposing. Each service is built as either a Plus or a Classic variant, paired
 * with the matching deactivation service. The variant follows the connection's protocol when an
 * online connection exists. Otherwise it follows the card reader slot's file system, or whether
 * the controller is a Plus PLC. On attach the component registers the interfaces its Resolve calls
 * ask for. Each cached connection is also registered with a notification service, whose services
 * are disposed on detach.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.SafetyGlobalSettings;
using Siemens.Welrator.Safety.Online.Security;
using Siemens.Welrator.Safety.Telemetry;
using Dlcs = global::Siemens.Welrator.Safety.Interface.Dlcs;

namespace Siemens.Welrator.Safety.Online.SafetyModeService
{
    internal class SafetyModeServiceFactory : AbstractDlc, ISafetyModeServiceFactory
    {
        /// <summary>
        /// Holds at most one service per connection; the same dictionary instance is handed to the
        /// notification service in the constructor.
        /// </summary>
        private readonly Dictionary<IFailsafeConnection, ISafetyModeService> m_SafetyModeServices;
        private readonly FailsafeServiceNotificationService<ISafetyModeService> m_SafetyModeNotificationService;
        /// <summary>
        /// Resolved again on every access rather than stored.
        /// </summary>
        private IFOnlineDlc FOnlineDlc => Resolve<IFOnlineDlc>();
        private ICardReaderService CardReaderService => Resolve<ICardReaderService>();

        /// <summary>
        /// Static, so the assembly iteration is shared by all instances; it is repeated on later
        /// attaches only while IterateOverAssemblySet has not yet returned true.
        /// </summary>
        private static bool s_IsLoaded = false;

        protected override void OnPostAttach()
        {
            if (!s_IsLoaded)
            {
                Common.Security.AssemblyIterator iterator = new Common.Security.AssemblyIterator();
                s_IsLoaded = iterator.IterateOverAssemblySet(OnlineLoader.AssembliesGlobal);
            }

            // Each interface that a Resolve call in this class asks for is registered here.
            Register<IRuntimegroupLogic>(Dlcs.RuntimegroupLogic);
            Register<IFeedbackService>(Dlcs.FeedbackService);
            Register<ICommandProcessor>(Dlcs.CommandProcessor);
            Register<IFailsafePasswordDialog>(Dlcs.ProtectionDialogManager);
            Register<ISynchronizeInvoke>("Siemens.Automation.Basics.Synchronizer.ThreadSynchronizer");
            Register<IFOnlineDlc>(Dlcs.FOnlineDlc);
            Register<IOnlineEventProvider>(Dlcs.OnlineEventProvider);
            Register<ICardReaderService>(Dlcs.CardReaderService);
            Register<ISafetyGlobalSettings>(Dlcs.SafetyGlobalSettings);
            Register<ISafetyModeServiceTelemetry>("Siemens.Simatic.Safety.Telemetry.Dlc.SafetyTelemetry");
        }

        /// <summary>
        /// Only the notification service's services are disposed here; the cache dictionary is left
        /// as it is.
        /// </summary>
        protected override void OnPreDetach()
        {
            m_SafetyModeNotificationService.DisposeServices();
        }

        /// <summary>
        /// Private, so other classes cannot create instances with new; the notification service is
        /// told to use the Delete change type.
        /// </summary>
        private SafetyModeServiceFactory()
        {
            m_SafetyModeServices = new Dictionary<IFailsafeConnection, ISafetyModeService>();
            m_SafetyModeNotificationService = new FailsafeServiceNotificationService<ISafetyModeService>(m_SafetyModeServices, ModelChangeTypes.Delete);
        }

        public ISafetyModeService GetOrCreateSafetyModeService(IFailsafeConnection connection)
        {
            // A null connection is rejected before any cache lookup.
            if(connection == null)
            {
                throw new ArgumentNullException(nameof(connection));
            }

            // Repeated calls with the same connection return the same cached instance without
            // building a new one.
            if (m_SafetyModeServices.ContainsKey(connection))
            {
                return m_SafetyModeServices[connection];
            }

            ISafetyModeService safetyModeService;
            // With an online connection, only the s7Protocol type selects the Plus variant, and
            // every other type selects Classic.
            if(connection.Connection != null)
            {
                if(connection.Connection.Type == Automation.OnlineAccess.OnlineInterface.OamConnectionType.s7Protocol)
                {
                    safetyModeService = CreatePlusSafetyModeService(connection);
                }
                else
                {
                    safetyModeService = CreateClassicSafetyModeService(connection);
                }
            }
            else
            {
                // Without an online connection, a card reader or card reader slot target decides
                // by its slot file system. For example, S71500 gives Plus, and any other value
                // gives Classic.
                if(connection.TryGetOnlineControllerTarget(out ICoreObject admin) &&
                    (admin.IsTypeOf(typeof(CardReaderData)) || admin.IsTypeOf(typeof(CardReaderSlotData))))
                {
                    if(CardReaderService.GetSlotInfo(admin).FileSystemType == EpromFileSystemType.S71500)
                    {
                        safetyModeService = CreatePlusSafetyModeService(connection);
                    }
                    else
                    {
                        safetyModeService = CreateClassicSafetyModeService(connection);
                    }
                }
                else if (IecplUtilitiesFacade.Instance.IsPlusPLC(connection.OfflineControllerTarget ?? connection.OnlineControllerTarget))
                {
                    safetyModeService = CreatePlusSafetyModeService(connection);
                }
                else
                {
                    safetyModeService = CreateClassicSafetyModeService(connection);
                }
            }

            // The key cannot already be present here because of the ContainsKey check above.
            // Caching, notification registration and the disposing subscription happen only for
            // newly created services.
            m_SafetyModeServices.Add(connection, safetyModeService);
            m_SafetyModeNotificationService.Register(connection);
            connection.FailsafeConnectionDisposing += OnRemoveSafetyModeService;

            return safetyModeService;
        }

        /// <summary>
        /// Resolves the connection for the controller target through the online component, then
        /// takes the same path as the connection overload, including its null check.
        /// </summary>
        public ISafetyModeService GetOrCreateSafetyModeService(ICoreObject controllerTarget)
        {
            IFailsafeConnection connection = FOnlineDlc.GetOrCreateConnection(controllerTarget);
            return GetOrCreateSafetyModeService(connection);
        }

        /// <summary>
        /// Unsubscribes only when the connection is still cached. The removed service is not
        /// disposed here.
        /// </summary>
        private void OnRemoveSafetyModeService(object sender, EventArgs e)
        {
            IFailsafeConnection connection = (IFailsafeConnection)sender;
            if (m_SafetyModeServices.ContainsKey(connection))
            {
                m_SafetyModeServices.Remove(connection);
                connection.FailsafeConnectionDisposing -= OnRemoveSafetyModeService;
            }
        }

        /// <summary>
        /// The deactivation service shares the connection's failsafe online service. Life-list and
        /// card-reader connections get a constructor without an online event provider. Every other
        /// connection resolves one for its offline controller target.
        /// </summary>
        private ClassicSafetyModeService CreateClassicSafetyModeService(IFailsafeConnection connection)
        {
            var safetyModeDeactivationService = new SafetyModeDeactivationService.ClassicSafetyModeDeactivationService(FOnlineDlc.GetOrCreateFailsafeOnlineService(connection), FailsafeObjectFactory);

            if (IsLifeListOrCardReaderConnection(connection))
            {
                return new ClassicSafetyModeService(
                    FailsafeObjectFactory,
                    Resolve<ISynchronizeInvoke>(),
                    FOnlineDlc,
                    Resolve<IRuntimegroupLogic>(),
                    Resolve<IFailsafePasswordDialog>(),
                    Resolve<IFeedbackService>(),
                    connection,
                    Resolve<ISafetyGlobalSettings>(),
                    safetyModeDeactivationService);
            }

            return new ClassicSafetyModeService(
                    FailsafeObjectFactory,
                    Resolve<ISynchronizeInvoke>(),
                    FOnlineDlc,
                    Resolve<IRuntimegroupLogic>(),
                    Resolve<IFailsafePasswordDialog>(),
                    Resolve<IFeedbackService>(),
                    connection,
                    Resolve<IOnlineEventProvider>(connection.OfflineControllerTarget),
                    Resolve<ISafetyGlobalSettings>(),
                    safetyModeDeactivationService);
        }

        /// <summary>
        /// Built the same way as the Classic variant, but the Plus service also receives the
        /// command processor and the telemetry service.
        /// </summary>
        private PlusSafetyModeService CreatePlusSafetyModeService(IFailsafeConnection connection)
        {
            var safetyModeDeactivationService = new SafetyModeDeactivationService.PlusSafetyModeDeactivationService(FOnlineDlc.GetOrCreateFailsafeOnlineService(connection), FailsafeObjectFactory);

            if (IsLifeListOrCardReaderConnection(connection))
            {
                return new PlusSafetyModeService(
                    FailsafeObjectFactory,
                    Resolve<ISynchronizeInvoke>(),
                    FOnlineDlc,
                    Resolve<IRuntimegroupLogic>(),
                    Resolve<IFailsafePasswordDialog>(),
                    Resolve<IFeedbackService>(),
                    Resolve<ICommandProcessor>(),
                    connection,
                    Resolve<ISafetyGlobalSettings>(),
                    Resolve<ISafetyModeServiceTelemetry>(), 
                    safetyModeDeactivationService);
            }

            return new PlusSafetyModeService(
                    FailsafeObjectFactory,
                    Resolve<ISynchronizeInvoke>(),
                    FOnlineDlc,
                    Resolve<IRuntimegroupLogic>(),
                    Resolve<IFailsafePasswordDialog>(),
                    Resolve<IFeedbackService>(),
                    Resolve<ICommandProcessor>(),
                    connection,
                    Resolve<IOnlineEventProvider>(connection.OfflineControllerTarget),
                    Resolve<ISafetyGlobalSettings>(),
                    Resolve<ISafetyModeServiceTelemetry>(),
                    safetyModeDeactivationService);
        }

        /// <summary>
        /// Checks the offline controller target, or the online one when the offline target is null.
        /// The result is true if that target has either the life-list or the card-reader scope.
        /// </summary>
        private bool IsLifeListOrCardReaderConnection(IFailsafeConnection connection)
        {
            return IecplUtilitiesFacade.Instance.IsScopeLifeList(connection.OfflineControllerTarget ?? connection.OnlineControllerTarget) ||
                IecplUtilitiesFacade.Instance.IsScopeCardReader(connection.OfflineControllerTarget ?? connection.OnlineControllerTarget);
        }
    }
}
