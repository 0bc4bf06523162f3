using System;
using Siemens.Automation.DomainModel;
using Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService;
using Siemens.Welrator.PlcLanguages.Online;

namespace Siemens.Welrator.Lang.Documents.DOLInternal.TIA.DocumentService.Online
{
	/// <summary>
	/// Provides data for events of <see cref="ISplDocumentOfflineOnlineStatus.StatusChanged" /></summary>
	public class SplDocumentOfflineOnlineStatusEventArgs : EventArgs
	{
		#region Internal constructor.

		/// <summary>
		/// Initializes a new instance of the <see cref="SplDocumentOfflineOnlineStatusEventArgs" /> class.
		/// </summary>
		/// <param name="documentId"> The unique (handle + document path) of the corresponding <see cref="SplDocument">SPL document</see>. </param>
		/// <param name="statusDetails"> The new status-details before and after comparison. </param>
		internal SplDocumentOfflineOnlineStatusEventArgs(SplDocumentId documentId, IOfflineOnlineStatusDetails statusDetails)
		{
			// A default DocumentId is accepted unchecked, while missing status details are
			// rejected; CompareState reads through StatusDetails and depends on that check.
			DocumentId = documentId;
			// Guarantees that CompareState never dereferences null.
			StatusDetails = statusDetails ?? throw new ArgumentNullException(nameof(statusDetails));
		}

		#endregion Internal constructor.

		#region Public properties.

		/// <summary>
		/// Gets the unique id of the document on which the started operation is performed.
		/// </summary>
		/// <value>The affected document id.</value>
		public SplDocumentId DocumentId { get; }

		/// <summary>
		/// Gets the new online-compare state.
		/// </summary>
		/// <value> A value of type <see cref="OnlineCompareState" /> indicating the new state after compare. </value>
		public OnlineCompareState CompareState => StatusDetails.CompareState;

		/// <summary>
		/// Gets the new status-details of :
		/// <see cref="OnlineCompareState.InSync">In-sync.</see>,
		/// <see cref="OnlineCompareState.OutOfSync">Out-of-sync.</see>,
		/// <see cref="OnlineCompareState.PartiallyInSync">Partially in-sync.</see>.
		/// </summary>
		/// <value>An instance of <see cref="IOfflineOnlineStatusDetails"/>containing the comparison info.</value>
		public IOfflineOnlineStatusDetails StatusDetails { get; }


		#endregion Public properties.
	}

}
