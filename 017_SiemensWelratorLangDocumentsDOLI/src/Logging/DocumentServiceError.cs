namespace Siemens.Welrator.Lang.Documents.DOLInternal.Logging
{
	/// <summary>
	/// Defines the possible types of plc structure log records.
	/// </summary>
	public enum DocumentServiceError
	{
		/// <summary>
		/// The content of the document could not be read.
		/// </summary>
		ReadContent,

		/// <summary>
		/// Changes were detected without having a triggered synchronization before.
		/// </summary>
		ExternalChangesWithoutSync,

		/// <summary>
		/// The changes to the document are caused by the document synchronization. The document was removed in the system.
		/// </summary>
		RemovedBySynchronization,

		/// <summary>
		/// The changes to the document are caused by the document synchronization. The document is new in the system.
		/// </summary>
		AddedBySynchronization,

		/// <summary>
		/// The changes to the document are caused by the document synchronization. The document was updated in the system.
		/// </summary>
		UpdatedBySynchronization,
	}
}
