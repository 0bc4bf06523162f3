namespace Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService
{
	/// <summary>
	/// Provides access to the <see cref="ISplDocumentService"/> changed event.
	/// </summary>
	public interface ISplDocumentNotificationService
	{
		/// <summary>
		/// Registers a notification handler.
		/// </summary>
		/// <param name="handler">The handler to register.</param>
		void Register(NotificationHandler handler);

		/// <summary>
		/// Unregisters a notification handler.
		/// </summary>
		/// <param name="handler">The handler to unregister.</param>
		void Unregister(NotificationHandler handler);
	}
}
