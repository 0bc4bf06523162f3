using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService.Notifications
{
	/// <summary>
	/// Base of a notification service that decorates another one: it gets every notification of
	/// its implementation and hands it on through <see cref="PropagateNotifications"/>, which a
	/// derived class overrides to change or hold back what its own handlers get.
	/// </summary>
	internal abstract class NotificationDecoratorBase : ISplDocumentNotificationService
	{
		private readonly SplDocumentNotificationBroker m_Handlers = new SplDocumentNotificationBroker();

		/// <summary>
		/// Initializes a new instance of the <see cref="NotificationDecoratorBase"/> class.
		/// </summary>
		/// <param name="implementation">The notification service to decorate.</param>
		/// <exception cref="ArgumentNullException"><paramref name="implementation"/> is null.</exception>
		protected NotificationDecoratorBase(ISplDocumentNotificationService implementation)
		{
			if (implementation is null)
			{
				throw new ArgumentNullException(nameof(implementation));
			}

			implementation.Register(this.PropagateNotifications);
		}

		/// <inheritdoc/>
		public void Register(NotificationHandler handler)
		{
			m_Handlers.Register(handler);
		}

		/// <inheritdoc/>
		public void Unregister(NotificationHandler handler)
		{
			m_Handlers.Unregister(handler);
		}

		/// <summary>
		/// Hands the changes to the handlers registered with this service.
		/// </summary>
		/// <param name="changes">The changes.</param>
		/// <param name="scope">The scope the changes happened in.</param>
		protected virtual void PropagateNotifications(IEnumerable<ISplDocumentChange> changes, SplDocumentChangeScope scope)
		{
			m_Handlers.Notify(changes, scope);
		}
	}
}
