namespace Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService
{
	/// <summary>
	/// Provides access to the meta information of a <see cref="SplDocument"/>.
	/// </summary>
	public interface ISplDocumentMeta
	{
		/// <summary>
		/// Gets the file extension of the document. May be <c>null</c> for directories.
		/// </summary>
		string FileExtension { get; }
	}
}
