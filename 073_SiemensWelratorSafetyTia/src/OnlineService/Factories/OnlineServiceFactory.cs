/*
 * Gives out one failsafe online service per connection and caches it in a dictionary under an id
 * from the connection id generator. A device or controller target is turned into a connection by a
 * resolved connection factory, then looked up or created by connection. A new service gets
 * resolved dependencies, some as delegates that resolve per core object later. Services leave the
 * cache when they raise their can-be-disposed event. When a service has no underlying connection,
 * a matching online down/upload service may be returned in its place.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.FolderService;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.OnlineAccess.OnlineInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using IOamConnection = Siemens.Automation.OnlineAccess.OnlineInterface.IOMSConnection;
using IOamOnlineEventProvider = Siemens.Automation.OnlineAccess.OnlineInterface.IOMSOnlineEventProvider;
using Siemens.Welrator.PlcLanguages.Online.RidService;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common.Extension;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.ServiceContainer;
using Siemens.Welrator.Safety.Interfaces;
using Siemens.Welrator.Safety.Tia.OnlineService.Connections;
using Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer;
using ISafetyOnlineServiceProvider = global::Siemens.Welrator.Safety.Online.FOM.Package.ISafetyOnlineServiceProvider;

namespace  Siemens.Welrator.Safety.Tia.OnlineService.Factories
{
    internal class OnlineServiceFactory : AbstractFactory, IOnlineServiceFactory
    {
        /// <summary>
        /// Created on first use through IdGenerator, not in the constructor.
        /// </summary>
        Connections.IConnectionIdGenerator m_ConnectionIdGenerator;

        public OnlineServiceFactory(IServiceContainer serviceContainer)
            : base(serviceContainer)
        {
            // Maps connection ids to services. Entries are added in
            // GetOrCreateFailsafeOnlineService and removed in
            // OnFailsafeOnlineServiceCanBeDisposed.
            OnlineServicesDictionary = new Dictionary<string, IFailsafeOnlineService>();
        }

        protected override void RegisterServices()
        {
            // Most registrations name a Dlcs entry, while the Register calls with two type
            // arguments map an interface to a concrete type.
            Register<ISafetyOnlineServiceProvider>(Dlcs.SafetyOnlineServiceProvider);
            Register<IGenericBrowser>(Dlcs.GenericBrowser);
            Register<IFolderService>(Dlcs.FolderService);
            Register<IClassifier>(Dlcs.FailsafeClassifierService);
            Register<ILoadServiceNotifications>(Dlcs.FailsafeLoadService);
            Register<IOnlineCommandInvoke>(Dlcs.OnlineCommandInvoke);
            Register<IConnectionFactory>(Dlcs.ConnectionFactoryDlc);
            Register<IOnlineServiceBlFactory, OnlineServiceBlFactory>();
            Register<IProxysFactory, ProxysFactory>();
            Register<IConnectionIdGeneratorFactory, ConnectionIdGeneratorFactory>();
            Register<IOnlineEventProvider>(Dlcs.OnlineEventProvider);
            Register<IRidServiceFactory>(Dlcs.SplOnlineRidService);
            Register<IIecplTargetPublicFacade>(Dlcs.IecplUtilities);
            Register<IIecplInfoPublicFacade>(Dlcs.IecplUtilities);
        }

        private Dictionary<string, IFailsafeOnlineService> OnlineServicesDictionary { get; }
        private Connections.IConnectionIdGenerator IdGenerator
        {
            // The generator factory is resolved and asked only once, and later reads reuse the
            // stored generator.
            get { return m_ConnectionIdGenerator ?? (m_ConnectionIdGenerator = Resolve<IConnectionIdGeneratorFactory>().CreateConnectionIdGenerator()); }
        }
        
        public IFailsafeOnlineService GetOrCreateFailsafeOnlineService(IProgrammableDevice device)
        {
            // The device's encapsulated core object is the controller target that the connection
            // lookup uses.
            return GetOrCreateFailsafeOnlineService(GetControllerTarget(device));
        }

        public IDirectSplHookOmsAccess GetDirectSplHookOmsAccess(IOamConnection omsConnection)
        {
            return Resolve<IProxysFactory>().GetDirectSplHookOmsAccess(omsConnection);
        }
        
        public IFailsafeOnlineService GetOrCreateFailsafeOnlineService(ICoreObject controllerTarget)
        {
            // The connection factory is resolved per controller target, then asked for an existing
            // or new connection.
            IFailsafeConnection connection = Resolve<IConnectionFactory>(controllerTarget).GetOrCreateConnection(controllerTarget);
            return GetOrCreateFailsafeOnlineService(connection);
        }

        public IFailsafeOnlineService GetOrCreateFailsafeOnlineService(IFailsafeConnection fConnection)
        {
            // The cache key is the generator's id for the connection, so two connection objects
            // with the same id share one service.
            string key = IdGenerator.GetUniqueConnectionId(fConnection);

            IFailsafeOnlineService failsafeOnlineService;

            if (!OnlineServicesDictionary.TryGetValue(key, out failsafeOnlineService))
            {
                // Delegate arguments resolve their service per core object only when the online
                // service calls them. The others are resolved once, here.
                failsafeOnlineService = new FailsafeOnlineService(fConnection,
                                                                  co => Resolve<IOnlineEventProvider>(co),
                                                                  Resolve<IOnlineServiceBlFactory>(),
                                                                  Resolve<IGenericBrowser>(),
                                                                  Resolve<IFailsafeObjectFactory>(),
                                                                  Resolve<IClassifier>(),
                                                                  co => Resolve<IConnectionFactory>(co),
                                                                  co => Resolve<ILoadServiceNotifications>(co),
                                                                  co => Resolve<IOnlineCommandInvoke>(co),
                                                                  co => Resolve<IFolderService>(co),
                                                                  co => (IHFCapableOnlineService)Resolve<ISafetyOnlineServiceProvider>(co).GetService(typeof(IHFCapableOnlineService)),
                                                                  Resolve<IRidServiceFactory>(),
                                                                  Resolve<IIecplTargetPublicFacade>(),
                                                                  Resolve<IIecplInfoPublicFacade>()
                                                                  );

                OnlineServicesDictionary.Add(key, failsafeOnlineService);

                // The subscription lets the service take itself out of the cache later, and
                // removal unsubscribes again.
                failsafeOnlineService.FailsafeOnlineServiceCanBeDisposed += OnFailsafeOnlineServiceCanBeDisposed;
            }

            // With no underlying connection, the code looks for a service whose down/upload
            // connection is online for the same offline controller target. The loop does not stop
            // at a match, so the last match wins, and the new service stays cached anyway.
            if (failsafeOnlineService.FailsafeConnection.Connection == null)
            {
                foreach (IFailsafeOnlineService onlineService in OnlineServicesDictionary.Values)
                {
                    if (onlineService.FailsafeConnection is IDownUploadConnection)
                    {
                        if (onlineService.FailsafeConnection.Connection.State == OamConnectionState.ONLINE)
                        {
                            // Selected ControllerTarget has no OAM connection, but is part of multiuple ES-Configuration
                            if (onlineService.FailsafeConnection.OfflineControllerTarget.Equals(failsafeOnlineService.FailsafeConnection.OfflineControllerTarget))
                            {
                                failsafeOnlineService = onlineService;
                            }
                        }
                    }
                }
            }

            return failsafeOnlineService;
        }

        /// <summary>
        /// Removal looks up the sender's FConnectionIdentifier. When that key is not in the
        /// dictionary, the handler stays subscribed and the service is not disposed.
        /// </summary>
        private void OnFailsafeOnlineServiceCanBeDisposed(object sender, EventArgs e)
        {
            IFailsafeOnlineService failsafeOnlineService = (IFailsafeOnlineService)sender;

            if (OnlineServicesDictionary.ContainsKey(failsafeOnlineService.FailsafeConnection.FConnectionIdentifier))
            {
                // The entry is removed and unsubscribed before Dispose, so a later lookup cannot
                // return the disposed service.
                OnlineServicesDictionary.Remove(failsafeOnlineService.FailsafeConnection.FConnectionIdentifier);
                failsafeOnlineService.FailsafeOnlineServiceCanBeDisposed -= OnFailsafeOnlineServiceCanBeDisposed;
                failsafeOnlineService.Dispose();
            }
        }

        private ICoreObject GetControllerTarget(IProgrammableDevice device)
        {
            return device.ExtractEncapsulatedCoreObject();
        }
    }
}
