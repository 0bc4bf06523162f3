/*
 * Tracks dependencies between identified elements in both directions: what each element observes,
 * and which elements observe it. AddObserved records a dependency, subscribes this element to it
 * and marks it unresolved. When that observed element later calls NotifyObserver, each subscriber
 * drops the notified key from its unresolved set. IsResolved turns true once that set is empty.
 * The collections are created lazily, so the counts report zero before anything is added.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation
{
    // IResolvable is built from IResolvable.cs (the fuller copy, with all members of this one).

    internal class ObservedObserver<T> : IObservedObserver, IResolvable where T : IObservedObserver
    {
        /// <summary>
        /// Elements that subscribed to this one; NotifyObserver informs each of them.
        /// </summary>
        private IList<T> m_Observers;
        /// <summary>
        /// Observed elements keyed by their Key. It is always created together with
        /// m_UnresolvedDependencies.
        /// </summary>
        private OrderedKeyDictionary<string, T> m_Observeds;
        /// <summary>
        /// Observed elements that have not notified yet, keyed the same way as m_Observeds.
        /// </summary>
        private Dictionary<string, T> m_UnresolvedDependencies;

        public ObservedObserver(string identifier)
        {
            if (identifier == null)
            {
                throw new ArgumentNullException("identifier");
            }

            Identifier = identifier;
        }

        public string Identifier { get; protected set; }

        private OrderedKeyDictionary<string, T> ObservedDictionary
        {
            get
            {
                // Creating both collections together keeps m_UnresolvedDependencies non-null
                // whenever m_Observeds exists, and AddObserved relies on that.
                if (m_Observeds == null)
                {
                    m_Observeds = new OrderedKeyDictionary<string, T>();
                    m_UnresolvedDependencies = new Dictionary<string, T>();
                }

                return m_Observeds;
            }
        }

        private IList<T> Observers
        {
            get
            {
                if (m_Observers == null)
                {
                    m_Observers = new List<T>();
                }

                return m_Observers;
            }
        }

        public int ObservedCount
        {
            get
            {
                // Checking the field instead of the property avoids creating the collections just
                // to report zero.
                if (m_Observeds == null)
                {
                    return 0;
                }

                return ObservedDictionary.Count();
            }
        }

        public IEnumerable<T> ObservedElements
        {
            get
            {
                // Unlike the counts, enumerating creates the collections if they do not exist yet.
                return ObservedDictionary;
            }
        }

        public int UnresolvedCount
        {
            get
            {
                if (m_UnresolvedDependencies == null)
                {
                    return 0;
                }

                return m_UnresolvedDependencies.Count;
            }
        }

        public bool IsResolved
        {
            get
            {
                if (UnresolvedCount == 0)
                {
                    return true;
                }

                return false;
            }
        }

        public bool IsChecked { get; set; }

        public void NotifyObserver()
        {
            foreach (var observer in Observers)
            {
                observer.OnNotification(Identifier);
            }
        }

        public void AddObserved(T observed)
        {
            // Subscribing and marking unresolved happen only when Add returns true. A key that Add
            // rejects leaves both the subscriptions and the unresolved set unchanged.
            if (ObservedDictionary.Add(observed.Key, observed))
            {
                observed.Subscribe(this);
                // The indexer overwrites rather than throws if the key is already in the
                // unresolved set.
                m_UnresolvedDependencies[observed.Key] = observed;
            }
        }

        void IObservedObserver.OnNotification(string key)
        {
            // Keys that are unknown or already resolved are ignored, as are notifications that
            // arrive before anything was observed.
            if ((m_UnresolvedDependencies != null) && m_UnresolvedDependencies.ContainsKey(key))
            {
                m_UnresolvedDependencies.Remove(key);
            }
        }

        void IObservedObserver.Subscribe(IObservedObserver observer)
        {
            // The cast throws InvalidCastException if the subscriber is not a T.
            Observers.Add((T)observer);
        }

        #region Implementation of IObservedObserver

        string IObservedObserver.Key
        {
            get
            {
                // The key is the identifier, which is what NotifyObserver passes. So with
                // ObservedObserver elements, the key stored by AddObserved matches the one a
                // notification removes.
                return Identifier;
            }
        }

        IEnumerable IObservedObserver.Observeds
        {
            get
            {
                return this.ObservedDictionary;
            }
        }
        #endregion
    }
}
