/*
 * Caches one failsafe connection per generated identifier and hands out the cached instance on
 * later requests. A target's kind decides whether a card-reader, life-list or go-online connection
 * is created; load operations get a down/upload connection instead. Each cached connection has its
 * disposing event wired to a handler that drops it from the cache. Every removal path unsubscribes
 * that handler first. Services are registered in OnPostAttach and must be present before any
 * connection is built, and detaching disposes every cached connection.
 */
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Utilities;
using Siemens.Welrator.Safety.Tia.OnlineService;
using Siemens.Welrator.Safety.Tia.OnlineService.Connections;
using Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using ISafetyOnlineServiceProvider = global::Siemens.Welrator.Safety.Online.FOM.Package.ISafetyOnlineServiceProvider;

namespace Siemens.Welrator.Safety.Tia.OnlineService.Factories
{
    internal class ConnectionFactoryDlc : AbstractDlc, IConnectionFactory
    {
        /// <summary>
        /// Stays null until IdGenerator is first read, so the generator factory is resolved only
        /// after OnPostAttach has registered it.
        /// </summary>
        private IConnectionIdGenerator m_ConnectionIdGenerator;

        /// <summary>
        /// The dictionary is created here, so it is never null; keys use the default case-sensitive
        /// string comparison.
        /// </summary>
        private ConnectionFactoryDlc()
        {
            FConnectionsDictionary = new Dictionary<string, IFailsafeConnection>();
        }

        protected override void OnPostAttach()
        {
            // These registrations back every Resolve call in the create methods below, so no
            // connection can be built before attach.
            Register<ISafetyOnlineServiceProvider>(Dlcs.SafetyOnlineServiceProvider);
            Register<IConnectionIdGeneratorFactory, ConnectionIdGeneratorFactory>();
            Register<ISynchronizeInvoke>("Siemens.Automation.Basics.Synchronizer.ThreadSynchronizer");
            Register<IOnlineEventProvider>(Dlcs.OnlineEventProvider);
            Register<IFOnlineDlc>(Dlcs.FOnlineDlc);
            Register<IProxysFactory, ProxysFactory>();
            Register<ICommandProcessor>(Dlcs.CommandProcessor);
        }

        protected override void OnPreDetach()
        {
            // Unsubscribes and disposes every cached connection, then drops the references.
            foreach (IFailsafeConnection fConnection in FConnectionsDictionary.Values)
            {
                // Unsubscribing before Dispose means that, should disposing raise the event, the
                // handler cannot remove entries from the dictionary while its values are being
                // enumerated. The dictionary is cleared once after the loop instead.
                fConnection.FailsafeConnectionDisposing -= OnFConnectionCanBeRemoved;
                fConnection.Dispose();
            }
            FConnectionsDictionary.Clear();
        }

        private Dictionary<string, IFailsafeConnection> FConnectionsDictionary { get; }

        /// <summary>
        /// Creates the generator on first read and returns the same instance afterwards.
        /// </summary>
        private IConnectionIdGenerator IdGenerator
        {
            get { return m_ConnectionIdGenerator ?? (m_ConnectionIdGenerator = Resolve<IConnectionIdGeneratorFactory>().CreateConnectionIdGenerator()); }
        }

        /// <summary>
        /// Card-reader slot data is checked first. An online controller target counts as life-list
        /// only when its scope is the life list. Any other object falls through to go-online.
        /// </summary>
        public FConnectionType GetFConnectionType(ICoreObject controllerTarget)
        {
            if (controllerTarget.IsTypeOf(typeof(CardReaderSlotData)))
            {
                return FConnectionType.CardReader;
            }
            if (controllerTarget.IsTypeOf(typeof(global::Siemens.Welrator.HwConfiguration.Online.Model.S7ControllerOnlineTargetData)) && IecplUtilitiesWrapper.GetInstance().IsScopeLifeList(controllerTarget))
            {
                return FConnectionType.LifeList;
            }
            return FConnectionType.GoOnline;
        }

