using System;

namespace Siemens.Welrator.Lang.Documents.DOLInternal.Logging
{
	/// <summary>
	/// A log record of the document service about a document.
	/// </summary>
	public sealed class DocumentServiceLogContent : IDocumentServiceLogContent
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DocumentServiceLogContent"/> class.
		/// </summary>
		/// <param name="code">The type of the record.</param>
		/// <param name="location">The location the record refers to.</param>
		/// <exception cref="ArgumentNullException"><paramref name="location"/> is null.</exception>
		public DocumentServiceLogContent(DocumentServiceError code, IDocumentMessageLocation location)
		{
			this.Code = code;
			this.Location = location ?? throw new ArgumentNullException(nameof(location));
		}

		/// <inheritdoc/>
		public DocumentServiceError Code { get; }

		/// <inheritdoc/>
		public IDocumentMessageLocation Location { get; }
	}
}
