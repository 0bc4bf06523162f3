using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Siemens.Welrator.Lang.Documents.DOLInternal.TIA.DocumentService.Handles
{
	/// <summary>
	/// Generic exception indicating, that a document that was queried from a service could not be fetched from the handle.
	/// </summary>
	[Serializable]
	public class DocumentHandleException : Exception
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DocumentHandleException"/> class.
		/// </summary>
		/// <param name="name">Name or path of the Document.</param>
		/// <param name="path">Path of the Document.</param>
		/// <param name="message">The message.</param>
		public DocumentHandleException(string name, IReadOnlyList<string> path, string message)
			: base(message)
		{
			// Both name and path are required, because the derived messages call string.Join on
			// path, and null there would throw before this point.
			Name = name ?? throw new ArgumentNullException(nameof(name));
			// The list reference is stored as given, not copied; changes the caller makes to that
			// list later remain visible through Path.
			Path = path ?? throw new ArgumentNullException(nameof(path));
		}

		#region Serialization

		/// <summary>
		/// Initializes a new instance of the <see cref="DocumentHandleException"/> class.
		/// </summary>
		/// <param name="info">The serialization info.</param>
		/// <param name="context">The streaming context.</param>
		protected DocumentHandleException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			// Keys must match those written in GetObjectData, which uses the same nameof values;
			// renaming either property breaks deserialization of already serialized data.
			Name = (string)info.GetValue(nameof(Name), typeof(string));
			// Deserialization yields whatever concrete list type was serialized, so that type must
			// itself be serializable.
			Path = (IReadOnlyList<string>)info.GetValue(nameof(Path), typeof(IReadOnlyList<string>));
		}

		/// <summary>
		/// Populates the <see cref="SerializationInfo" /> with the data needed to serialize the target object.
		/// </summary>
		/// <param name="info">The <see cref="SerializationInfo" /> to populate with data.</param>
		/// <param name="context">The destination (see <see cref="StreamingContext" />) for this serialization.</param>
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Base data must be written first so that Message and the other Exception state
			// round-trip alongside Name and Path.
			base.GetObjectData(info, context);

			info.AddValue(nameof(Name), Name, typeof(string));
			info.AddValue(nameof(Path), Path, typeof(IReadOnlyList<string>));
		}

		#endregion Serialization

		/// <summary>
		/// Gets the name of the document.
		/// </summary>
		/// <value>Name of the document.</value>
		public string Name { get; }

		/// <summary>
		/// Gets the document path.
		/// </summary>
		/// <value>Document path.</value>
		public IReadOnlyList<string> Path { get; }
	}
}
