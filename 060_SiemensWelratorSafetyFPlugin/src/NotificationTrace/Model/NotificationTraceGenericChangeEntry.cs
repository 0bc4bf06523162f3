/*
 * Holds one traced change of a failsafe object, serving as both model entry and view data. Values
 * are fixed at construction, except the event source and additional info, which SetFilteredOut can
 * change once. Equality and hash code use the object id, category, five identifiers, event source
 * and change type. A hash set of entries therefore keeps one entry per such key and ignores
 * descriptions, old values and filter state.
 */
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Safety.FPlugin.NotificationTrace.Presenter;
using Siemens.Welrator.Safety.Tia.Common.EventHandling;
using Siemens.Welrator.Safety.Tia.Common.EventHandling.EventFilter;

namespace Siemens.Welrator.Safety.FPlugin.NotificationTrace.Model
{
    internal class NotificationTraceGenericChangeEntry : INotificationTraceGenericChangeEntry, INotificationTraceGenericChangeEntryViewData
    { 
        /// <summary>
        /// Optional texts default to empty strings and the event source to 0, which
        /// EventSourceString renders as empty. AdditionalInfo always starts empty.
        /// </summary>
        public NotificationTraceGenericChangeEntry(NotificationChangeType changeType, string objectId, string objectDescription, string changedCategory, string changeDescriptionText, string oldValue = "", string identifier1 = "", string identifier2 = "", string identifier3 = "", string identifier4 = "", string identifier5 = "", bool actionDone = false, EventManagerClientIdentificator actionDoneForClientIdentificator = 0)
        {
            ObjectId = objectId;
            ObjectDescription = objectDescription;
            ChangedCategory = changedCategory;
            ChangeDescriptionText = changeDescriptionText;
            Identifier1 = identifier1;
            Identifier2 = identifier2;
            Identifier3 = identifier3;
            Identifier4 = identifier4;
            Identifier5 = identifier5; 
            OldValue = oldValue;
            AdditionalInfo = string.Empty;
            ActionDone = actionDone;
            ChangeType = changeType; 
            EventSource = actionDoneForClientIdentificator;
        }

        public string ObjectId { get; }

        public string ObjectDescription { get; }

        public string ChangedCategory { get; }

        public string ChangeDescriptionText { get; }

        public string Identifier1 { get; }

        public string Identifier2 { get; }

        public string Identifier3 { get; }

        public string Identifier4 { get; }

        public string Identifier5 { get; }   
          
        public string OldValue { get; }

        public string AdditionalInfo { get; private set; }

        public EventManagerClientIdentificator EventSource { get; private set; }

        public bool ActionDone { get; }

        public string EventSourceString
        {
            get
            {
                // A source of 0 means none and is shown as empty text instead of the enum's text.
                if (EventSource != 0)
                {
                    return EventSource.ToString();
                }
                return string.Empty;
            }
        }

        public bool IsFilteredOut { get; private set; }

        /// <summary>
        /// Only the first call takes effect; later calls keep the first source and filter name.
        /// EventSource is part of Equals and GetHashCode, so a caller holding the entry in a hashed
        /// set should take it out before this call and add it back afterwards, as
        /// NotificationTraceTransaction does.
        /// </summary>
        public void SetFilteredOut(EventManagerClientIdentificator eventSource, string additionalInfo)
        {
            if (!IsFilteredOut)
            {
                IsFilteredOut = true;
                EventSource = eventSource;
                AdditionalInfo = additionalInfo;
            }
        }   

        public string TransactionTypeString
        {
            get
            {
                // Example: ChangeType Changed with category "Attribute" reads "Changed of
                // Attribute", while category "Changed" reads just "Changed".
                if (!ChangeType.ToString().Equals(ChangedCategory))
                {
                    return ChangeType.ToString() + " of " + ChangedCategory;
                }
                return ChangedCategory;
            }
        }

        public NotificationChangeType ChangeType { get; }

        /// <summary>
        /// ObjectDescription, ChangeDescriptionText, OldValue, AdditionalInfo, ActionDone and
        /// IsFilteredOut are not compared, so two entries differing only in those count as the same
        /// change. Any other INotificationTraceGenericChangeEntry implementation with the same key
        /// fields also matches.
        /// </summary>
        public override bool Equals(object other)
        {
            if (other == null)
            {
                return false;
            }
            INotificationTraceGenericChangeEntry change = other as INotificationTraceGenericChangeEntry;
            if (change != null)
            {
                return this.ObjectId.Equals(change.ObjectId) 
                    && this.ChangedCategory.Equals(change.ChangedCategory) 
                    && this.Identifier1.Equals(change.Identifier1) 
                    && this.Identifier2.Equals(change.Identifier2)  
                    && this.Identifier3.Equals(change.Identifier3) 
                    && this.Identifier4.Equals(change.Identifier4) 
                    && this.Identifier5.Equals(change.Identifier5) 
                    && this.EventSource.Equals(change.EventSource)
                    && this.ChangeType.Equals(change.ChangeType);
            }
            return false;
        }

        public override int GetHashCode()
        {
            // Mixes in exactly the fields Equals compares, multiplying the running value and
            // XORing each field's hash, so entries that are equal under Equals hash alike.
            int hash = 84696351;
            hash = (hash * 16777619) ^ this.ObjectId.GetHashCode();
            hash = (hash * 16777619) ^ this.ChangedCategory.GetHashCode();
            hash = (hash * 16777619) ^ this.Identifier1.GetHashCode();
            hash = (hash * 16777619) ^ this.Identifier2.GetHashCode(); 
            hash = (hash * 16777619) ^ this.Identifier3.GetHashCode();
            hash = (hash * 16777619) ^ this.Identifier4.GetHashCode();
            hash = (hash * 16777619) ^ this.Identifier5.GetHashCode();
            hash = (hash * 16777619) ^ this.ChangeType.GetHashCode();
            hash = (hash * 16777619) ^ this.EventSource.GetHashCode();
            return hash;
        }
    }
}
