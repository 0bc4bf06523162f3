namespace Siemens.Welrator.Lang.Documents.DOLInternal.Logging
{
	/// <summary>
	/// Defines the content of a document log record.
	/// </summary>
	public interface IDocumentLogContent : ILogContent
	{
		/// <summary>
		/// Gets the location of the new log record.
		/// </summary>
		IDocumentMessageLocation Location { get; }
	}
}
