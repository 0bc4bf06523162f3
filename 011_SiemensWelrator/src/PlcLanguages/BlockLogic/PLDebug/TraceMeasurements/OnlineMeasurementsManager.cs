/*
 * Connects debug-trace clients to an asynchronous measurement service so they can list, read and
 * delete trace measurements and be told when measurements change. Each public request wraps the
 * caller's callback in a token and passes it as the user tag of the service call. The matching
 * completion handler unwraps the token, turns the TisResult into a debug-trace result plus an
 * optional feedback message, and invokes the callback. Deletion takes a longer path: the
 * connection provider opens a connection, the connection is legitimated for write access, the
 * measurements are deleted, and the connection is released when the delete finishes. Change
 * notifications are forwarded by subscribing to the service only while at least one client handler
 * is attached, and after Dispose every request and new subscription throws
 * ObjectDisposedException.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.PLDebug.TraceMeasurements
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Automation.CommonServices;
    using Automation.DomainServices;
    using Automation.OnlineAccess.OnlineInterface;
    using PLInterface.PLDebug;
    using PlcLanguages.TisServer;

    /// <summary>
    /// No connection is held between calls; a connection exists only during one delete request and
    /// is carried on that request's token.
    /// </summary>
    internal class OnlineMeasurementsManager : IOnlineMeasurementsManager
    {
        /// <summary>
        /// True when no client handler is attached; the event accessors use it to detect the first
        /// subscriber and the last unsubscriber.
        /// </summary>
        private bool HasNoSubscriber => this.m_measurementsChangedHandler == null;

        /// <summary>
        /// Counts subscribers through the combined delegate: the manager attaches its own
        /// OnMeasurementsChanged to the service when the delegate goes from null to non-null, and
        /// detaches it when the delegate becomes null again. Example: adding A and then B
        /// subscribes once; removing B keeps the subscription; removing A then drops it.
        /// </summary>
        public event DebugTraceMeasurementsChangedHandler MeasurementsChanged
        {
            add
            {
                this.ThrowIfObjectIsDisposed();

                // Captured before combining, because after += the delegate is non-null and the
                // first subscriber could no longer be recognised.
                bool sendFirstSubscriber = this.HasNoSubscriber;
                this.m_measurementsChangedHandler += value;

                this.m_tracer.Log(TraceLevel.Debug, "Subscribing to MeasurementsChanged. firstSubscriber={0}", sendFirstSubscriber);
                if (sendFirstSubscriber)
                    this.m_measurementService.MeasurementsChanged += this.OnMeasurementsChanged;
            }
            remove
            {
                // Removal skips the disposed check; after Dispose the delegate is already null, so
                // a removal still reaches the service unsubscription below.
                this.m_measurementsChangedHandler -= value;

                // Checked after removing, so only the removal that empties the delegate
                // unsubscribes from the service; removing a handler that was never added leaves
                // the delegate as it was.
                bool sendLastUnsubscriber = this.HasNoSubscriber;
                this.m_tracer.Log(TraceLevel.Debug, "Unsubscribing from MeasurementsChanged. lastUnsubscriber={0}", sendLastUnsubscriber);
                if (sendLastUnsubscriber)
                    this.m_measurementService.MeasurementsChanged -= this.OnMeasurementsChanged;
            }
        }

        /// <summary>
        /// Every dependency is required; a null one throws ArgumentNullException naming that
        /// parameter.
        /// </summary>
        public OnlineMeasurementsManager(IMeasurementService measurementService, IMeasurementFeedbackService feedbackService, IDownloadConnectionProvider connectionProvider, ILegitimationService legitimationService, ITracer tracer)
        {
            if (measurementService == null)
                throw new ArgumentNullException(nameof(measurementService));

            if (feedbackService == null)
                throw new ArgumentNullException(nameof(feedbackService));

            if (connectionProvider == null)
                throw new ArgumentNullException(nameof(connectionProvider));

            if (legitimationService == null)
                throw new ArgumentNullException(nameof(legitimationService));

            if (tracer == null)
                throw new ArgumentNullException(nameof(tracer));

            this.m_measurementService = measurementService;
            this.m_feedbackService = feedbackService;
            this.m_connectionProvider = connectionProvider;
            this.m_legitimationService = legitimationService;
            this.m_tracer = tracer;
        }

        /// <summary>
        /// Starts an asynchronous listing. The returned token is also the user tag that
        /// OnGetMeasurementsFinished receives, so the callback is reached through the token rather
        /// than through a field.
        /// </summary>
        public IDebugTraceAsyncOperationToken GetMeasurements(DebugTraceGetMeasurementsCallbackHandler callback)
        {
            this.m_tracer.LogMethodStart();
            this.ThrowIfObjectIsDisposed();

            if (callback == null)
                throw new ArgumentNullException(nameof(callback));

            var token = new GetMeasurementsAsyncToken(callback);
            this.m_measurementService.GetMeasurements(this.OnGetMeasurementsFinished, token);

            this.m_tracer.LogMethodEnd();
            return token;
        }

        /// <summary>
        /// Passes operation ID 0, which the explicit overload rejects, so 0 marks a read made
        /// without a caller-supplied ID.
        /// </summary>
        public IDebugTraceAsyncOperationToken Read(IDebugTraceMeasurementHeader header, DebugTraceReadMeasurementCallbackHandler callback)
        {
            this.ThrowIfObjectIsDisposed();

            return this.ReadInternal(header, 0, callback);
        }

        public IDebugTraceAsyncOperationToken Read(IDebugTraceMeasurementHeader header, int operationID, DebugTraceReadMeasurementCallbackHandler callback)
        {
            this.ThrowIfObjectIsDisposed();

            // Caller-supplied IDs must be 1 or greater, because 0 is reserved for the overload
            // without an ID.
            if (operationID < 1)
            {
                throw new ArgumentOutOfRangeException(nameof(operationID));
            }

            return this.ReadInternal(header, operationID, callback);
        }

        /// <summary>
        /// Shared by both Read overloads. The header must also be an IInternalMeasurement, because
        /// OnReadFinished stores the read data into that same object and hands it back to the
        /// callback.
        /// </summary>
        private IDebugTraceAsyncOperationToken ReadInternal(IDebugTraceMeasurementHeader header, int operationID, DebugTraceReadMeasurementCallbackHandler callback)
        {
            this.m_tracer.LogMethodStart();

            if (header == null)
                throw new ArgumentNullException(nameof(header));

            if (callback == null)
                throw new ArgumentNullException(nameof(callback));

            var measurement = header as IInternalMeasurement;
            if (measurement == null)
                throw new ArgumentException("header is not type of IInternalMeasurement", nameof(header));

            this.m_tracer.Log(TraceLevel.Debug, "reading={0}", header.Rid);

            var token = new ReadDataAsyncToken(callback, measurement, operationID);
            // The service addresses the read by Rid alone; the measurement object itself travels
            // in the token.
            this.m_measurementService.ReadMeasurementData(header.Rid, this.OnReadFinished, token);

            this.m_tracer.LogMethodEnd();
            return token;
        }

        public IDebugTraceAsyncOperationToken Delete(IEnumerable<IDebugTraceMeasurementHeader> headers, DebugTraceDeleteMeasurementsCallbackHandler callback)
        {
            this.ThrowIfObjectIsDisposed();

            return this.DeleteInternal(headers, 0, callback);
        }

        public IDebugTraceAsyncOperationToken Delete(IEnumerable<IDebugTraceMeasurementHeader> headers, int operationID, DebugTraceDeleteMeasurementsCallbackHandler callback)
        {
            this.ThrowIfObjectIsDisposed();

            if (operationID < 1)
            {
                throw new ArgumentOutOfRangeException(nameof(operationID));
            }

            return this.DeleteInternal(headers, operationID, callback);
        }

        /// <summary>
        /// Deletion needs an online connection, so this method only starts Connect, and the delete
        /// runs later in OnConnectedForDelete. The callback is not checked here; a null callback is
        /// accepted, and on a successful connection it leads to an immediate disconnect without any
        /// delete.
        /// </summary>
        private IDebugTraceAsyncOperationToken DeleteInternal(IEnumerable<IDebugTraceMeasurementHeader> headers, int operationID, DebugTraceDeleteMeasurementsCallbackHandler callback)
        {
            this.m_tracer.LogMethodStart();

            if (headers == null)
                throw new ArgumentNullException(nameof(headers));

            // Select is deferred, so each header's Rid is read only when this sequence is
            // enumerated, not at this line.
            IEnumerable<uint> rids = headers.Select(header => header.Rid);
            var token = new DeleteAsyncToken(callback, operationID, rids);
            // The operation ID is passed to the provider and is also stored in the token.
            this.m_connectionProvider.Connect(this.OnConnectedForDelete, token, operationID);

            this.m_tracer.LogMethodEnd();
            return token;
        }

        /// <summary>
        /// Runs for each service notification while the manager is subscribed. A non-Ok result
        /// still reaches subscribers, with the mapped result and a feedback entry for
        /// args.OmsErrorCode. On Ok the entry stays null.
        /// </summary>
        private void OnMeasurementsChanged(MeasurementResultArgs args)
        {
            this.m_tracer.LogMethodStart();

            // Covers a notification that arrives after the last handler was removed or after
            // Dispose cleared the delegate.
            if (this.m_measurementsChangedHandler == null)
            {
                this.m_tracer.Log(TraceLevel.Info, "there is no subscriber");
                return;
            }

            var changeResult = this.ConvertToChangeResult(args.Result);
            var feedbackEntry = default(IMessageCell);
            // NoMeasurementAvailable is not Ok, so that case produces both the
            // NoMeasurementAvailable result and an OMS feedback entry.
            if (args.Result != TisResult.Ok)
            {
                this.m_tracer.Log(TraceLevel.Warning, "subscription notification failed. result={0}, omsCode={1}", args.Result, args.OmsErrorCode);
                feedbackEntry = this.m_feedbackService.LogOmsError(args.OmsErrorCode);
            }

            this.m_measurementsChangedHandler(changeResult, feedbackEntry);

            this.m_tracer.LogMethodEnd();
        }

        /// <summary>
        /// Only Ok and NoMeasurementAvailable map to their own values; every other TisResult
        /// becomes Failure.
        /// </summary>
        private DebugTraceMeasurementsChangeResult ConvertToChangeResult(TisResult tisResult)
        {
            switch (tisResult)
            {
                case TisResult.Ok:
                    return DebugTraceMeasurementsChangeResult.Success;
                case TisResult.NoMeasurementAvailable:
                    return DebugTraceMeasurementsChangeResult.NoMeasurementAvailable;
                default:
                    return DebugTraceMeasurementsChangeResult.Failure;
            }
        }

        /// <summary>
        /// Completion handler for GetMeasurements. Bad arguments throw inside the service's
        /// completion call instead of reaching the original caller. A token whose callback is null
        /// ends with only a log entry.
        /// </summary>
        private void OnGetMeasurementsFinished(MeasurementGetResultArgs args, object userTag)
        {
            this.m_tracer.LogMethodStart();

            if (args == null)
                throw new ArgumentNullException(nameof(args));

            if (userTag == null)
                throw new ArgumentNullException(nameof(userTag));

            var asyncToken = userTag as GetMeasurementsAsyncToken;
            if (asyncToken == null)
                throw new ArgumentException("userTag is not type of GetMeasurementsAsyncToken", nameof(userTag));

            var callback = asyncToken.Callback;
            if (callback == null)
            {
                this.m_tracer.Log(TraceLevel.Info, "there is no callback in token");
                return;
            }

            // On success the message cell is null, and on failure the header list is null, so a
            // callback can tell the cases apart by either value.
            if (args.Result == TisResult.Ok)
            {
                IEnumerable<MeasurementGetResultItem> items = args.GetItems();
                IEnumerable<IDebugTraceMeasurementHeader> headers = this.ConvertToMeasurementHeaders(items);
                callback(DebugTraceGetMeasurementsResult.Success, null, headers);
            }
            else
            {
                this.m_tracer.Log(TraceLevel.Warning, "getting measurements failed. result={0}, omsCode={1}", args.Result, args.OmsErrorCode);
                IMessageCell entry = this.m_feedbackService.LogOmsError(args.OmsErrorCode);
                callback(DebugTraceGetMeasurementsResult.Failure, entry, null);
            }

            this.m_tracer.LogMethodEnd();
        }

        /// <summary>
        /// Builds a list right away, so each header object is created once here and not again each
        /// time the callback enumerates the result.
        /// </summary>
        private IEnumerable<IDebugTraceMeasurementHeader> ConvertToMeasurementHeaders(IEnumerable<MeasurementGetResultItem> items)
        {
            var headers = new List<IDebugTraceMeasurementHeader>();
            foreach (MeasurementGetResultItem item in items)
            {
                headers.Add(new Measurement(item));
            }

            return headers;
        }

        /// <summary>
        /// Completion handler for Read. On Ok it copies the service trace state into a new
        /// TraceState and builds an AddressValueBinder over the large buffer's values using a
        /// DataAddressComparer. It then stores client data, state and buffer on the measurement
        /// from the token and returns that same object to the callback.
        /// </summary>
        private void OnReadFinished(MeasurementReadDataResultArgs args, object userTag)
        {
            this.m_tracer.LogMethodStart();

            if (args == null)
                throw new ArgumentNullException(nameof(args));

            if (userTag == null)
                throw new ArgumentNullException(nameof(userTag));

            var asyncToken = userTag as ReadDataAsyncToken;
            if (asyncToken == null)
                throw new ArgumentException("userTag is not type of ReadDataAsyncToken", nameof(userTag));

            var callback = asyncToken.Callback;
            if (callback == null)
            {
                this.m_tracer.Log(TraceLevel.Info, "there is no callback in token");
                return;
            }

            if (args.Result == TisResult.Ok)
            {
                // The arguments are positional, so their order alone ties each service value to
                // the matching TraceState parameter.
                var traceState = new TraceState(
                        args.TraceState.StartTriggerFired,
                        args.TraceState.EndTriggerFired,
                        args.TraceState.TracingDone,
                        args.TraceState.QualifiedSamples,
                        args.TraceState.LostSamples,
                        args.TraceState.EndSample,
                        args.TraceState.EndReduction,
                        args.TraceState.TimeAtStart,
                        args.TraceState.TimeAtStop,
                        args.TraceState.TimeAtSync,
                        args.TraceState.MeasurementCount);

                IInternalMeasurement measurement = asyncToken.Measurement;

                var bufferDataBinder = new AddressValueBinder(
                    args.LargeBuffer.Values,
                    new DataAddressComparer());

                var wrappedLargeBuffer = new Siemens.Welrator.Lang.Debug.DOL.DebugTraceResultBuffer(args.LargeBuffer);

                // All three values are stored before the callback runs, so the callback receives a
                // fully populated measurement.
                measurement.SetClientData(args.GetClientData());
                measurement.SetTraceState(traceState);
                measurement.SetLargeBuffer(wrappedLargeBuffer, bufferDataBinder);

                this.m_tracer.Log(TraceLevel.Warning, "measurement with rid={0} has been read", measurement.Rid);
                callback(DebugTraceReadMeasurementResult.Success, null, measurement);
            }
            else if (args.Result == TisResult.MeasurementWithRidNotStored)
            {
                this.m_tracer.Log(TraceLevel.Warning, "reading measurement failed. rid={0}, result={1}, omsCode={2}", asyncToken.Measurement.Rid, args.Result, args.OmsErrorCode);
                IMessageCell entry = this.m_feedbackService.LogMeasurementNotFoundError();
                callback(DebugTraceReadMeasurementResult.Failure, entry, null);
            }
            else
            {
                this.m_tracer.Log(TraceLevel.Warning, "reading measurement failed. rid={0}, result={1}, omsCode={2}", asyncToken.Measurement.Rid, args.Result, args.OmsErrorCode);
                IMessageCell feedbackCell = this.m_feedbackService.LogOmsError(args.OmsErrorCode);
                callback(DebugTraceReadMeasurementResult.Failure, feedbackCell, null);
            }

            this.m_tracer.LogMethodEnd();
        }

        /// <summary>
        /// Connection callback for a delete. On success with a callback, the flow continues to
        /// legitimation; with no callback, the new connection is released at once. On any other
        /// result, a callback receives Failure with a feedback entry chosen by
        /// CreateFeedbackEntryFor.
        /// </summary>
        private void OnConnectedForDelete(DownloadConnectionCreationResult result, IConnection connection, object userTag)
        {
            if (userTag == null)
                throw new ArgumentNullException(nameof(userTag));

            var asyncToken = userTag as DeleteAsyncToken;
            if (asyncToken == null)
                throw new ArgumentException("userTag is not type of DeleteAsyncToken", nameof(userTag));

            var callback = asyncToken.Callback;

            if (result == DownloadConnectionCreationResult.Success)
            {
                if (callback != null)
                {
                    this.HandleConnectedForDeletionSuccessfully(connection, asyncToken);
                }
                else
                    this.m_connectionProvider.Disconnect(connection);
            }
            else
            {
                if (callback != null)
                {
                    IMessageCell entry = this.CreateFeedbackEntryFor(result);

                    callback(DebugTraceDeleteMeasurementsResult.Failure, entry);
                }
            }
        }

        /// <summary>
        /// The connection is stored on the token before DeleteMeasurements so that OnDeleteFinished
        /// can disconnect it. If legitimation fails, the connection is released here and the caller
        /// gets a legitimation feedback entry.
        /// </summary>
        private void HandleConnectedForDeletionSuccessfully(IConnection connection, DeleteAsyncToken asyncToken)
        {
            if (this.TryLegitimate(connection))
            {
                asyncToken.Connection = connection;
                this.m_measurementService.DeleteMeasurements(connection, asyncToken.RidsToDelete, this.OnDeleteFinished, asyncToken);
            }
            else
            {
                this.m_connectionProvider.Disconnect(connection);
                DebugTraceDeleteMeasurementsCallbackHandler callback = asyncToken.Callback;
                if (callback != null)
                {
                    IMessageCell feedbackEntry = this.m_feedbackService.LogLegitimationError();

                    callback(DebugTraceDeleteMeasurementsResult.Failure, feedbackEntry);
                }
            }
        }

        /// <summary>
        /// Requests write protection level, passing false as given. An OnlineException counts as
        /// failed legitimation instead of propagating; any other exception propagates.
        /// </summary>
        private bool TryLegitimate(IConnection connection)
        {
            try
            {
                return this.m_legitimationService.Legitimate(connection, NeededProtectionLevel.Write, false);
            }
            catch (OnlineException)
            {
                return false;
            }
        }

        /// <summary>
        /// Only ConnectionFailure and TokenFailure have messages. Any other non-success result
        /// throws ArgumentOutOfRangeException from inside the connection callback.
        /// </summary>
        private IMessageCell CreateFeedbackEntryFor(DownloadConnectionCreationResult result)
        {
            if (result == DownloadConnectionCreationResult.ConnectionFailure)
            {
                return this.m_feedbackService.LogConnectionError();
            }
            else if (result == DownloadConnectionCreationResult.TokenFailure)
            {
                return this.m_feedbackService.LogDownloadTokenError();
            }
            else
                throw new ArgumentOutOfRangeException(nameof(result));
        }

        /// <summary>
        /// Completion handler for DeleteMeasurements. Ok maps to Success with no message; any other
        /// result maps to Failure with an OMS feedback entry.
        /// </summary>
        private void OnDeleteFinished(MeasurementResultArgs args, object userTag)
        {
            this.m_tracer.LogMethodStart();

            if (args == null)
                throw new ArgumentNullException(nameof(args));

            if (userTag == null)
                throw new ArgumentNullException(nameof(userTag));

            var asyncToken = userTag as DeleteAsyncToken;
            if (asyncToken == null)
                throw new ArgumentException("userTag is not type of DeleteAsyncToken", nameof(userTag));

            DebugTraceDeleteMeasurementsCallbackHandler callback = asyncToken.Callback;
            // Disconnecting before the null-callback return releases the connection on every path
            // that gets this far, even when nobody is waiting for the result.
            this.m_connectionProvider.Disconnect(asyncToken.Connection);

            if (callback == null)
            {
                this.m_tracer.Log(TraceLevel.Info, "there is no callback in token");
                return;
            }

            if (args.Result == TisResult.Ok)
            {
                callback(DebugTraceDeleteMeasurementsResult.Success, null);
            }
            else
            {
                this.m_tracer.Log(TraceLevel.Warning, "deleting measurements failed. result={0}, omsCode={1}", args.Result, args.OmsErrorCode);
                IMessageCell entry = this.m_feedbackService.LogOmsError(args.OmsErrorCode);
                callback(DebugTraceDeleteMeasurementsResult.Failure, entry);
            }

            this.m_tracer.LogMethodEnd();
        }

        /// <summary>
        /// A second call does nothing. The service subscription is removed only when a handler is
        /// attached, matching the accessors, which keep the subscription only while a handler is
        /// attached.
        /// </summary>
        public void Dispose()
        {
            if (!this.m_isDisposed)
            {
                if (this.m_measurementsChangedHandler != null)
                {
                    this.m_measurementsChangedHandler = null;
                    this.m_measurementService.MeasurementsChanged -= this.OnMeasurementsChanged;
                }

                this.m_isDisposed = true;
            }
        }

        /// <summary>
        /// Called by every public request and by the event's add accessor; removal and Dispose do
        /// not call it.
        /// </summary>
        private void ThrowIfObjectIsDisposed()
        {
            if (this.m_isDisposed)
                throw new ObjectDisposedException("OnlineMeasurementsManager", "this measurements manager instance is disposed.");
        }

        private readonly IMeasurementService m_measurementService;
        private readonly IMeasurementFeedbackService m_feedbackService;
        /// <summary>
        /// Combined client handlers; while it is null the manager is not subscribed to the service.
        /// </summary>
        private DebugTraceMeasurementsChangedHandler m_measurementsChangedHandler;
        private readonly IDownloadConnectionProvider m_connectionProvider;
        private readonly ILegitimationService m_legitimationService;
        private readonly ITracer m_tracer;

        /// <summary>
        /// Set only by Dispose and never cleared.
        /// </summary>
        private bool m_isDisposed;
    }
}
