/*
 * Listens to a variable table's device, monitor-job, job-limitation, mark-job and legitimation
 * events and turns them into MonitorStateChangeResultArgs for its owner. The owner supplies all
 * behaviour through constructor delegates. UpdateMonitorItems and UpdateMonitorItemsOnMarkChange
 * refresh items and return the ones to report, GetMonitorItemForLine finds the item behind a table
 * line, and FireMonitorStateChanged publishes the result. Which events are subscribed depends on
 * the IVarTableEventSupport flags, and the table is read from the event support on every access.
 * SignInEvents must be paired with SignOutEvents, because each SignInEvents call adds the handlers
 * again.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.VatService;
using Siemens.Welrator.PlcLanguages.VatService.Jobs;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.Lang.VatService.OnlineServices.AccessProtection;
using Siemens.Welrator.Lang.VAT.VatService.DOLInternal;

namespace Siemens.Welrator.Lang.VatService.VatMonitoring
{
    /// <summary>
    /// Am Table registrierter Event-Handler zur Anzeige von Änderung in den MonitorItems einer EventSupport.
    /// </summary>
    internal class VarTableEventHandler : IVarTableEventHandler
    {
        #region Construction

        /// <summary>
        /// Initializes a new instance of the VarTableEventHandler class.
        /// </summary>
        public VarTableEventHandler(IVarTableEventSupport eventSupport, Action<MonitorStateChangeResultArgs> fireMonitorStateChanged, Func<bool, JobResult, IList<IVatMonitorItem>> updateMonitorItems, Func<IList<IVatMonitorItem>> updateMonitorItemsOnMarkChange, Func<IVarLine, IVatMonitorItem> getMonitorItemForLine)
        {
            // Every dependency is mandatory, so a null argument fails construction here rather
            // than later inside an event callback.
            if (eventSupport == null)
            {
                throw new ArgumentNullException("eventSupport");
            }
            if (fireMonitorStateChanged == null)
            {
                throw new ArgumentNullException("fireMonitorStateChanged");
            }
            if (updateMonitorItems == null)
            {
                throw new ArgumentNullException("updateMonitorItems");
            }
            if (updateMonitorItemsOnMarkChange == null)
            {
                throw new ArgumentNullException("updateMonitorItemsOnMarkChange");
            }
            if (getMonitorItemForLine == null)
            {
                throw new ArgumentNullException("getMonitorItemForLine");
            }

            this.EventSupport = eventSupport;
            this.FireMonitorStateChanged = fireMonitorStateChanged;
            this.UpdateMonitorItems = updateMonitorItems;
            this.UpdateMonitorItemsOnMarkChange = updateMonitorItemsOnMarkChange;
            this.GetMonitorItemForLine = getMonitorItemForLine;
        }

        #endregion

        #region Delegates

        /// <summary>
        /// Refreshes all items for a job result and returns the items to report; the bool is the
        /// triggerNow flag.
        /// </summary>
        private Func<bool, JobResult, IList<IVatMonitorItem>> UpdateMonitorItems { get; }

        private Func<IList<IVatMonitorItem>> UpdateMonitorItemsOnMarkChange { get; }

        private Action<MonitorStateChangeResultArgs> FireMonitorStateChanged { get; }

        #endregion

        #region Event-Handling

        private IVarTableEventSupport EventSupport { get; }

        private Func<IVarLine, IVatMonitorItem> GetMonitorItemForLine { get; }

        /// <summary>
        /// Sign into events.
        /// </summary>
        public void SignInEvents()
        {
            // Each subscription is gated by its own flag, so an event support can opt out of
            // single events. Calling this twice subscribes twice, and each handler then runs twice
            // per event.
            if (EventSupport.SignInForDeviceResult)
            {
                Table.DeviceResultEvent += OnConnectionStateChange;
            }
            if (EventSupport.SignInForDeviceConditionChanged)
            {
                Table.DeviceConditionChangedEvent += OnDeviceConditionChanged;
            }
            if (EventSupport.SignInForMonitorJobResults)
            {
                Table.MonitorJobResultEvent += OnVarJobResult;
            }
            if (EventSupport.SignInForJobLimitationExceeded)
            {
                Table.JobLimitationExceeded += OnJobLimitationExceeded;
            }
            if (EventSupport.SignInForMarkJobResults)
            {
                Table.MarkJobResultEvent += OnDebugMarkJobChange;
            }
            if (EventSupport.SignInForLegitimationErrors)
            {
                Table.LegitimateOnlineAccess.LegitimationErrorEvent += OnLegitimationErrorUpdateView;
            }
        }

        private void OnLegitimationErrorUpdateView(object sender, LegitimationErrorResultArgs args)
        {
            // Not yet used
        }

        private void OnDebugMarkJobChange(object sender, JobResultArgs args)
        {
            // A null sender or null args throws instead of being ignored.
            if (sender == null)
            {
                throw new ArgumentNullException("sender");
            }

            if (args == null)
            {
                throw new ArgumentNullException("args");
            }

            // Only a mark job that finished with TransactionOk refreshes items; any other result
            // is dropped without notifying the owner.
            if (args.Result != JobResult.TransactionOk)
            {
                return;
            }

            // With VatMonitorService as owner, every item's UpdateOnMarkChange returns true, so
            // this list holds all known items and not just the changed ones.
            IList<IVatMonitorItem> monitorItems = UpdateMonitorItemsOnMarkChange();
            MonitorStateChangeResultArgs changeResultArgs = new MonitorStateChangeResultArgs(MonitorState.UpdateMonitorItems, monitorItems);
            FireMonitorStateChanged(changeResultArgs);
        }

        /// <summary>
        /// On job limitation exceeded.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="args">Job limitation exceeded arguments.</param>
        private void OnJobLimitationExceeded(object sender, JobLimitationResultArgs args)
        {
            if (sender == null)
            {
                throw new ArgumentNullException("sender");
            }

            if (args == null)
            {
                throw new ArgumentNullException("args");
            }

            // A limitation concerns one line, so the notification carries a single-entry list. If
            // the owner's lookup finds no item for the line, that entry is null.
            IVarLine line = args.Line;
            List<IVatMonitorItem> monitorItem = new List<IVatMonitorItem>() { GetMonitorItemForLine(line) };

            var changeResultArgs = new MonitorStateChangeResultArgs(MonitorState.JobLimitationExceeded, monitorItem);
            FireMonitorStateChanged(changeResultArgs);
        }

        private void OnVarJobResult(object sender, JobResultArgs args)
        {
            if (sender == null)
            {
                throw new ArgumentNullException("sender");
            }

            if (args == null)
            {
                throw new ArgumentNullException("args");
            }

            // The sender must be the job that produced the result; any other sender type throws
            // InvalidCastException here.
            IVarJobInternal job = (IVarJobInternal)sender;
            MonitorState state = GetMonitorStateFrom(args.Result);

            // Results that map to Unknown are ignored, so no item is touched for them.
            if (state != MonitorState.Unknown)
            {
                // triggerNow is true only for externally triggered jobs and is passed down to each
                // item's status update. Example: an External job reporting TransactionOk gives the
                // state UpdateMonitorItems and the call UpdateMonitorItems(true, TransactionOk);
                // the items it returns, those whose value changed, travel with the notification.
                bool triggerNow = job.Trigger.Trigger == PreDefinedTrigger.External;
                IList<IVatMonitorItem> monitorItems = UpdateMonitorItems(triggerNow, args.Result);
                MonitorStateChangeResultArgs changeResultArgs = new MonitorStateChangeResultArgs(state, monitorItems);
                FireMonitorStateChanged(changeResultArgs);
            }
        }

        /// <summary>
        /// Maps a job result to a monitor state. TransactionOk becomes UpdateMonitorItems, Warning
        /// becomes UpdateMonitorItemsButANewHandlingIsRequired, BuildEnviroment becomes
        /// JobAndMonitoringStopped, BuildEnviromentCanceled becomes MonitorRunningButNotPossible,
        /// and anything else becomes Unknown. For the last two, VatMonitorItem also clears its
        /// shown value.
        /// </summary>
        private static MonitorState GetMonitorStateFrom(JobResult state)
        {
            if (state == JobResult.TransactionOk)
            {
                return MonitorState.UpdateMonitorItems;
            }
            if (state == JobResult.Warning)
            {
                return MonitorState.UpdateMonitorItemsButANewHandlingIsRequired;
            }
            if (state == JobResult.BuildEnviroment)
            {
                return MonitorState.JobAndMonitoringStopped;
            }
            if (state == JobResult.BuildEnviromentCanceled)
            {
                return MonitorState.MonitorRunningButNotPossible;
            }
            return MonitorState.Unknown;
        }

        private void OnDeviceConditionChanged(object sender, JobResultArgs args)
        {
            // Prüft aktuell nicht ob z.B. der BusyState verändert wurde. Es besteht hier die Möglichkeit noch nicht korrekt
            // zurückgelieferte Daten anhand von Zusatz-Stati zu Visualisieren.
        }

        /// <summary>
        /// Handle connection state changed event.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="args">Device result arguments.</param>
        private void OnConnectionStateChange(object sender, DeviceResultArgs args)
        {
            if (sender == null)
            {
                throw new ArgumentNullException("sender");
            }

            if (args == null)
            {
                throw new ArgumentNullException("args");
            }

            // Connection changes carry no items, so the args are built from the state alone;
            // unmapped connection states raise nothing.
            MonitorState state = GetMonitorStateFrom(args.ConnectionState);
            if (state != MonitorState.Unknown)
            {
                MonitorStateChangeResultArgs changeResultArgs = new MonitorStateChangeResultArgs(state);
                FireMonitorStateChanged(changeResultArgs);
            }
        }

        /// <summary>
        /// Overload for connection states: Connected becomes ConnectedToAS, ConnectionError becomes
        /// ConnectionValidationFailed, Disconnected stays Disconnected, and all others become
        /// Unknown.
        /// </summary>
        private static MonitorState GetMonitorStateFrom(ConnectionState state)
        {
            if (state == ConnectionState.Connected)
            {
                return MonitorState.ConnectedToAS;
            }
            if (state == ConnectionState.ConnectionError)
            {
                return MonitorState.ConnectionValidationFailed;
            }
            if (state == ConnectionState.Disconnected)
            {
                return MonitorState.Disconnected;
            }

            return MonitorState.Unknown;
        }

        /// <summary>
        /// Sign out events.
        /// </summary>
        public void SignOutEvents()
        {
            // All six handlers are removed whatever the flags were, so this pairs with any
            // SignInEvents call. It must run against the same table the handlers were added to.
            Table.DeviceResultEvent -= OnConnectionStateChange;
            Table.DeviceConditionChangedEvent -= OnDeviceConditionChanged;
            Table.MonitorJobResultEvent -= OnVarJobResult;
            Table.JobLimitationExceeded -= OnJobLimitationExceeded;
            Table.MarkJobResultEvent -= OnDebugMarkJobChange;
            Table.LegitimateOnlineAccess.LegitimationErrorEvent -= OnLegitimationErrorUpdateView;
        }

        #endregion

        /// <summary>
        /// Resolved through EventSupport on every use rather than cached.
        /// </summary>
        private IVarTableInternal Table
        {
            get { return EventSupport.Table; }
        }
    }
}
