using System;

namespace Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService
{
	/// <summary>
	/// Provides access to extended document changes.
	/// </summary>
	[Flags]
	internal enum SplDocumentExtendedChanges
	{
		/// <summary>
		/// An empty document change request.
		/// </summary>
		None = 0,

		/// <summary>
		/// The document attribute has been changed.
		/// </summary>
		AttributeChanged = 1
	}
}
