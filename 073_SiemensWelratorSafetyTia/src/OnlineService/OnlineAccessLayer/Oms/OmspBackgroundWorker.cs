/*
 * Provides a disposable base for background workers that get an OMS client session, connecting
 * when no OMS connection is passed in and raising legitimation through a delegate run on the
 * synchronizer. Every wait polls in 500 ms steps and aborts with FOnlineOmsException once disposal
 * sets the finish flag. Dispose then blocks up to 30 seconds for ManualReset to be signalled,
 * which this base class never does itself.
 */
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Automation.OnlineAccess.OnlineInterface;
using Siemens.Welrator.Safety.Interface.Exceptions;
using Siemens.Welrator.Safety.Interface.Exceptions.OMS;
using Siemens.Welrator.Safety.Interface.Security;
using System;
using System.ComponentModel;
using System.Threading;

namespace Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer.Oms
{
    internal abstract class OmspBackgroundWorker : IDisposable
    {
        protected ICoreObject Target { get; }
        protected IConnectionService ConnectionService { get; }
        protected IPasswordManager PasswordManager { get; }
        protected IOnlineConverterFactory OnlineEsVersionHandler { get; }
        protected ISynchronizeInvoke Synchronizer { get; }

        /// <summary>
        /// Created unsignalled; Dispose waits on it before releasing resources.
        /// </summary>
        protected ManualResetEvent ManualReset { get; private set; }
        protected bool Disposed { get; private set; }

        /// <summary>
        /// Volatile because Dispose sets it while WaitFor may be polling it on another thread.
        /// </summary>
        volatile bool m_WaitingForFinish;
        /// <summary>
        /// Win32 error code that turns a legitimation failure into FOnlineOmsException instead of
        /// rethrowing the Win32Exception.
        /// </summary>
        private const int ERROR_NOT_ENOUGH_QUOTA = 1816;

        protected OmspBackgroundWorker(ICoreObject target, IConnectionService connectionService, IPasswordManager passwordManager,
            IOnlineConverterFactory onlineEsVersionHandler, ISynchronizeInvoke synchronizer)
        {
            Target = target;
            ConnectionService = connectionService;
            PasswordManager = passwordManager;
            OnlineEsVersionHandler = onlineEsVersionHandler;
            Synchronizer = synchronizer;
            ManualReset = new ManualResetEvent(false);
            m_WaitingForFinish = false;
        }

          /// <summary>
          /// A connection that is not an IOMSConnection, including null, makes this wait for the
          /// pending connect in asyncResult. Only a connection opened here is returned in
          /// connectionToClose, so the caller can close it; a reused connection leaves it null.
          /// </summary>
          protected ClientSession GetOrCreateLegitimatedClientSession(IConnection connection, IAsyncResult asyncResult, LegitimateForSpecificLevelDelegate legitDel, out IOMSConnection connectionToClose)
        {
            var localOmsConnection = connection as IOMSConnection;
            connectionToClose = null;
            if (localOmsConnection == null)
            {
                WaitFor(asyncResult);
                localOmsConnection = ConnectionService.EndTryConnectToOnline(asyncResult) as IOMSConnection;
                if (localOmsConnection == null)
                {
                    throw new FOnlineOmsException("Could not connect.");
                }

                connectionToClose = localOmsConnection;
            }

            var clientSession = localOmsConnection.ClientSession;

            LegitimateIfNecessary(clientSession, localOmsConnection, legitDel);
            return clientSession;
        }

        private void LegitimateIfNecessary(ClientSession clientSession, IOMSConnection localOmsConnection, LegitimateForSpecificLevelDelegate legitDel)
        {
            ServiceLegitimationLevel requestedLevel = ServiceLegitimationLevel.MemoryWriteAccess;
            // A current level whose number is lower than or equal to MemoryWriteAccess's counts as
            // enough, so no legitimation is requested.
            if (((int)clientSession.LegitimationLevel) <= ((int)requestedLevel))
            {
                return; // Already legitimated.
            }

            try
            {
                // The delegate runs through the synchronizer with the level and connection, and
                // its bool result reports success.
                IAsyncResult result = Synchronizer.BeginInvoke(legitDel, new object[] { requestedLevel, localOmsConnection });
                WaitFor(result);
                if ((bool)Synchronizer.EndInvoke(result))
                {
                    return; // All went allright
                }
            }
            catch (Win32Exception ex)
            {
                if (ex.NativeErrorCode != ERROR_NOT_ENOUGH_QUOTA)
                {
                    throw;
                }
                // Else: Fall through to throw Exception
            }
            // Reached when the delegate returns false or fails with the quota error.
            throw new FOnlineOmsException("Could not legitimate.");
        }

        private void WaitFor(IAsyncResult asyncResult)
        {
            // Each pass waits at most 500 ms. The loop ends when the operation completes or a
            // finish is requested, and a requested finish throws even if the operation has
            // completed.
            do
            {
                // Do nothing.
            } while (!asyncResult.AsyncWaitHandle.WaitOne(TimeSpan.FromMilliseconds(500)) && !m_WaitingForFinish);

            if (m_WaitingForFinish)
            {
                throw new FOnlineOmsException("Finish requested.");
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void OnDispose()
        {
        }

        /// <summary>
        /// The flag is set first so that a blocked WaitFor exits within about 500 ms. On timeout
        /// the method throws with Disposed still false, so a later Dispose call tries again.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (disposing && !Disposed)
            {
                m_WaitingForFinish = true;
                if (!ManualReset.WaitOne(TimeSpan.FromSeconds(30)))
                {
                    throw new InvalidOperationException("The BackgrounddataCollector " + GetType().Name + " did not respond in time.");
                }
                ManualReset.Dispose();

                OnDispose();

                Disposed = true;
            }
        }
    }
}
