using System;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics
{
    /// <summary>
    /// Observes the dirty flag of one domain: <see cref="DirtyFlagChanged"/> marks it and tells the
    /// subscribers; when the last subscriber leaves, <see cref="LastSubscriberRemovedEvent"/> lets the owner
    /// drop the observer.
    /// </summary>
    public class DomainDirtyFlagObserver : IDomainDirtyFlagObserver
    {
        private EventHandler m_DirtyFlagChanged;

        public DomainDirtyFlagObserver(int domainKey)
        {
            DomainKey = domainKey;
        }

        public int DomainKey { get; }

        public bool IsDirty { get; private set; }

        public event EventHandler DirtyFlagChangedEvent
        {
            add { m_DirtyFlagChanged += value; }
            remove
            {
                if (m_DirtyFlagChanged == null)
                {
                    return;
                }
                m_DirtyFlagChanged -= value;
                if (m_DirtyFlagChanged == null)
                {
                    LastSubscriberRemovedEvent?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public event EventHandler LastSubscriberRemovedEvent;

        public void DirtyFlagChanged()
        {
            IsDirty = true;
            m_DirtyFlagChanged?.Invoke(this, EventArgs.Empty);
        }

        public void ResetDirtyFlagChanged()
        {
            IsDirty = false;
        }
    }
}
