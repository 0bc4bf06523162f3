/*
 * Carries caller state through asynchronous trace operations and opens OMS download connections.
 * Each token holds the caller's callback plus an operation ID, where 0 means non-reentrant, and
 * Cancel clears the callback. DownloadConnectionProvider.Connect starts the connection with a
 * ConnectAsyncToken as async state. OnConnect ends it and moves onto the synchronizer's thread.
 * SynchronizedOnConnect then acquires a download token and reports Success, TokenFailure or
 * ConnectionFailure to the callback. The interception tags keep a caller's original tag and
 * callback.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Automation.OnlineAccess.OnlineInterface;
using Siemens.Welrator.PlcLanguages.TisServer;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.PLDebug.TraceMeasurements
{
    internal class AsyncOperationToken<TCallback> : IDebugTraceAsyncOperationToken where TCallback : class
    {
        /// <summary>
        /// For ID 0, OnConnect calls the synchronizer's Invoke without an ID; IDs of 1 and above
        /// are passed on to Invoke.
        /// </summary>
        public const int NonReentrantOperationID = 0;
        public const int MinReentrantOperationID = 1;

        public TCallback Callback
        {
            get
            {
                return m_callback;
            }
        }
        /// <summary>
        /// Starts at NonReentrantOperationID; derived tokens change it only through the protected
        /// setter.
        /// </summary>
        public int OperationID
        {
            get;
            protected set;
        }

        private TCallback m_callback;

        public AsyncOperationToken(TCallback callback)
        {
            m_callback = callback;
            OperationID = NonReentrantOperationID;
        }

        /// <summary>
        /// Clearing the callback is the cancellation: InvokeUserCallback uses a null-conditional
        /// call, so a result arriving after Cancel reaches no one.
        /// </summary>
        public void Cancel()
        {
            m_callback = null;
        }
    }

    internal class GetMeasurementsAsyncToken : AsyncOperationToken<DebugTraceGetMeasurementsCallbackHandler>
    {
        public GetMeasurementsAsyncToken(DebugTraceGetMeasurementsCallbackHandler callback) : base(callback)
        {
        }
    }

    internal class ReadDataAsyncToken : AsyncOperationToken<DebugTraceReadMeasurementCallbackHandler>
    {
        public IInternalMeasurement Measurement
        {
            get;
            private set;
        }

        public ReadDataAsyncToken(DebugTraceReadMeasurementCallbackHandler callback, IInternalMeasurement measurement, int operationID) : base(callback)
        {
            Measurement = measurement;
            OperationID = operationID;
        }
    }

    internal class DeleteAsyncToken : AsyncOperationToken<DebugTraceDeleteMeasurementsCallbackHandler>
    {
        public IEnumerable<uint> RidsToDelete
        {
            get;
        }
        public IConnection Connection
        {
            get;
            set;
        }

        /// <summary>
        /// Connection starts null and can be assigned later through its public setter.
        /// </summary>
        public DeleteAsyncToken(DebugTraceDeleteMeasurementsCallbackHandler callback, int operationID, IEnumerable<uint> ridsToDelete) : base(callback)
        {
            OperationID = operationID;
            RidsToDelete = ridsToDelete;
            Connection = null;
        }
    }

    internal class ConnectAsyncToken : AsyncOperationToken<Action<DownloadConnectionCreationResult, IConnection, object>>
    {
        public object UserStateObject
        {
            get;
        }

        public ConnectAsyncToken(Action<DownloadConnectionCreationResult, IConnection, object> callback, int operationID, object userStateObject) : base(callback)
        {
            OperationID = operationID;
            UserStateObject = userStateObject;
        }
    }

    internal class DownloadConnectionProvider : IDownloadConnectionProvider
    {
        private readonly IConnectionService m_connectionService;
        private readonly ICoreObject m_destinationTarget;
        private readonly IDebugSynchronizeInvoke m_syncContext;

        public DownloadConnectionProvider(IConnectionService connectionService, ICoreObject destinationTarget, IDebugSynchronizeInvoke syncContext)
        {
            if (connectionService == null)
            {
                throw new ArgumentNullException(nameof(connectionService));
            }
            if (destinationTarget == null)
            {
                throw new ArgumentNullException(nameof(destinationTarget));
            }
            if (syncContext == null)
            {
                throw new ArgumentNullException(nameof(syncContext));
            }

            m_connectionService = connectionService;
            m_destinationTarget = destinationTarget;
            m_syncContext = syncContext;
        }

        /// <summary>
        /// Throws for a null callback or a negative ID. The result is not returned here but
        /// delivered to userCallback through OnConnect.
        /// </summary>
        public void Connect(Action<DownloadConnectionCreationResult, IConnection, object> userCallback, object asyncState, int operationID)
        {
            if (userCallback == null)
            {
                throw new ArgumentNullException(nameof(userCallback));
            }

            if (operationID < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(operationID));
            }

            var token = new ConnectAsyncToken(userCallback, operationID, asyncState);
            
            // The token is the async state, so OnConnect can recover the callback, ID and user
            // state from IAsyncResult.AsyncState.
            var result = m_connectionService.BeginTryConnectToOnline(m_destinationTarget, "OMS", OnlineConnectionModes.ReadWrite, 
                                                                     null, OmsSessionType.Download, OnConnect, token);
        }

        /// <summary>
        /// Runs on whatever thread completes the connect. If that is not the synchronizer's thread,
        /// the rest of the work is marshalled through Invoke, so token acquisition and the user
        /// callback always run in the synchronized context.
        /// </summary>
        private void OnConnect(IAsyncResult asyncResult)
        {
            IConnection newConnection = m_connectionService.EndTryConnectToOnline(asyncResult);
            var userToken = (ConnectAsyncToken)asyncResult.AsyncState;

            if (m_syncContext.InvokeRequired)
            {
                Action<IConnection, ConnectAsyncToken> continuation = SynchronizedOnConnect;

                var parameters = new object[]
                { newConnection, userToken };

                if (userToken.OperationID == ConnectAsyncToken.NonReentrantOperationID)
                {
                    m_syncContext.Invoke(continuation, parameters);
                }
                else
                {
                    m_syncContext.Invoke(continuation, parameters, userToken.OperationID);
                }
            }
            else
            {
                SynchronizedOnConnect(newConnection, userToken);
            }
        }

        /// <summary>
        /// Token acquired gives Success with the connection. A connection without a token is closed
        /// through Disconnect and gives TokenFailure, so the caller never receives a connection
        /// lacking a download token. A null connection gives ConnectionFailure.
        /// </summary>
        private void SynchronizedOnConnect(IConnection connection, ConnectAsyncToken token)
        {
            bool connectionOk = false;
            bool acquiredDownloadToken = false;

            if (connection != null)
            {
                connectionOk = true;

                var omsConnection = (IOMSConnection)connection;
                var session = omsConnection.ClientSession;

                var acquireDownloadToken = session.AcquireToken(ClientSession.TokenType.Download);
                // Only a TokenNotGranted refusal falls back to the default token; any other
                // failure leaves acquiredDownloadToken false.
                if (acquireDownloadToken.Failed && acquireDownloadToken.GenericCode == GenericErrorCode.TokenNotGranted)
                {
                    // alternative - acquire the default token.
                    acquireDownloadToken = session.AcquireToken();
                }

                if (acquireDownloadToken.Succeeded)
                {
                    acquiredDownloadToken = true;
                }
            }

            DownloadConnectionCreationResult result;
            IConnection conn;

            //determine the result
            if (acquiredDownloadToken)
            {
                result = DownloadConnectionCreationResult.Success;
                conn = connection;
            }
            else
            {
                conn = null;
                if (connectionOk) //only failed to gain download token
                {
                    Disconnect(connection);
                    result = DownloadConnectionCreationResult.TokenFailure;
                }
                else
                {
                    result = DownloadConnectionCreationResult.ConnectionFailure;
                }
            }

            InvokeUserCallback(result, conn, token);
        }

        private void InvokeUserCallback(DownloadConnectionCreationResult result, IConnection connection, ConnectAsyncToken token)
        {
            var userCallback = token.Callback;
            userCallback?.Invoke(result, connection, token.UserStateObject);
        }

        /// <summary>
        /// Expects the IOMSConnection produced by Connect; the session token is released before the
        /// connection service disposes the connection.
        /// </summary>
        public void Disconnect(IConnection connectionToClose)
        {
            var omsConnection = (IOMSConnection)connectionToClose;
            // always expect to pass the download connection created for methods using DownloadConnectionProvider
            var session = omsConnection.ClientSession;
            session.ReleaseToken();

            m_connectionService.DisposeConnection(connectionToClose);
        }
    }

    /// <summary>
    /// Holds a caller's original user tag and callback; both stay settable after construction.
    /// </summary>
    internal class InterceptionUserTag<TCallback> where TCallback : class
    {
        public object OriginalUserTag
        {
            get;
            set;
        }
        public TCallback OriginalCallback
        {
            get;
            set;
        }

        public InterceptionUserTag(object originalUserTag, TCallback originalCallback)
        {
            OriginalUserTag = originalUserTag;
            OriginalCallback = originalCallback;
        }
    }

    internal class GetMeasurementsInterceptionUserTag : InterceptionUserTag<MeasurementGetCallbackHandler>
    {
        public GetMeasurementsInterceptionUserTag(object originalUserTag, MeasurementGetCallbackHandler originalCallback) : base(originalUserTag, originalCallback)
        {
        }
    }
}
