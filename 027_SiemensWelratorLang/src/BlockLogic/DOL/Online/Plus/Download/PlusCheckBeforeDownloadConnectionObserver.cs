/*
 * Watches an OMS connection's state changes and reports a lost connection to a handler. Attach
 * stores the connection and registers one cached callback for all OMSes, passing the handler along
 * as client context. When an instance is removed or a critical error occurs, the callback gets the
 * handler back from that context, calls it with the source connection, then unregisters through
 * Detach.
 */
using System;
using Siemens.Automation.OnlineAccess.OnlineInterface;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download
{
    internal class PlusCheckBeforeDownloadConnectionObserver
    {
        /// <summary>
        /// Created once, so Detach unregisters the very delegate instance that Attach registered.
        /// </summary>
        private readonly OamInfoCallback m_Callback;

        private IOMSConnection m_OmsConnection;

        public PlusCheckBeforeDownloadConnectionObserver()
        {
            m_Callback = OamInfoCallback;
        }

        public bool Attach(IOMSConnection omsConnection, IPlusCheckBeforeDownloadConnectionLossHandler connectionLossHandler)
        {
            if (omsConnection == null || omsConnection.StateChanges == null || connectionLossHandler == null)
            {
                return false;
            }

            m_OmsConnection = omsConnection;

            // A zero return means success; the connection stays stored even if registration fails.
            return m_OmsConnection.StateChanges.RegisterCallback(m_Callback, OamClientInfoFlags.AllOmses, connectionLossHandler) == 0;
        }

        public bool Detach()
        {
            if (m_OmsConnection == null || m_OmsConnection.StateChanges == null)
            {
                return false;
            }

            return m_OmsConnection.StateChanges.UnregisterCallback(m_Callback) == 0;
        }

        private void OamInfoCallback(OamCallbackMessage message, int Flags, int referenceCount, byte[] buffer, DateTime timeStamp, TimeSpan elapsedTime, object oamSource, object ClientSource)
        {
            // Sources other than a loss handler are ignored.
            IPlusCheckBeforeDownloadConnectionLossHandler connectionLossHandler = ClientSource as IPlusCheckBeforeDownloadConnectionLossHandler;

            if (connectionLossHandler == null)
            {
                return;
            }

            switch (message)
            {
                case OamCallbackMessage.InstanceRemoved:
                case OamCallbackMessage.CriticalError:
                {
                    connectionLossHandler.OnConnectionLoss(oamSource as IOMSConnection);
                    // Unregisters the callback once the loss has been reported.
                    Detach();
                    break;
                }
            }
        }
    }
}
