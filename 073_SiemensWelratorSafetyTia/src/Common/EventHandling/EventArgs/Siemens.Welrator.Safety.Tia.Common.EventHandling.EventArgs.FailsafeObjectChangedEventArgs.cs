/*
 * Base event arguments for a single changed object, passed to a plugin handler and carrying trace
 * data for each client. The changed object is set at construction and can only be replaced through
 * ExchangeCausingObject in a subclass that overrides it. Each event manager client gets its own
 * trace info entry, created the first time any Set method names that client. GetTraceInfos returns
 * all entries recorded so far.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Safety.Tia.Common.EventHandling.EventFilter;

namespace Siemens.Welrator.Safety.Tia.Common.EventHandling.EventArgs
{
    /// <summary>
    /// Defines an implemetation of the IFailsafeObjectChangedEventArgs interface.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("{CausingObject.Description}")]
    public class FailsafeObjectChangedEventArgs : FailsafeChangeEventArgs, IFailsafeObjectChangedEventArgs, IFailsafeObjectChangedEventArgsTraceInfo
    {
        /// <summary>
        /// The dictionary is built only on first access, so an event that is never traced never
        /// creates one.
        /// </summary>
        private readonly Lazy<IDictionary<EventManagerClientIdentificator, IFailsafeObjectChangedEventTraceInfo>> m_TraceInfo 
            = new Lazy<IDictionary<EventManagerClientIdentificator, IFailsafeObjectChangedEventTraceInfo>>(() => { return new Dictionary<EventManagerClientIdentificator, IFailsafeObjectChangedEventTraceInfo>(); });

        /// <summary>
        /// Initializes a new instance of the FailsafeObjectChangedEventArgs class.
        /// </summary>
        public FailsafeObjectChangedEventArgs(IChangedObject changedObject)
        {
            if (changedObject == null)
            {
                throw new ArgumentNullException(nameof(changedObject));
            }

            CausingObject = changedObject;
        }

        public IChangedObject CausingObject { get; protected set; }

        /// <summary>
        /// The base class refuses the exchange; only a subclass that can rebuild its causing
        /// object, such as the core object variant, overrides this.
        /// </summary>
        public virtual void ExchangeCausingObject(string objectId, object newRawObject)
        {
            throw new InvalidOperationException();
        }

        public override void AcceptHandler(IFailsafeEventHandlerPlugin failsafeEventHandlerPlugin)
        {
            if (failsafeEventHandlerPlugin == null)
            {
                throw new ArgumentNullException(nameof(failsafeEventHandlerPlugin));
            }

            failsafeEventHandlerPlugin.HandleObjectsChanged(this);
        }

        /// <summary>
        /// Stays NotDeterminable until a caller sets the kind of change.
        /// </summary>
        public NotificationChangeType ChangedObjectType { get; set; } = NotificationChangeType.NotDeterminable;

        public virtual bool IsFailsafeClassified { get; set; } = false;

        public void SetFiringEvent(EventManagerClientIdentificator eventManagerClientIdentificator)
        {
            this.GetEventTraceInfo(eventManagerClientIdentificator).SetFiringEvent();
        }

        public void SetFilteredGenericData(EventManagerClientIdentificator eventManagerClientIdentificator, string additionalInfo, IEnumerable<IChangeDescription> genericChanges)
        {
            this.GetEventTraceInfo(eventManagerClientIdentificator).SetFilteredGenericChanges(additionalInfo, genericChanges);
        }

        protected IFailsafeObjectChangedEventTraceInfo GetEventTraceInfo(EventManagerClientIdentificator eventManagerClientIdentificator)
        {
            // The first call for a client adds an entry. Later calls with an equal identificator
            // return that same entry, so firing and filtered data accumulate in one place.
            if(!m_TraceInfo.Value.ContainsKey(eventManagerClientIdentificator))
            {
                m_TraceInfo.Value.Add(eventManagerClientIdentificator, new FailsafeObjectChangedEventTraceInfo(eventManagerClientIdentificator) );
            }

            return m_TraceInfo.Value[eventManagerClientIdentificator];
        }

        /// <summary>
        /// This is an explicit interface member, so it can only be reached through
        /// IFailsafeObjectChangedEventArgsTraceInfo. The returned value collection is a live view,
        /// so entries added later also appear in it.
        /// </summary>
        IEnumerable<IFailsafeObjectChangedEventTraceInfo> IFailsafeObjectChangedEventArgsTraceInfo.GetTraceInfos()
        {
            return m_TraceInfo.Value.Values;
        }
    }
}
