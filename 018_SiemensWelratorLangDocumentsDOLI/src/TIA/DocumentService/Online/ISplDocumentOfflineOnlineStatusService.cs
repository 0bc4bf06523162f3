using Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService;

namespace Siemens.Welrator.Lang.Documents.DOLInternal.TIA.DocumentService.Online
{
	/// <summary>
	/// Provides the offline online status service.
	/// </summary>
	public interface ISplDocumentOfflineOnlineStatusService
	{
		/// <summary>
		/// Gets the offline/online status of a document with the matching <see cref="SplDocumentId"/>.
		/// </summary>
		/// <param name="documentId">The Document id.</param>
		/// <param name="offlineOnlineStatus">
		/// When this method returns, contains the offline/online status of the specified document.
		/// </param>
		/// <returns>true if a document with the specified <see cref="SplDocumentId"/> can be found; otherwise, false.</returns>
		bool TryGetOfflineOnlineStatus(SplDocumentId documentId, out ISplDocumentOfflineOnlineStatus offlineOnlineStatus);
	}
}
