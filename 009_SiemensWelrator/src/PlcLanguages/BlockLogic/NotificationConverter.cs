/*
 * Abstract base for converters that state what to watch on a model type: whether creations and
 * deletions are reported, which relations are observed by relation id, and which attribute names
 * are subscribed per integer key. They also gather changes in an IChangeBucket. Derived types
 * create the bucket in InitChangeBucket and handle it in Notify, and Clear drops it. The
 * constructor stores the descriptor and property dictionaries by reference without copying them.
 */
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame.Notification;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    internal abstract class NotificationConverter
    {
        /// <summary>
        /// One dictionary shared by all converters, mapping key 0 to a list holding only the empty
        /// string; both are mutable, so a change made through AnyAttribute is seen everywhere.
        /// </summary>
        private static readonly IDictionary<int, IList<string>> s_AnyAttribute;
        private readonly IDictionary<int, RelationDescriptor> m_RelationDiscriptors;
        private readonly IDictionary<int, IList<string>> m_SubscriptionProperties;
        private readonly bool m_NotifyCreation;
        private readonly bool m_NotifyDeletion;
        private readonly ModelTypeDescriptor m_ModelTypeDescriptor;

        public IChangeBucket ChangeBucket { get; protected set; }


        public static IDictionary<int, IList<string>> AnyAttribute
        {
            get { return s_AnyAttribute; }
        }

        public bool NotifyCreation
        {
            get { return m_NotifyCreation; }
        }

        public bool NotifyDeletion
        {
            get { return m_NotifyDeletion; }
        }

        public ModelTypeDescriptor ModelTypeDescriptor
        {
            get { return m_ModelTypeDescriptor; }
        }

        public IDictionary<int, RelationDescriptor> RelationDescriptors
        {
            get { return m_RelationDiscriptors; }
        }

        public IDictionary<int, IList<string>> SubscriptionProperties
        {
            get { return m_SubscriptionProperties; }
        }

        static NotificationConverter()
        {
            List<string> anyNameList = new List<string>() { System.String.Empty };
            s_AnyAttribute = new Dictionary<int, IList<string>>() { { 0, anyNameList } };
        }


        protected NotificationConverter(bool notifyCreation, bool notifyDeletion,
          ModelTypeDescriptor modelTypeDescriptor, IDictionary<int, RelationDescriptor> relationDescriptors,
          IDictionary<int, IList<string>> subscriptionProperties)
        {
            m_NotifyCreation = notifyCreation;
            m_NotifyDeletion = notifyDeletion;
            m_ModelTypeDescriptor = modelTypeDescriptor;
            m_RelationDiscriptors = relationDescriptors;
            m_SubscriptionProperties = subscriptionProperties;
        }

        /// <summary>
        /// Returns the descriptor registered for relationId, or null when there is none, so callers
        /// test for null instead of catching KeyNotFoundException.
        /// </summary>
        public RelationDescriptor HasRelationDescriptor(int relationId)
        {
            if (!RelationDescriptors.ContainsKey(relationId))
            {
                return null;
            }

            return RelationDescriptors[relationId];
        }

        public abstract void InitChangeBucket(NotificationType notificationType);

        public abstract void Notify();

        public void Clear()
        {
            ChangeBucket = null;
        }

        public override string ToString()
        {
            return GetType().Name ?? "";
        }
    }
}
