using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Cache
{
    /// <summary>
    /// <para>
    /// Describes an enumerable cache that manages the cached FailsafeObjects via weak references to reduce the overall
    /// memory usage.
    /// </para>
    /// <para>
    /// If a FailsafeObject is not referenced anymore by the client (i.e. there exists no other instance that holds a
    /// strong reference to this FailsafeObject), this FailsafeObject is completely removed from the cache. Thus,
    /// the FailsafeObject can also be removed by the Garbage Collector.
    /// </para>
    /// </summary>
    /// <typeparam name="T"></typeparam>
    internal interface IFObjectEnumerableCache<T> : IEnumerable<T>
    {
        /// <summary>
        /// <para>
        /// An event being called once the cache gets invalidated. This event has to be
        /// called within <see cref="ClearCache"/>, which is called e.g. when closing the persistence.
        /// </para>
        /// <para>
        /// New decendents have to register to this if they hold a reference to a FObject and where not automatically
        /// consumed by the client anymore.
        /// </para>
        /// </summary>
        event EventHandler<EventArgs> CacheInvalidated;

        /// <summary>
        /// Implementations must raise CacheInvalidated here.
        /// </summary>
        void ClearCache();
    }
}
