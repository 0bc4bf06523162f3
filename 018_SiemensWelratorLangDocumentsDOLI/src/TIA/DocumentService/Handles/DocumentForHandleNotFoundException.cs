using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Siemens.Welrator.Lang.Documents.DOLInternal.TIA.DocumentService.Handles
{
	/// <summary>
	/// Exception indicating the source document is not found.
	/// </summary>
	[Serializable]
	public class DocumentForHandleNotFoundException : DocumentHandleException
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DocumentForHandleNotFoundException"/> class.
		/// </summary>
		/// <param name="name">Name or path of the Document.</param>
		/// <param name="path">Path of the Document.</param>
		public DocumentForHandleNotFoundException(string name, IReadOnlyList<string> path)
			: base (name, path, $"No document with name '{name}' and path '{string.Join("/", path)}' was found.")
		{
		}

		#region Serialization

		/// <summary>
		/// Initializes a new instance of the <see cref="DocumentForHandleNotFoundException"/> class.
		/// </summary>
		/// <param name="info">The serialization info.</param>
		/// <param name="context">The streaming context.</param>
		protected DocumentForHandleNotFoundException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		#endregion Serialization
	}
}