        /// <summary>
        /// Raised only from DeleteConnection, with the discarded connection as sender, when a
        /// cached load connection proves unusable.
        /// </summary>
        public event EventHandler<EventArgs> OnActiveConnectionToTargetChanged;

        /// <summary>
        /// Binds each creator to this target. The go-online creator receives the resolved offline
        /// and online pair but passes on only the offline one.
        /// </summary>
        public IFailsafeConnection GetOrCreateConnection(ICoreObject target)
        {
            return GetOrCreateConnection(target,
                (id) => CreateCardReaderConnection(target, id),
                (id) => CreateLifeListConnection(target, id),
                (offlineTarget, onlineTarget, id) => CreateGoOnlineConnection(offlineTarget, id));
        }

        /// <summary>
        /// Only down/upload and go-online connections are closed; card-reader and life-list
        /// connections stay cached. Identifiers are collected first and removed after the loop,
        /// because removing during the foreach over Values would break the enumerator.
        /// </summary>
        public void CloseProjectConnections()
        {
            IList<string> connectionIds = new List<string>();
            foreach (IFailsafeConnection fConnection in FConnectionsDictionary.Values.Where(c => c is IDownUploadConnection || c is IGoOnlineConnection))
            {
                connectionIds.Add(fConnection.FConnectionIdentifier);
                fConnection.FailsafeConnectionDisposing -= OnFConnectionCanBeRemoved;
                fConnection.Dispose();
            }
            connectionIds.ForEach(c => FConnectionsDictionary.Remove(c));
        }

        /// <summary>
        /// A usable cached connection is returned as is. An unusable one is dropped and rebuilt.
        /// Returns false only when the prerequisite check for a fresh connection fails, and throws
        /// when the connection is lost and cannot be re-established.
        /// </summary>
        public bool TryGetOrCreateLoadConnection(ILoadConnectionDecorator loadConnection, out IFailsafeConnection fConnection)
        {
            if (loadConnection == null)
            {
                throw new ArgumentNullException(nameof(loadConnection));
            }
            // The key is derived from the offline target, so repeated loads for the same offline
            // CPU map to the same cache entry.
            string uniqueDownUploadConnectionId = IdGenerator.GetUniqueDownUploadConnectionId(loadConnection.OfflineTarget);
            bool needsNewConnection = !FConnectionsDictionary.TryGetValue(uniqueDownUploadConnectionId, out fConnection);
            if (!needsNewConnection && !IsConnectionUsable(loadConnection, fConnection))
            {
                DeleteConnection(uniqueDownUploadConnectionId, fConnection);
                needsNewConnection = true;
            }
            if (needsNewConnection)
            {
                if (!CheckConnectionDataBeforeCreateFConnection(loadConnection.DomainServiceLoadConnection))
                {
                    return false;
                }
                fConnection = CreateLoadConnection(loadConnection, uniqueDownUploadConnectionId);
            }
            return true;
        }

        /// <summary>
        /// The default branch covers go-online and any other type value. It resolves the
        /// offline/online pair before the cache lookup, so that lookup runs even on a cache hit.
        /// </summary>
        private IFailsafeConnection GetOrCreateConnection(ICoreObject target, Func<string, IFailsafeConnection> cardReaderCreation, Func<string, IFailsafeConnection> lifeListCreation, Func<ICoreObject, ICoreObject, string, IFailsafeConnection> goOnlineCreation)
        {
            switch (GetFConnectionType(target))
            {
                default:
                    {
                        (ICoreObject, ICoreObject) offlineAndOnlineTarget = GetOfflineAndOnlineTarget(target);
                        return GetOrCreateConnection(target, (id) => goOnlineCreation(offlineAndOnlineTarget.Item1, offlineAndOnlineTarget.Item2, id));
                    }
                    case FConnectionType.LifeList:
                    return GetOrCreateConnection(target, (id) => lifeListCreation(id));
                    case FConnectionType.CardReader:
                    return GetOrCreateConnection(target, (id) => cardReaderCreation(id));
            }
        }

