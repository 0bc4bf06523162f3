using System;
using System.Threading;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Serialization;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;
namespace Siemens.Welrator.Hmi.Utah.Framework {
    /// <summary>
    /// Defines a storage holder with open access that links to an context instance.
    /// IContextStorage.Context may return null even if that storage is about to be deleted.
    /// In this case, the storage is to be destroyed anyway with its content, so one can continue to use this storage's
    /// content without any additional check. Only storages linked to persistent instance contexts must check for nulling
    /// of that Context property. In this case, that content is not anymore of any use.
    /// </summary>
    [UtahSerializableAttribute]
    public class ContextStorage : IContextStorage {
        /// <summary>
        /// The lock is per instance and is left out of serialization, so other threads block only
        /// on this storage.
        /// </summary>
        [NonSerialized]
        internal ReaderWriterLock syncRoot = new ReaderWriterLock();

        internal string name;
        internal WeakReference associatedContext;

        object data;


        internal ContextStorage(string name, IContext context) {
            this.name = name;
            this.associatedContext = new WeakReference(context);
        }

        #region IContextStorage Members

        /// <summary>
        /// The context is held weakly, so this storage does not keep it alive. Null is returned
        /// once the context has been collected or when the weak reference throws
        /// InvalidOperationException.
        /// </summary>
        public IContext Context {
            get {
                syncRoot.AcquireReaderLock(Timeout.Infinite);
                try {
                    if (associatedContext != null) {
                        try {
                            IContext c = (IContext)associatedContext.Target;
                            // Target is copied into c first, so a non-null c holds a strong
                            // reference. The IsAlive check only turns a collected context into
                            // null.
                            if (associatedContext.IsAlive == false)
                                c = null;
                            return c;
                        } catch (InvalidOperationException) { // Ignore special framework exception for non-complete removed members of a collection
                            return null;
                        }
                    } else {
                        return null;
                    }
                } finally {
                    syncRoot.ReleaseReaderLock();
                }
            }
        }

        public string Name {
            get {
                syncRoot.AcquireReaderLock(Timeout.Infinite);
                try {
                    return this.name;
                } finally {
                    syncRoot.ReleaseReaderLock();
                }
            }
        }

        /// <summary>
        /// The same thread can still read and write Data while it holds the lock from Lock, because
        /// ReaderWriterLock lets the writer's own thread acquire it again.
        /// </summary>
        public object Data {
            get {
                syncRoot.AcquireReaderLock(Timeout.Infinite);
                try {
                    return data;
                } finally {
                    syncRoot.ReleaseReaderLock();
                }
            }
            set {
                syncRoot.AcquireWriterLock(Timeout.Infinite);
                try {
                    data = value;
                } finally {
                    syncRoot.ReleaseWriterLock();
                }
            }
        }

        /// <summary>
        /// This holds the writer lock beyond the call. ReaderWriterLock is owned per thread, so
        /// UnLock must run on the same thread, and once for each Lock. If the timeout passes before
        /// the lock is acquired, the lock throws instead of returning.
        /// </summary>
        public void Lock(int timeout) {
            syncRoot.AcquireWriterLock(timeout);
        }

        /// <summary>
        /// The calling thread must hold the writer lock taken by Lock.
        /// </summary>
        public void UnLock() {
            syncRoot.ReleaseWriterLock();
        }

        #endregion
    }
}
