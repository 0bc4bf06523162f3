/*
 * Wraps a core object as a controller target, so that equality, hashing and conversion back to the
 * core object all go through that one wrapped object. Callers subscribe to TargetDeleted. The
 * wrapper attaches to the core object's deletion event only while it has subscribers, and it
 * forwards each deletion to them with itself as the argument.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Events;
namespace Siemens.Welrator.Lang.Online.Adapters
{
    internal abstract class SwControllerTarget : Siemens.Welrator.Lang.Online.DomainModel.ISwControllerTarget, ICoreObjectConvertible, IEquatable<Siemens.Welrator.Lang.Online.DomainModel.ISwControllerTarget>
    {
        private Siemens.Automation.ObjectFrame.ICoreObject m_coreObject;
        /// <summary>
        /// Null when the core object does not implement the events interface; subscribing and
        /// unsubscribing TargetDeleted then do nothing.
        /// </summary>
        private Siemens.Automation.ObjectFrame.Events.ICoreObjectEvents m_coreObjectEvents;
        /// <summary>
        /// Combined subscribers; null means nobody is subscribed and no underlying subscription
        /// exists.
        /// </summary>
        private Action<Siemens.Welrator.Lang.Online.DomainModel.ISwControllerTarget> m_targetDeletedHandler;
        public event Action<Siemens.Welrator.Lang.Online.DomainModel.ISwControllerTarget> TargetDeleted
        {
            add
            {
                if (m_coreObjectEvents != null && value != null)
                {
                    // Attach to the core object only for the first handler, so one underlying
                    // subscription serves every handler.
                    if (m_targetDeletedHandler == null)
                    {
                        m_coreObjectEvents.ObjectDeletedEvent += OnTargetCoreObjectDeleted;
                    }
                    m_targetDeletedHandler += value;
                }
            }
            remove
            {
                if (m_coreObjectEvents != null && value != null && m_targetDeletedHandler != null)
                {
                    m_targetDeletedHandler -= value;
                    // Detach once the last handler is gone, so no underlying subscription outlives
                    // its listeners.
                    if (m_targetDeletedHandler == null)
                    {
                        m_coreObjectEvents.ObjectDeletedEvent -= OnTargetCoreObjectDeleted;
                    }
                }
            }
        }
        public SwControllerTarget(Siemens.Automation.ObjectFrame.ICoreObject targetCoreObject)
        {
            if (targetCoreObject == null)
            {
                throw new ArgumentNullException("targetCoreObject");
            }
            m_coreObject = targetCoreObject;
            m_coreObjectEvents = targetCoreObject as Siemens.Automation.ObjectFrame.Events.ICoreObjectEvents;
        }
        Siemens.Automation.ObjectFrame.ICoreObject ICoreObjectConvertible.ToCoreObject()
        {
            return m_coreObject;
        }
        private void OnTargetCoreObjectDeleted(object sender, Siemens.Automation.ObjectFrame.Events.CoreObjectEventArgs e)
        {
            // Rejects a deletion raised for any other object; handlers receive this wrapper, not
            // the core object.
            if (e.Object != m_coreObject)
            {
                throw new ArgumentException("TargetDeleted event is triggered on the wrong target object!");
            }
            m_targetDeletedHandler?.Invoke(this);
        }
        /// <summary>
        /// Both Equals overloads also compare the wrapped core objects, so wrappers around the same
        /// core object are equal and hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            return m_coreObject.GetHashCode();
        }
        public override bool Equals(object obj)
        {
            // Reference check through the default operator, since == is not overloaded here.
            if (this == obj)
            {
                return true;
            }
            SwControllerTarget swControllerTarget = obj as SwControllerTarget;
            return swControllerTarget != null && m_coreObject.Equals(swControllerTarget.m_coreObject);
        }
        public bool Equals(Siemens.Welrator.Lang.Online.DomainModel.ISwControllerTarget otherControllerTarget)
        {
            if (this == otherControllerTarget)
            {
                return true;
            }
            SwControllerTarget swControllerTarget = otherControllerTarget as SwControllerTarget;
            return swControllerTarget != null && m_coreObject.Equals(swControllerTarget.m_coreObject);
        }
    }
}