        /// <summary>
        /// An online controller target is taken as the online side and its offline partner is
        /// looked up. Any other object is taken as the offline side and its online partner is
        /// looked up. The tuple is returned offline first.
        /// </summary>
        private (ICoreObject offlineTarget, ICoreObject onlineTarget) GetOfflineAndOnlineTarget(ICoreObject target)
        {
            ICoreObject offlineObject, onlineObject;

            if (target.IsTypeOf(typeof(global::Siemens.Welrator.HwConfiguration.Online.Model.S7ControllerOnlineTargetData)))
            {
                onlineObject = target;
                offlineObject = Resolve<IFOnlineDlc>().GetOfflineObject(onlineObject);
            }
            else
            {
                offlineObject = target;
                onlineObject = Resolve<IFOnlineDlc>().GetOnlineObject(offlineObject);

            }
            return (offlineObject, onlineObject);
        }

        /// <summary>
        /// Order matters. The offline target must first be a failsafe CPU. Next, a missing
        /// connection is re-established, or an exception is thrown. Last, the online target, or the
        /// card-reader slot when there is none, must be a failsafe online CPU. A non-failsafe side
        /// gives false.
        /// </summary>
        private bool CheckConnectionDataBeforeCreateFConnection(Siemens.Automation.DomainServices.ILoadConnection loadConnection)
        {
            IFailsafeObjectFactory failsafeFactory = Resolve<IFailsafeObjectFactory>();
            if (!failsafeFactory.TryCreate<IUnspecificCpu>(loadConnection.OfflineTarget, out IUnspecificCpu _))
            {
                return false;
            }
            if (loadConnection.Connection == null && !loadConnection.ReConnect())
            {
                throw new InvalidOperationException("Connection lost and no reconnect possible!");
            }
            if (!failsafeFactory.TryCreate<IUnspecificOnlineCpu>(loadConnection.OnlineTarget ?? loadConnection.CardReaderSlot, out IUnspecificOnlineCpu _))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// A hit returns the cached instance without checking its state. On a miss the creator runs
        /// once, and the result is subscribed and stored. If the creator throws, nothing is cached.
        /// </summary>
        private IFailsafeConnection GetOrCreateConnection(ICoreObject controllerTarget, Func<string, IFailsafeConnection> createFunction)
        {
            string uniqueConnectionId = IdGenerator.GetUniqueConnectionId(controllerTarget);
            if (!FConnectionsDictionary.TryGetValue(uniqueConnectionId, out IFailsafeConnection value))
            {
                value = createFunction(uniqueConnectionId);
                value.FailsafeConnectionDisposing += OnFConnectionCanBeRemoved;
                FConnectionsDictionary.Add(uniqueConnectionId, value);
            }
            return value;
        }

        /// <summary>
        /// The HF-capable online service is passed as a delegate, so it is resolved per core object
        /// whenever the connection calls it.
        /// </summary>
        private IDownUploadConnection CreateDownUploadConnection(ICoreObject offlineCpu, ICoreObject onlineDevice, Siemens.Automation.OnlineAccess.OnlineInterface.IConnection connection, string fConnectionId)
        {
            return new DownUploadConnection(offlineCpu, onlineDevice, connection, fConnectionId, Resolve<IFailsafeObjectFactory>(), Resolve<ISynchronizeInvoke>(), (o) => (IHFCapableOnlineService)Resolve<ISafetyOnlineServiceProvider>(o).GetService(typeof(IHFCapableOnlineService)), Resolve<IProxysFactory>(), Resolve<ICommandProcessor>());
        }

        private ICardReaderConnection CreateCardReaderConnection(ICoreObject cardReader, string fConnectionId)
        {
            return new CardReaderConnection(cardReader, fConnectionId, Resolve<IFailsafeObjectFactory>(), Resolve<ISynchronizeInvoke>(), (o) => (IHFCapableOnlineService)Resolve<ISafetyOnlineServiceProvider>(o).GetService(typeof(IHFCapableOnlineService)), Resolve<IProxysFactory>(), Resolve<ICommandProcessor>());
        }

        private ILifeListConnection CreateLifeListConnection(ICoreObject onlineCpu, string fConnectionId)
        {
            return new LifeListConnection(onlineCpu, fConnectionId, Resolve<IFailsafeObjectFactory>(), Resolve<ISynchronizeInvoke>(), (o) => (IHFCapableOnlineService)Resolve<ISafetyOnlineServiceProvider>(o).GetService(typeof(IHFCapableOnlineService)), Resolve<IProxysFactory>(), Resolve<ICommandProcessor>());
        }

        /// <summary>
        /// Only go-online connections also receive an online event provider, resolved for the
        /// offline CPU.
        /// </summary>
        private IGoOnlineConnection CreateGoOnlineConnection(ICoreObject offlineCpu, string fConnectionId)
        {
            return new GoOnlineConnection(offlineCpu, fConnectionId, Resolve<IFailsafeObjectFactory>(), Resolve<ISynchronizeInvoke>(), (o) => (IHFCapableOnlineService)Resolve<ISafetyOnlineServiceProvider>(o).GetService(typeof(IHFCapableOnlineService)), Resolve<IProxysFactory>(), Resolve<IOnlineEventProvider>(offlineCpu), Resolve<ICommandProcessor>());
        }

        /// <summary>
        /// Removes by the connection's own identifier and unsubscribes only while it is still
        /// cached, so a repeated event or an already removed connection changes nothing.
        /// </summary>
        private void OnFConnectionCanBeRemoved(object sender, EventArgs e)
        {
            IFailsafeConnection fConnection = (IFailsafeConnection)sender;
            if (FConnectionsDictionary.ContainsKey(fConnection.FConnectionIdentifier))
            {
                FConnectionsDictionary.Remove(fConnection.FConnectionIdentifier);
                fConnection.FailsafeConnectionDisposing -= OnFConnectionCanBeRemoved;
            }
        }

        /// <summary>
        /// Examples: an invalid connection gives false. A valid one in state Ok, whose node matches
        /// the load connection's node (or the load connection has none), gives true. If the state
        /// is not Ok or the nodes differ, the result is true only when the state is LostSync and
        /// ReConnect succeeds. For example, Ok with a changed node gives false, and ReConnect is
        /// not attempted.
        /// </summary>
        private bool IsConnectionUsable(ILoadConnectionDecorator loadConnection, IFailsafeConnection fConnection)
        {
            bool result = true;
            if (!fConnection.IsValid())
            {
                result = false;
            }
            else if (fConnection.Connection.State != Siemens.Automation.OnlineAccess.OnlineInterface.OamConnectionState.Ok || (loadConnection.Connection != null && fConnection.Connection.Node != loadConnection.Connection.Node))
            {
                result = fConnection.Connection.State == Siemens.Automation.OnlineAccess.OnlineInterface.OamConnectionState.LostSync && loadConnection.ReConnect();
            }
            return result;
        }

        /// <summary>
        /// The connection is only removed and unsubscribed here, not disposed, before listeners are
        /// notified.
        /// </summary>
        private void DeleteConnection(string connectionId, IFailsafeConnection fConnection)
        {
            FConnectionsDictionary.Remove(connectionId);
            fConnection.FailsafeConnectionDisposing -= OnFConnectionCanBeRemoved;
            OnActiveConnectionToTargetChanged?.Invoke(fConnection, new EventArgs());
        }

        /// <summary>
        /// Dictionary.Add would throw on an existing key; this is only reached after a cache miss
        /// or a deletion of that key.
        /// </summary>
        private IFailsafeConnection CreateLoadConnection(ILoadConnectionDecorator loadConnection, string connectionId)
        {
            IFailsafeConnection fConnection = CreateDownUploadConnection(loadConnection.OfflineTarget, loadConnection.OnlineTarget ?? loadConnection.CardReaderSlot, loadConnection.Connection, connectionId);
            fConnection.FailsafeConnectionDisposing += OnFConnectionCanBeRemoved;
            FConnectionsDictionary.Add(connectionId, fConnection);
            return fConnection;
        }

    }
}
