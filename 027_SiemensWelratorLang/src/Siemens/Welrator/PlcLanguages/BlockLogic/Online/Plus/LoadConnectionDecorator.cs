/*
 * Wraps a load connection returned by the domain service and forwards most members to it
 * unchanged. The offline target is the one member it changes: any target that is not a card reader
 * slot is passed through the resolver, so callers get its software target instead. The decorator
 * owns the wrapped connection, and disposing the decorator disposes that connection when it
 * implements IDisposable. Both constructor arguments are required.
 */
using System;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Automation.OnlineAccess.OnlineInterface;
using Siemens.Welrator.Lang.CrossReference;
using Siemens.Welrator.Lang.Symbols.TagSystem;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Online.Plus
{
    /// <summary>
    /// This decorator wraps the <see cref="ILoadConnection"/> object returned from the build-in <see cref="ILoadConnectionService"/> 
    /// to add capabilities for the PLC programming languages.
    /// </summary>
    internal class LoadConnectionDecorator : ILoadConnectionDecorator, IDisposable
    {
        /// <summary>
        /// The flag is set before any cleanup, so a second call does nothing. When disposing is
        /// true, the wrapped connection is disposed as well, and it must not be used through this
        /// decorator afterwards. When disposing is false, nothing is released.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                disposedValue = true;
                if (disposing)
                {
                    if (DomainServiceLoadConnection is IDisposable disposableConnection)
                    {
                        disposableConnection.Dispose();
                    }
                }
            }
        }

        public void Dispose()
        {
            // Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
            Dispose(disposing: true);
        }

        /// <summary>
        /// A null argument throws ArgumentNullException here, so the forwarding properties and
        /// OfflineTarget can use both references without null checks.
        /// </summary>
        public LoadConnectionDecorator(ILoadConnection loadConnection, ISWTargetResolver swTargetResolver)
        {
            DomainServiceLoadConnection = loadConnection ?? throw new ArgumentNullException(nameof(loadConnection));
            SwTargetResolver = swTargetResolver ?? throw new ArgumentNullException(nameof(swTargetResolver));
        }

        /// <summary>
        /// This is assigned only in the constructor, and every forwarding property reads through
        /// it.
        /// </summary>
        public ILoadConnection DomainServiceLoadConnection { get; private set; }

        public ICoreObject CardReaderSlot => DomainServiceLoadConnection.CardReaderSlot;

        public ClientSession ClientSession => DomainServiceLoadConnection.ClientSession;

        public IConnection Connection => DomainServiceLoadConnection.Connection;

        public ICoreObject OfflineTarget
        {
            get
            {
                var target = DomainServiceLoadConnection.OfflineTarget;
                // Anything other than a card reader slot is resolved to its SW target
                if (!target.IsTypeOf(CardReaderSlotData.FullName))
                {
                    // Callers see the resolver's result, not the object the wrapped connection
                    // reported. Card reader slots skip the resolver and are returned as they are
                    // below.
                    return SwTargetResolver.GetSWTarget(target);
                }
                return target;
            }
        }

        private ISWTargetResolver SwTargetResolver { get; }

        public IOnlineItemAccess OnlineItemAccess => DomainServiceLoadConnection.OnlineItemAccess;

        public ICoreObject OnlineTarget => DomainServiceLoadConnection.OnlineTarget;

        /// <summary>
        /// Guards Dispose(bool) so that cleanup runs at most once.
        /// </summary>
        private bool disposedValue = false;
    }
}
