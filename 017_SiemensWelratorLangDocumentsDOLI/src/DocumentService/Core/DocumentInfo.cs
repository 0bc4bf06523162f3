using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService.Core
{
	/// <summary>
	/// Name, path and attributes of a stored document, without its id. A <see cref="SplDocument"/> is
	/// built from it together with the id given by the <see cref="Notifications.SplDocumentIdProvider"/>.
	/// </summary>
	internal sealed class DocumentInfo
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DocumentInfo"/> class.
		/// </summary>
		/// <param name="name">The document name.</param>
		/// <param name="path">The path (without name) of the document.</param>
		/// <param name="attributes">Additional, document specific attributes of the name.</param>
		/// <exception cref="ArgumentNullException"><paramref name="name"/> or <paramref name="path"/> is null.</exception>
		public DocumentInfo(string name, IReadOnlyList<string> path, ulong attributes = 0)
		{
			this.Name = name ?? throw new ArgumentNullException(nameof(name));
			this.Path = path ?? throw new ArgumentNullException(nameof(path));
			this.Attributes = attributes;
		}

		/// <summary>
		/// Gets the document name.
		/// </summary>
		public string Name { get; }

		/// <summary>
		/// Gets the path (without name) of the document.
		/// </summary>
		public IReadOnlyList<string> Path { get; }

		/// <summary>
		/// Gets the additional, document specific attributes of <see cref="Name"/>.
		/// </summary>
		public ulong Attributes { get; }
	}
}
