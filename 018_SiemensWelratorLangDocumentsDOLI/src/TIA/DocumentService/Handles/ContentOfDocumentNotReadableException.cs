using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Siemens.Welrator.Lang.Documents.DOLInternal.TIA.DocumentService.Handles
{
	/// <summary>
	/// Exception indicating the content of the document could not be read.
	/// </summary>
	[Serializable]
	public class ContentOfDocumentNotReadableException : DocumentHandleException
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ContentOfDocumentNotReadableException"/> class.
		/// </summary>
		/// <param name="name">Name of the document.</param>
		/// <param name="path">Path of the document.</param>
		public ContentOfDocumentNotReadableException(string name, IReadOnlyList<string> path)
			: base(name, path, $"Content of document with name '{name}' and path '{string.Join("/", path)}' was not readable.")
		{
		}

		#region Serialization

		/// <summary>
		/// Initializes a new instance of the <see cref="ContentOfDocumentNotReadableException"/> class.
		/// </summary>
		/// <param name="info">The serialization info.</param>
		/// <param name="context">The streaming context.</param>
		protected ContentOfDocumentNotReadableException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		#endregion Serialization
	}
}
