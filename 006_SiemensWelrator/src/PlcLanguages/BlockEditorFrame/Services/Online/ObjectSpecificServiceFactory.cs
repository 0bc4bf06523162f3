using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using Siemens.Automation.Basics.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Online
{
    /// <summary>
    /// Base implementation for service factories that create instances per object.
    /// Every call to GetOrCreate with the same object instance will return the same created service instance.
    /// Services created with this base class are reference counted and will be released after last GetOrCreate(object, TParam) was balanced
    /// with a call to Release(TService).
    /// </summary>
    /// <typeparam name="TService">The type of the service to create and manage.</typeparam>
    /// <typeparam name="TParam">The type of the parameter for created service instances.</typeparam>
    internal abstract class ObjectSpecificServiceFactory<TService, TParam> : IDisposable
        where TService : class
    {
        private readonly IDictionary<object, TService> m_Instances;
        /// <summary>
        /// Counters are keyed by service identity; the weak table lets a counter go away with its
        /// service and needs no explicit cleanup if Release is never reached.
        /// </summary>
        private readonly ConditionalWeakTable<TService, ReferenceCounter> m_ReferenceCounter;

        /// <summary>
        /// Creates a new instance of TService with given parameter.
        /// </summary>
        /// <param name="parameter">The parameter to create the service instance with.</param>
        /// <returns>Newly created TService instance.</returns>
        protected abstract TService CreateInstance(TParam parameter);

        /// <summary>
        /// Releases a TService instance that was previously created.
        /// Do any clean-up on the instance before releasing it.
        /// </summary>
        /// <param name="service">The service instance to release.</param>
        protected abstract void ReleaseInstance(TService service);

        /// <summary>
        /// Initializes a new instance of the <see cref="ObjectSpecificServiceFactory{TService, TParam}"/> class.
        /// </summary>
        protected ObjectSpecificServiceFactory()
        {
            m_Instances = new PEDictionary<object, TService>();
            m_ReferenceCounter = new ConditionalWeakTable<TService, ReferenceCounter>();
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // This object will be cleaned up by the Dispose method.
            // Therefore, you should call GC.SupressFinalize to
            // take this object off the finalization queue
            // and prevent finalization code for this object
            // from executing a second time.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        /// <param name="disposing">Flag indicating if is called by Dispose or by Finalize.</param>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // releasing all service instances before disposing
                // this dictionary
                foreach (TService service in m_Instances.Values)
                {
                    // Services are released here regardless of their outstanding reference counts,
                    // so callers still holding them get released instances.
                    ReleaseInstance(service);
                }

                // resetting all containers and nested items
                m_Instances.Clear();
            }
        }

        /// <summary>
        /// Gets an existing TService instance from cache or a new one.
        /// </summary>
        /// <param name="key">The object to get it for.</param>
        /// <returns>API root of type TService.</returns>
        /// <param name="parameter">The parameter to ensure the service instance with.</param>
        protected TService GetOrCreate(object key, TParam parameter)
        {
            TService service;
            // Key lookup follows the dictionary's key comparison; the first caller's parameter
            // decides how the service is built, and later parameters for the same key are ignored.
            if (!m_Instances.TryGetValue(key, out service))
            {
                service = CreateInstance(parameter);
                m_Instances.Add(key, service);
            }

            // Each GetOrCreate adds one reference, whether the service was new or cached; for
            // example, two calls and one Release leave a count of 1 and keep the service alive.
            AddReference(service);
            return service;
        }

        /// <summary>
        /// Releases a service instance on caller's demand.
        /// Do not call this method unless you got this instance via GetOrCreate(object, TParam).
        /// If reference counting for given service instance goes to zero, service instance will be released
        /// and old references will come invalid/unusable.
        /// </summary>
        /// <param name="instance">The service instance to release.</param>
        protected void Release(TService instance)
        {
            RemoveReference(instance);
        }

        private void AddReference(TService instance)
        {
            m_ReferenceCounter.GetOrCreateValue(instance).Increment();
        }

        private void RemoveReference(TService instance)
        {
            // Unbalanced or foreign instances are rejected instead of driving a count below zero.
            if (!m_ReferenceCounter.TryGetValue(instance, out ReferenceCounter value))
            {
                throw new InvalidOperationException("Unknown service instance");
            }

            // Interlocked makes the count change atomic, but the decrement, the removal from the
            // table and the dictionary scan are separate steps, so the sequence as a whole is not
            // atomic.
            int currentCount = value.Decrement();
            // Only the release that brings the count to exactly zero tears the service down; later
            // calls with the same instance throw, because its counter was removed.
            if (currentCount == 0)
            {
                // Dropping the counter first means a second Release on this instance fails with
                // the exception above rather than releasing it twice.
                m_ReferenceCounter.Remove(instance);

                // remove all keys that refer to this instance
                var keysForInstance = m_Instances.Where(p => p.Value == instance).Select(p => p.Key).ToList();
                foreach (object key in keysForInstance)
                {
                    m_Instances.Remove(key);
                }

                // ReleaseInstance runs only after the instance is unreachable through the
                // dictionary, so GetOrCreate for the same key then creates a fresh service.
                ReleaseInstance(instance);
            }
        }

        private class ReferenceCounter
        {
            private int m_Count;

            public void Increment()
            {
                Interlocked.Increment(ref m_Count);
            }

            public int Decrement()
            {
                return Interlocked.Decrement(ref m_Count);
            }
        }
    }
}
