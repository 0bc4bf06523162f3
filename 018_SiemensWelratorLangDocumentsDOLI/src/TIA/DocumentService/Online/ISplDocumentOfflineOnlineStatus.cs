using System;
using Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService;

namespace Siemens.Welrator.Lang.Documents.DOLInternal.TIA.DocumentService.Online
{
	/// <summary>
	/// Provides access to the document's offline/online status.
	/// </summary>
	public interface ISplDocumentOfflineOnlineStatus : Welrator.PlcLanguages.Online.IOfflineOnlineStatus
	{
		/// <summary>
		/// Gets the unique document id.
		/// </summary>
		/// <value>The document id.</value>
		SplDocumentId DocumentId { get; }

		/// <summary>
		/// Occurs when the <see cref="Siemens.Automation.DomainModel.OnlineCompareState">online-compare state</see> of the document is changed.
		/// </summary>
		event EventHandler<SplDocumentOfflineOnlineStatusEventArgs> StatusChanged;
	}
}
