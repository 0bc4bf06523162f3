using System.Collections.Generic;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Welrator.Lang.CrossReference.DOLInternal.XRefLocationManager;

namespace Siemens.Welrator.Lang.CrossReference.DOL.XRefLocationManager
{
    /// <summary>
    /// Internal class for the XRef symbol locations.
    /// </summary>
    internal class XRefSymbolLocations
    {
        #region Constructor

        /// <summary>
        /// The flat set and dictionary are the source of truth; the two nested dictionaries are
        /// caches keyed by NetID then UID and must be kept in step with them on every add and
        /// remove.
        /// </summary>
        public XRefSymbolLocations()
        {
            m_PersistentLocations = new PEHashSet<XRefLocation>();
            m_PropagatedLocations = new PEDictionary<XRefLocation, int>();
            m_PersistentNetIdLocations = new PEDictionary<int, PEDictionary<int, PEHashSet<XRefLocation>>>();
            m_PropagatedNetIdLocations = new PEDictionary<int, PEDictionary<int, PEHashSet<XRefLocation>>>();
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets the persistent XRef locations.
        /// </summary>
        /// <value>
        /// The persistent XRef locations.
        /// </value>
        public IEnumerable<XRefLocation> PersistentLocations
        {
            get
            {
                return m_PersistentLocations;
            }
        }

        /// <summary>
        /// Gets the propagated XRef locations.
        /// </summary>
        /// <value>
        /// The propagated XRef locations.
        /// </value>
        public IReadOnlyDictionary<XRefLocation, int> PropagatedLocations
        {
            get
            {
                return m_PropagatedLocations;
            }
        }

        /// <summary>
        /// Gets all locations of the Xref symbol.
        /// </summary>
        /// <value>
        /// The list of XRef locations.
        /// </value>
        public IEnumerable<XRefLocation> AllLocations
        {
            // Persistent locations are yielded first, then each propagated location once, whatever
            // its reference count.
            get
            {
                foreach (var location in m_PersistentLocations)
                {
                    yield return location;
                }
                foreach (var location in m_PropagatedLocations)
                {
                    yield return location.Key;
                }
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Adds the transformed persistent location.
        /// </summary>
        /// <param name="location">The XRef location.</param>
        /// <returns>
        /// true, if the location was added.
        /// </returns>
        public bool AddPersistentLocation(XRefLocation location)
        {
            // A duplicate persistent location is rejected here before the cache is touched, so the
            // cache never holds a location the set lacks.
            if (!m_PersistentLocations.Add(location))
            {
                return false;
            }

            //Cache:
            if (!m_PersistentNetIdLocations.ContainsKey(location.NetID))
            {
                m_PersistentNetIdLocations.Add(location.NetID, new PEDictionary<int, PEHashSet<XRefLocation>>());
            }

            if (!m_PersistentNetIdLocations[location.NetID].ContainsKey(location.UID))
            {
                m_PersistentNetIdLocations[location.NetID].Add(location.UID, new PEHashSet<XRefLocation>());
            }

            m_PersistentNetIdLocations[location.NetID][location.UID].Add(location);

            return true;
        }

        /// <summary>
        /// Removes the transformed location.
        /// </summary>
        /// <param name="location">The XRef location.</param>
        /// <returns>
        /// true, it the location was key was found and removed.
        /// </returns>
        public bool RemovePersistentLocation(XRefLocation location)
        {
            // Only the innermost set is trimmed; the NetID and UID entries stay even when empty,
            // so lookups may find empty buckets.
            if (!m_PersistentLocations.Remove(location))
            {
                return false;
            }

            //Remove From cache
            m_PersistentNetIdLocations[location.NetID][location.UID].Remove(location);

            return true;
        }

        /// <summary>
        /// Adds the transformed propagated location.
        /// </summary>
        /// <param name="location">The XRef location.</param>
        /// <returns>
        /// true, if the location was added.
        /// </returns>
        public bool AddPropagatedLocation(XRefLocation location)
        {
            // Propagated locations are reference counted: a repeat add only raises the count, e.g.
            // three adds give a count of 3 and a single cache entry, and returns false.
            if (m_PropagatedLocations.ContainsKey(location))
            {
                m_PropagatedLocations[location] = m_PropagatedLocations[location] + 1;
                return false;
            }
            else
            {
                // The first add stores a count of 1 and is the only time the location enters the
                // NetID/UID cache.
                m_PropagatedLocations.Add(location, 1);

                //Cache:
                if (!m_PropagatedNetIdLocations.ContainsKey(location.NetID))
                {
                    m_PropagatedNetIdLocations.Add(location.NetID,
                        new PEDictionary<int, PEHashSet<XRefLocation>>());
                }

                if (!m_PropagatedNetIdLocations[location.NetID].ContainsKey(location.UID))
                {
                    m_PropagatedNetIdLocations[location.NetID].Add(location.UID, new PEHashSet<XRefLocation>());
                }

                m_PropagatedNetIdLocations[location.NetID][location.UID].Add(location);

                return true;
            }
        }

        /// <summary>
        /// Removes the propagated location.
        /// </summary>
        /// <param name="location">The XRef location.</param>
        /// <returns>
        /// true, it the location was key was found and removed.
        /// </returns>
        public bool RemovePropagatedLocation(XRefLocation location)
        {
            // Returns false only when the location was never added; any decrement of an existing
            // location returns true.
            if (!m_PropagatedLocations.ContainsKey(location))
            {
                return false;
            }

            m_PropagatedLocations[location] = m_PropagatedLocations[location] - 1;
            // The location leaves the dictionary and cache only when its count reaches zero, e.g.
            // after two adds it takes two removes.
            if (m_PropagatedLocations[location] == 0)
            {
                m_PropagatedLocations.Remove(location);

                //Remove From cache
                m_PropagatedNetIdLocations[location.NetID][location.UID].Remove(location);
            }

            return true;
        }

        /// <summary>
        /// Gets the locations of the XRef symbol by the NetId (persistent and propagated).
        /// </summary>
        /// <returns>
        /// List of locations
        /// </returns>
        public IEnumerable<XRefLocation> GetLocationsByNetId(int netId)
        {
            // Persistent matches for the network come before propagated ones; a NetID found in
            // neither cache yields nothing.
            if (m_PersistentNetIdLocations.ContainsKey(netId))
            {
                foreach (KeyValuePair<int, PEHashSet<XRefLocation>> items in m_PersistentNetIdLocations[netId])
                {
                    foreach (XRefLocation item in items.Value)
                    {
                        yield return item;
                    }
                }
            }
            if (m_PropagatedNetIdLocations.ContainsKey(netId))
            {
                foreach (KeyValuePair<int, PEHashSet<XRefLocation>> items in m_PropagatedNetIdLocations[netId])
                {
                    foreach (XRefLocation item in items.Value)
                    {
                        yield return item;
                    }
                }
            }
        }

        /// <summary>
        /// Gets the locations of the XRef symbol by the NetId and UID (persistent and propagated).
        /// </summary>
        /// <returns>
        /// List of locations
        /// </returns>
        public IEnumerable<XRefLocation> GetLocationsByNetIdUid(int netId, int uid)
        {
            // Each level is checked before indexing so an unknown NetID or UID yields an empty
            // sequence instead of throwing.
            if (m_PersistentNetIdLocations.ContainsKey(netId))
            {
                var locCache = m_PersistentNetIdLocations[netId];
                if (locCache.ContainsKey(uid))
                {
                    foreach (XRefLocation item in locCache[uid])
                    {
                        yield return item;
                    }
                }
            }
            if (m_PropagatedNetIdLocations.ContainsKey(netId))
            {
                var locCache = m_PropagatedNetIdLocations[netId];
                if (locCache.ContainsKey(uid))
                {
                    foreach (XRefLocation item in locCache[uid])
                    {
                        yield return item;
                    }
                }
            }
        }

        /// <summary>
        /// Gets the persistent locations of the XRef symbol by the NetId and UID.
        /// </summary>
        /// <returns>
        /// List of locations
        /// </returns>
        public IEnumerable<XRefLocation> GetPersistentLocationsByNetIdUid(int netId, int uid)
        {
            if (m_PersistentNetIdLocations.ContainsKey(netId))
            {
                var locCache = m_PersistentNetIdLocations[netId];
                if (locCache.ContainsKey(uid))
                {
                    foreach (XRefLocation item in locCache[uid])
                    {
                        yield return item;
                    }
                }
            }
        }
        #endregion

        // The direct locations
        private readonly PEHashSet<XRefLocation> m_PersistentLocations;

        // The propagated locations
        private readonly PEDictionary<XRefLocation, int> m_PropagatedLocations;

        // The direct locations by netid and uid
        private readonly PEDictionary<int, PEDictionary<int, PEHashSet<XRefLocation>>> m_PersistentNetIdLocations;

        // The propagated locations by netid and uid
        private readonly PEDictionary<int, PEDictionary<int, PEHashSet<XRefLocation>>> m_PropagatedNetIdLocations;
    }
}
