using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Interface.Common.FailsafeNotification.Implementation
{
    internal class AttributeChangedNotification : IAttributeChangedNotification, IAttributeChangedEventProvider
    {
        /// <summary>
        /// The failsafe notification service
        /// </summary>
        private readonly FailsafeNotificationService m_FailsafeNotificationService;

        /// <summary>
        /// The event handler.
        /// </summary>
        private EventHandler m_EventHandler;

        private readonly HashSet<string> m_AttributeNames;

        /// <summary>
        /// The type identifier
        /// </summary>
        private readonly TypeId m_TypeId;

        /// <summary>
        /// The object identifier
        /// </summary>
        private readonly Automation.ObjectFrame.ObjectId m_ObjectId;

        /// <summary>
        /// Indicate if disposed
        /// </summary>
        private bool m_Disposed;

        /// <summary>
        /// Initializes a new instance of the <see cref="AttributeChangedNotification"/> class.
        /// </summary>
        /// <param name="attributeNames">The attribute names.</param>
        /// <param name="fObject">The object.</param>
        /// <param name="failsafeNotificationService">The failsafe notification service.</param>
        public AttributeChangedNotification(IEnumerable<string> attributeNames, IFObject fObject, FailsafeNotificationService failsafeNotificationService)
        {
            m_FailsafeNotificationService = failsafeNotificationService;
            FObject = fObject;
            m_TypeId = fObject.TypeId;
            m_ObjectId = fObject.Id;
            // Duplicate names collapse. With an empty set the event never fires.
            m_AttributeNames = new HashSet<string>(attributeNames);
        }

        /// <summary>
        /// Finalizes an instance of the <see cref="AttributeChangedNotification"/> class.
        /// </summary>
        ~AttributeChangedNotification()
        {
            Dispose(false);
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources. 
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void Dispose(bool disposing)
        {
            // Makes disposal idempotent, so the finalizer does nothing after an explicit Dispose.
            if (m_Disposed)
            {
                return;
            }

            // Runs on both the Dispose and finalizer paths.
            UnregisterAtDispose();

            if (disposing)
            {
                DisposeManaged();
            }

            DisposeUnmanaged();

            m_Disposed = true;
        }

        protected virtual void DisposeManaged()
        {
        }

        protected virtual void DisposeUnmanaged()
        {
        }

        protected virtual void UnregisterAtDispose()
        {
            // A null handler means the watcher is not registered, so there is nothing to
            // unregister. Clearing it stops later raises.
            if (m_EventHandler != null)
            {
                Unregister();
                m_EventHandler = null;
            }
        }

        /// <summary>
        /// Gets the attribute names.
        /// </summary>
        /// <value>
        /// The attribute names.
        /// </value>
        public IEnumerable<string> AttributeNames => m_AttributeNames;

        /// <summary>
        /// Gets the object.
        /// </summary>
        /// <value>
        /// The object.
        /// </value>
        public IFObject FObject { get; }

        /// <summary>
        /// Occurs when [attribute changed].
        /// </summary>
        public event EventHandler AttributeChanged
        {
            add
            {
                // Registration happens only for the first subscriber. It is keyed by type id, so
                // changes to other objects of that type also arrive here and are filtered by
                // object id below.
                if (m_EventHandler == null)
                {
                    m_FailsafeNotificationService.Register(m_TypeId, this);
                }
                m_EventHandler += value;
            }
            remove
            {
                m_EventHandler -= value;
                // Once the last handler is removed the delegate is null, so the watcher leaves the
                // service.
                if (m_EventHandler == null)
                {
                    Unregister();
                }
            }
        }

        private void Unregister()
        {
            m_FailsafeNotificationService.Unregister(m_TypeId, this);
        }

        /// <summary>
        /// Called when [change occured event arguments].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ChangeOccuredEventArgs" /> instance containing the event data.</param>
        /// <exception cref="ArgumentNullException">e</exception>
        public void OnChangeOccuredEventArgs(object sender, ChangeOccuredEventArgs e)
        {
            if (e == null)
            {
                throw new ArgumentNullException(nameof(e));
            }

            // The event fires only when this object has an entry, its attributes are flagged as
            // changed, and at least one changed name is in the watched set. Names are compared
            // case-sensitively with the set's default comparer.
            if (e.ObjectChanges.TryGetValue(m_ObjectId, out var objectChanges)
                && objectChanges.IsAttributesChanged
                && objectChanges.GetChangedAttributes().Any(t => m_AttributeNames.Contains(t.AttributeName)))
            {
                // The watched object is passed as the sender instead of the service's sender.
                m_EventHandler?.Invoke(FObject, e);
            }
        }
    }
}
