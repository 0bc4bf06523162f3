using Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService.Core.Notifications;

namespace Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService
{
	/// <summary>
	/// Internal counterpart of ISplDocumentNotificationService. Handlers get one PathChange instead
	/// of document changes with a scope.
	/// </summary>
	internal delegate void PathNotificationHandler(PathChange changes);

	internal interface ISplNotificationServiceInternal
	{
		/// <summary>
		/// Registers a notification handler.
		/// </summary>
		/// <param name="handler">The handler to register.</param>
		void Register(PathNotificationHandler handler);

		/// <summary>
		/// Unregisters a notification handler.
		/// </summary>
		/// <param name="handler">The handler to unregister.</param>
		void Unregister(PathNotificationHandler handler);
	}
}
