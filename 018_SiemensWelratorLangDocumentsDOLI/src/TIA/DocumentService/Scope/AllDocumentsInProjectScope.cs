using Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService;
using System;

namespace Siemens.Welrator.Lang.Documents.DOLInternal.TIA.DocumentService.Scope
{
	/// <summary>
	/// The implementation of <see cref="ISplDocumentScope" /> that denotes all documents within a project.
	/// </summary>
	internal sealed class AllDocumentsInProjectScope : ISplDocumentScope, IEquatable<ISplDocumentScope>
	{
		#region Implementation of ISplDocumentScope.

		/// <summary>
		/// Indicates whether the current <see cref="ISplDocumentScope" /> is equal to another <see cref="ISplDocumentScope" />.
		/// </summary>
		/// <returns> A <see cref="bool" /> value indicating whether the current <see cref="ISplDocumentScope" /> is equal to another <see cref="ISplDocumentScope" />. </returns>
		public bool Equals(ISplDocumentScope other) => (other is AllDocumentsInProjectScope);

		/// <summary>
		/// Determines whether the specified <see cref="object" /> is equal to the current <see cref="object" />.
		/// </summary>
		/// <returns> A <see cref="bool" /> value indicating whether the specified <see cref="object" /> is equal to the current <see cref="object" />. </returns>
		public override bool Equals(object obj) => ReferenceEquals(this, obj) || !(obj is null) && Equals(obj as ISplDocumentScope);

		/// <summary>
		/// Serves as a hash function for a particular type.
		/// </summary>
		/// <returns> A <see cref="int" /> hash code for the current <see cref="object" />. </returns>
		public override int GetHashCode() => 0;

		#endregion Implementation of ISplDocumentScope.
	}
}
