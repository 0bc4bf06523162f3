/*
 * Implements the broker, producer, client and management event interfaces around a single
 * declaration, but most members do nothing: subscriptions to its events are dropped, most raise
 * and fire methods have empty bodies, and its registration and pending-event flags report false.
 * The effective behaviour is that a deletion clears the declaration's name error, and that an
 * external notification server built on this broker is created on demand and cached until
 * released.
 */
using System;

using Siemens.Welrator.Lang.BlockInterface.Services.Notifications;
using Siemens.Welrator.Lang.PLInternal.BlockInterface.Notifications;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.BlockInterface.Core.EventHandling
{
    internal class DefaultEventBroker : IEventBroker, IEventProducer, IEventBrokerClient, IEventManagement
    {
        private readonly IDeclaration m_Declaration;
        /// <summary>
        /// Null until the notification server is first requested, and null again after release.
        /// </summary>
        private ExternalNotificationServer m_ExternalNotificationServer;

        public DefaultEventBroker(IDeclaration declaration)
        {
            m_Declaration = declaration ?? throw new ArgumentNullException("declaration");
        }

        IDeclaration IEventBroker.Declaration
        {
            get
            {
                return m_Declaration;
            }
        }

        /// <summary>
        /// Empty add and remove accessors discard every handler, so subscribers to these four
        /// events are never called.
        /// </summary>
        event EventHandler<AddedEventArgs> IEventManagement.Added { add { } remove { } }
        event EventHandler<ChangedEventArgs> IEventManagement.Changed { add { } remove { } }
        event EventHandler<DeletedEventArgs> IEventManagement.Deleted { add { } remove { } }
        event EventHandler<ErrorEventArgs> IEventManagement.ErrorChanged { add { } remove { } }

        void IEventProducer.RaiseAddedEvent(MemberID parentId, IMember member, EventCause cause, int position, object tagObject, MemberID oldId)
        {
        }

        void IEventProducer.RaiseChangedEvent(ChangedEventArgs e)
        {
        }

        void IEventProducer.RaiseChangedEvent(MemberID memberId, MemberProperty property, EventCause cause)
        {
        }

        void IEventProducer.RaiseDeletedEvent(DeletedEventArgs e)
        {
            // A deletion whose cause is EventCause.IdChange leaves the stored error alone; any
            // other cause passes null as the Name error for the deleted member's ID.
            if (e.EventCause != EventCause.IdChange)
            {
                m_Declaration.SetError(e.MemberID, MemberProperty.Name, null);
            }
        }

        void IEventProducer.FireCollectedEvents()
        {
        }

        void IEventProducer.FireCollectedEventsBeforeIdChange(MemberID memberId)
        {
        }

        /// <summary>
        /// Fixed at false, matching the empty fire methods that hold no pending events.
        /// </summary>
        bool IEventProducer.HasCollectedEvents
        {
            get
            {
                return false;
            }
        }

        void IEventProducer.RaiseOffsetsChangedEvent(EventCause eventCause)
        {
        }

        void IEventProducer.RaiseErrorsChangedEvent(ErrorKey key, ICompileMessage error)
        {
        }

        bool IEventProducer.ClientsRegistered
        {
            get
            {
                return false;
            }
        }

        bool IEventProducer.ErrorStoreClientsRegistered
        {
            get
            {
                return false;
            }
        }

        IBlockInterfaceNotificationService IEventBrokerClient.ExternalNotificationServer
        {
            get
            {
                // Each call after the first returns the cached server, until release makes the
                // next call build a new one.
                return m_ExternalNotificationServer ?? (m_ExternalNotificationServer = new ExternalNotificationServer(this));
            }
        }

        void IEventBrokerClient.ReleaseExternalNotificationServer()
        {
            m_ExternalNotificationServer = null;
        }

        event EventHandler<EventArgs> IEventBrokerClient.OffsetsChanged { add { } remove { } }
    }
}
