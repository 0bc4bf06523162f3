/*
 * Fills a list from the retrieval function on the first enumeration and keeps it until any
 * contained F-object raises ObjectInvalidated. At that point the list is dropped and
 * CacheInvalidated is raised. Enumeration fills m_FObjects and subscribes to each IFObject item.
 * ClearCache unsubscribes those same items before discarding the list, so objects from a dropped
 * list stop calling back. The next enumeration after a clear calls the retrieval function again.
 */
namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Cache
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using Siemens.Welrator.Safety.Interface.FOM;

    /// <summary>
    /// Caches an enumerable of FObjects and automatically removes the cache on any invalidation of contained object.
    /// Items that are no F-object (a module's channels without a core object) are cached but not watched.
    /// </summary>
    /// <typeparam name="T">The type of FObjects in the enumerable.</typeparam>
    internal class FObjectEnumerableCache<T> : IFObjectEnumerableCache<T> where T : class
    {
        private readonly Func<IEnumerable<T>> m_RetrievalFunction;

        private IList<T> m_FObjects;

        public event EventHandler<EventArgs> CacheInvalidated;

        public FObjectEnumerableCache(Func<IEnumerable<T>> retrievalFunction)
        {
            m_RetrievalFunction = retrievalFunction ?? throw new ArgumentNullException("retrievalFunction");
        }

        /// <summary>
        /// A null list means nothing is cached yet or the cache was cleared. Retrieval and
        /// subscription happen together here, so every cached F-object is watched.
        /// </summary>
        IEnumerator<T> IEnumerable<T>.GetEnumerator()
        {
            if(m_FObjects == null)
            {
                RetrieveObjects();
                RegisterFObjectsInvalidated();
            }

            return m_FObjects.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return ((IEnumerable<T>)this).GetEnumerator();
        }

        public void ClearCache()
        {
            if(m_FObjects == null)
            {
                return;
            }

            // OfType skips items that are not IFObject; they were never subscribed, so there is
            // nothing to detach.
            foreach(var o in m_FObjects.OfType<IFObject>())
            {
                o.ObjectInvalidated -= ObjectsInvalidated;
            }

            m_FObjects = null;
        }

        private void RetrieveObjects()
        {
            var foundObjects = m_RetrievalFunction();
            // ToList takes a snapshot, so the retrieval function runs once per fill rather than on
            // each enumeration.
            m_FObjects = foundObjects.ToList();
        }

        private void RegisterFObjectsInvalidated()
        {
            foreach(var o in m_FObjects.OfType<IFObject>())
            {
                o.ObjectInvalidated += ObjectsInvalidated;
            }
        }

        /// <summary>
        /// One invalidated item drops the entire list. Subscribers get this cache as sender, not
        /// the invalidated object.
        /// </summary>
        private void ObjectsInvalidated(object sender, EventArgs e)
        {
            ClearCache();

            var handler = CacheInvalidated;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
