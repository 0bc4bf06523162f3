namespace Siemens.Welrator.Lang.Documents.DOLInternal.TIA.DocumentService
{
	/// <summary>
	/// Represents the storage mode of a document.
	/// </summary>
	public enum StorageMode
	{
		/// <summary>
		/// The document is stored in the file system.
		/// </summary>
		External,

		/// <summary>
		/// The document is stored in the TIA store.
		/// </summary>
		Internal
	}

	/// <summary>
	/// Describes a document that can be moved from the TIA store to the file system and vice versa.
	/// </summary>
	public interface ITiaDocumentStorage
	{
		/// <summary>
		/// Gets or sets the storage mode.
		/// </summary>
		/// <value>
		/// The storage mode.
		/// </value>
		StorageMode StorageMode { get; set; }
	}
}
