using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService.Notifications
{
	/// <summary>
	/// Notification service of a document service: hands each batch of changes to the registered
	/// handlers, in the order they registered.
	/// </summary>
	internal class SplDocumentNotificationBroker : ISplDocumentNotificationService
	{
		private readonly List<NotificationHandler> m_Handlers = new List<NotificationHandler>();

		/// <inheritdoc/>
		public void Register(NotificationHandler handler)
		{
			if (handler is null)
			{
				throw new ArgumentNullException(nameof(handler));
			}

			lock (m_Handlers)
			{
				m_Handlers.Add(handler);
			}
		}

		/// <inheritdoc/>
		public void Unregister(NotificationHandler handler)
		{
			lock (m_Handlers)
			{
				m_Handlers.Remove(handler);
			}
		}

		/// <summary>
		/// Hands the changes to every registered handler.
		/// </summary>
		/// <param name="changes">The changes.</param>
		/// <param name="scope">The scope the changes happened in.</param>
		public void Notify(IEnumerable<ISplDocumentChange> changes, SplDocumentChangeScope scope)
		{
			NotificationHandler[] handlers;
			lock (m_Handlers)
			{
				handlers = m_Handlers.ToArray();
			}

			foreach (var handler in handlers)
			{
				handler(changes, scope);
			}
		}
	}
}
