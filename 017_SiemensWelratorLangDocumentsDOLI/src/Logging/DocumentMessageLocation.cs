using Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService;

namespace Siemens.Welrator.Lang.Documents.DOLInternal.Logging
{
	/// <summary>
	/// The document and the range in it that a log record refers to.
	/// </summary>
	public sealed class DocumentMessageLocation : IDocumentMessageLocation
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DocumentMessageLocation"/> class.
		/// </summary>
		/// <param name="document">The document.</param>
		/// <param name="startPoint">The start point or <c>null</c> if not available.</param>
		/// <param name="endPoint">The end point or <c>null</c> if not available.</param>
		public DocumentMessageLocation(SplDocument document, DocumentMessageLocationPoint startPoint, DocumentMessageLocationPoint endPoint)
		{
			this.Document = document;
			this.StartPoint = startPoint;
			this.EndPoint = endPoint;
		}

		/// <inheritdoc/>
		public DocumentMessageLocationPoint StartPoint { get; }

		/// <inheritdoc/>
		public DocumentMessageLocationPoint EndPoint { get; }

		/// <inheritdoc/>
		public SplDocument Document { get; }
	}
}
