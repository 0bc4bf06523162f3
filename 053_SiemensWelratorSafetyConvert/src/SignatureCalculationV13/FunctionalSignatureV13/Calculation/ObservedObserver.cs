using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation
{
	/// <summary>
	/// A base class for all objects that simultaneously observes one ore more other objects and are itself observed by other objects
	/// </summary>
	/// <typeparam name="T">A type specification of the observer and observed objects</typeparam>
	internal class ObservedObserver<T> : IObservedObserver, IResolvable
		where T : IObservedObserver
	{
		/// <summary>
		/// A list of elements that observing on this object. These elements will be notified when the notification is called
		/// </summary>
		private IList<T> m_Observers;

		/// <summary>
		/// Holds the observed elements as a dictionary with key of type string and element of type T
		/// </summary>
		private OrderedKeyDictionary<string, T> m_Observeds;

		/// <summary>
		/// A dictionary that holds the unresolved children elements keyed by their string identifier
		/// </summary>
		private Dictionary<string, T> m_UnresolvedDependencies;

		/// <summary>
		/// Initializes a new instance of the <see cref="ObservedObserver{T}"/> class.
		/// </summary>
		/// <param name="identifier">The identifying object for this instance. Must not be null</param>
		/// <exception cref="ArgumentNullException">is thrown if identifier is null</exception>
		public ObservedObserver(string identifier)
		{
			// Checked here because the null identifier would otherwise only show up later as a
			// null dictionary key in observers.
			if (identifier == null) throw new ArgumentNullException("identifier");

			Identifier = identifier;
		}

		/// <summary>
		/// Gets the string identifier for this instance
		/// </summary>
		public string Identifier { get; protected set; }

		/// <summary>
		/// Gets the observed elements as <see cref="OrderedKeyDictionary{TKey,TValue}"/> from type string - <see cref="IObservedObserver"/>
		/// </summary>
		private OrderedKeyDictionary<string, T> ObservedDictionary
		{
			get
			{
				// Both collections are created together, so m_UnresolvedDependencies is non-null
				// whenever m_Observeds exists. Code after this getter relies on that.
				if (m_Observeds == null)
				{
					m_Observeds = new OrderedKeyDictionary<string, T>();
					m_UnresolvedDependencies = new Dictionary<string, T>();
				}
				return m_Observeds;
			}
		}

        /// <summary>
		/// Gets the list of elements that observe this instance
		/// </summary>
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

        /// <summary>
		/// Gets the number of observed elements
		/// </summary>
		public int ObservedCount
		{
			get
			{
				// Returns 0 without touching ObservedDictionary, so reading the count never
				// allocates the collections.
				if (m_Observeds == null) return 0;
				return ObservedDictionary.Count();
			}
		}

        /// <summary>
		/// Gets the observed children elements of this instance
		/// </summary>
		public IEnumerable<T> ObservedElements
		{
			get
			{
				// Reading this property creates the empty collections on first access.
				return ObservedDictionary;
			}
		}

        /// <summary>
		/// Gets the number of unresolved dependencies
		/// </summary>
		/// <value>Returns the number of unresolved dependencies</value>
		public int UnresolvedCount
		{
			get
			{
				if (m_UnresolvedDependencies == null) return 0;
				return m_UnresolvedDependencies.Count;
			}
		}

        /// <summary>
		/// Gets a value indicating whether this instance (and all of its subobjects) is resolved
		/// </summary>
		/// <value> <c>true</c> if this instance is resolved; otherwise, <c>false</c>.</value>
		public bool IsResolved
		{
			get
			{
				// True also when nothing was ever observed, because the unresolved map is then
				// null or empty.
				if (UnresolvedCount == 0) return true;

				return false;
			}
		}

        /// <summary>
		/// Notifies this object.
		/// </summary>
		public void NotifyObserver()
		{
			foreach (var observer in Observers)
			{
				observer.OnNotification(Identifier);
			}
		}

        /// <summary>
		/// Adds an observed object to this instance. This object observe the observed object after add the observed object
		/// </summary>
		/// <param name="observed">The observed object. Must not be null and must be non null key</param>
		public void AddObserved(T observed)
		{
			// The observed element's Key is the dictionary key. A second element with the same key
			// is rejected here.
			var isAdded = ObservedDictionary.Add(observed.Key, observed);

			// A duplicate key neither subscribes a second time nor reopens an already resolved
			// dependency.
			if (!isAdded) 
				return;
			
			// Subscribing first means a later NotifyObserver on the observed element removes the
			// unresolved entry added next.
			observed.Subscribe(this);
			m_UnresolvedDependencies[observed.Key] = observed;
		}

		
		/// <summary>
		/// Called when [notification].
		/// </summary>
		/// <param name="key">The key.</param>
		void IObservedObserver.OnNotification(string key)
		{
			// Notifications for keys this instance never observed, or already resolved ones, are
			// ignored.
			if (m_UnresolvedDependencies != null && m_UnresolvedDependencies.ContainsKey(key))
			{
				// Notification received from observed object
				// -> update unresolved intern reference(s)
				m_UnresolvedDependencies.Remove(key);
			}
		}

		/// <summary>
		/// Subscribes the specified observer.
		/// </summary>
		/// <param name="observer">The observer.</param>
		void IObservedObserver.Subscribe(IObservedObserver observer)
		{
			// The cast throws InvalidCastException if the subscriber is not of type T.
			Observers.Add((T) observer);
		}

		string IObservedObserver.Key
		{
			// The key is the current Identifier, so notifications carry the same key the observer
			// stored in AddObserved.
			get { return Identifier; }
		}

		IEnumerable IObservedObserver.Observeds
		{
			get { return ObservedDictionary; }
		}
	}
}
