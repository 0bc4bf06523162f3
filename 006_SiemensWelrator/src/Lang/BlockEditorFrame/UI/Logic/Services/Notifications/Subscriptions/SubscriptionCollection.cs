/*
 * Holds a list of subscriptions so that they can be ended together. It forwards the IList members
 * to an inner list. Unsubscribe, also reached through Dispose, calls Unsubscribe on each entry and
 * then empties the list. Clear, Remove and RemoveAt only drop entries without unsubscribing them.
 */
namespace Siemens.Welrator.Lang.BlockEditorFrame.UI.Logic.Services.Notifications.Subscriptions {
    using System;
    using System.Collections;
    using System.Collections.Generic;

    public sealed class SubscriptionCollection<TId> : IList<ISubscription<TId>>, IDisposable {
        private readonly List<ISubscription<TId>> m_Subscriptions;

        public SubscriptionCollection(IEnumerable<ISubscription<TId>> subscriptions) {
            // Copies the given sequence into a new list, so later changes to the source do not
            // reach this collection; a null source throws ArgumentNullException.
            m_Subscriptions = new List<ISubscription<TId>>(subscriptions);
        }

        public SubscriptionCollection() {
            m_Subscriptions = new List<ISubscription<TId>>();
        }

        public void AddRange(IEnumerable<ISubscription<TId>> subscriptions) {
            m_Subscriptions.AddRange(subscriptions);
        }

        public void Unsubscribe() {
            // Each entry is unsubscribed in list order before the list is cleared, so a second
            // call finds an empty list and does nothing.
            m_Subscriptions.ForEach(subscription => subscription.Unsubscribe());
            m_Subscriptions.Clear();
        }

        public IEnumerator<ISubscription<TId>> GetEnumerator() {
            return m_Subscriptions.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator() {
            return m_Subscriptions.GetEnumerator();
        }

        public int IndexOf(ISubscription<TId> item) {
            return m_Subscriptions.IndexOf(item);
        }

        public void Insert(int index, ISubscription<TId> item) {
            m_Subscriptions.Insert(index, item);
        }

        public void RemoveAt(int index) {
            m_Subscriptions.RemoveAt(index);
        }

        public ISubscription<TId> this[int index] {
            get => m_Subscriptions[index];
            set => m_Subscriptions[index] = value;
        }

        public void Add(ISubscription<TId> item) {
            m_Subscriptions.Add(item);
        }

        public void Clear() {
            m_Subscriptions.Clear();
        }

        public bool Remove(ISubscription<TId> item) {
            return m_Subscriptions.Remove(item);
        }

        public bool Contains(ISubscription<TId> item) {
            return m_Subscriptions.Contains(item);
        }

        public void CopyTo(ISubscription<TId>[] array, int arrayIndex) {
            m_Subscriptions.CopyTo(array, arrayIndex);
        }

        public int Count => m_Subscriptions.Count;
        /// <summary>
        /// Always false, so callers can add, insert, replace and remove entries.
        /// </summary>
        public bool IsReadOnly => false;

        public void Dispose() {
            Unsubscribe();
        }
    }
}
