using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Editors.FObjectChanges;
using Siemens.Welrator.Safety.Interfaces;

namespace Siemens.Welrator.Safety.Interface.FOM.Internal
{
    /// <summary>
    /// Base of the watchers of F-object changes: holds the classifier and the core context they watch in,
    /// names the notifications they set up, and releases them once.
    /// </summary>
    internal abstract class FObjectChangesBase : IFObjectChanges
    {
        private bool m_IsDisposed;

        protected FObjectChangesBase(IClassifier fClassifier, ICoreContext coreContext)
        {
            FClassifier = fClassifier ?? throw new ArgumentNullException(nameof(fClassifier));
            CoreContext = coreContext ?? throw new ArgumentNullException(nameof(coreContext));
        }

        protected IClassifier FClassifier { get; }

        protected ICoreContext CoreContext { get; }

        public abstract IEnumerable<IFObjectChangesSetup> NotificationSetups { get; }

        /// <summary>
        /// The object of the id in the watched core context; false (and null) where the context holds none (or it
        /// was deleted).
        /// </summary>
        protected bool TryGetCoreObject(ObjectId objectId, out ICoreObject coreObject)
        {
            coreObject = CoreContext.LookupInstance(objectId);
            return coreObject != null;
        }

        public void Dispose()
        {
            if (m_IsDisposed)
            {
                return;
            }
            OnDispose();
            m_IsDisposed = true;
        }

        protected virtual void OnDispose()
        {
        }
    }
}
