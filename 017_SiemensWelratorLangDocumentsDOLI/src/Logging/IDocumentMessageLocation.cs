using Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService;

namespace Siemens.Welrator.Lang.Documents.DOLInternal.Logging
{
	/// <summary>
	/// Defines the location of a document log record.
	/// </summary>
	public interface IDocumentMessageLocation
	{
		/// <summary>
		/// Gets the start message point.
		/// </summary>
		DocumentMessageLocationPoint StartPoint { get; }

		/// <summary>
		/// Gets the end message point.
		/// </summary>
		DocumentMessageLocationPoint EndPoint { get; }

		/// <summary>
		/// Gets the document.
		/// </summary>
		SplDocument Document { get; }
	}
}
