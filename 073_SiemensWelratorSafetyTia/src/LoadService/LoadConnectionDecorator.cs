using System;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.Online.Int.BL;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Automation.OnlineAccess.OnlineInterface;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
    /// <summary>
    /// This class is a decorator for the ILoadConnection interface
    /// It is based on the Decorator DesignPattern and Decorate the
    /// ILoadConnection interface class with the new ILoadConnectionDecorator
    /// This class decorate the OfflineTarget to be a SoftwareTarget when the
    /// offline target is a PLC.
    /// </summary>
    internal class LoadConnectionDecorator : ILoadConnectionDecorator, IDisposable
    {
        /// <summary>
        /// Guards Dispose so that the wrapped connection is disposed at most once.
        /// </summary>
        private bool m_DisposedValue;

        public ILoadConnection DomainServiceLoadConnection { get; }

        private ISWTargetResolver SwTargetResolver { get; }

        public LoadConnectionDecorator(ILoadConnection loadConnection, ISWTargetResolver swTargetResolver)
        {
            if (loadConnection == null)
            {
                throw new ArgumentNullException(nameof(loadConnection));
            }
            if (swTargetResolver == null)
            {
                throw new ArgumentNullException(nameof(swTargetResolver));
            }
            DomainServiceLoadConnection = loadConnection;
            SwTargetResolver = swTargetResolver;
        }

        #region Implemenation of ILoadConnectionDecorator

        /// <see cref="ILoadConnection.CardReaderSlot"/>>
        public ICoreObject CardReaderSlot => DomainServiceLoadConnection.CardReaderSlot;

        /// <see cref="ILoadConnection.ClientSession"/>>
        public ClientSession ClientSession => DomainServiceLoadConnection.ClientSession;

        /// <see cref="ILoadConnection.Connection"/>>
        public IConnection Connection => DomainServiceLoadConnection.Connection;

        /// <summary>
        /// If the offline target is a PLC then we want to convert it to
        /// a software target for uniform access to the offline objects.
        /// </summary>
        public ICoreObject OfflineTarget
        {
            get
            {
                // Read from the wrapped connection on each access; the resolved software target is
                // not cached.
                var loadConnectionOfflineTarget = DomainServiceLoadConnection.OfflineTarget;
                //If the load connection offline target is not a PLC then
                //return it as is.
                if (!loadConnectionOfflineTarget.IsControllerTarget())
                {
                    // Non-controller targets pass through unchanged, so callers may still get a
                    // non-software target.
                    return loadConnectionOfflineTarget;
                }
                //If the load connection offline target is a PLC then
                //convert it to a software target and then return it
                return SwTargetResolver.GetSWTarget(loadConnectionOfflineTarget);
            }
        }

        /// <see cref="ILoadConnection.OfflineTargetName"/>>
        public string OfflineTargetName => DomainServiceLoadConnection.OfflineTargetName;

        /// <see cref="ILoadConnection.OnlineItemAccess"/>>
        public IOnlineItemAccess OnlineItemAccess => DomainServiceLoadConnection.OnlineItemAccess;

        /// <see cref="ILoadConnection.OnlineTarget"/>>
        public ICoreObject OnlineTarget => DomainServiceLoadConnection.OnlineTarget;

        /// <see cref="ILoadConnection.ReConnect"/>>
        public bool ReConnect()
        {
            return DomainServiceLoadConnection.ReConnect();
        }
        #endregion Implemenation of ILoadConnectionDecorator

        #region Implemenation of IDisposable

        protected virtual void Dispose(bool disposing)
        {
            if (m_DisposedValue)
            {
                return;
            }
            m_DisposedValue = true;
            // Only disposes the wrapped connection if it implements IDisposable; the decorator
            // does not hold any unmanaged resources of its own.
            if (disposing)
            {
                (DomainServiceLoadConnection as IDisposable)?.Dispose();
            }
        }

        /// <see cref="IDisposable.Dispose()"/>
        public void Dispose()
        {
            Dispose(true);
        }
        #endregion Implemenation of IDisposable
    }
}
