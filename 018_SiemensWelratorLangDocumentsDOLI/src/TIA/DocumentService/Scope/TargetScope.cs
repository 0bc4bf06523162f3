using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.Documents.DOLInternal.TIA.DocumentService.Scope
{
	/// <summary>
	/// The implementation of <see cref="ISplDocumentScope" /> that denotes a target.
	/// </summary>
	internal sealed class TargetScope : ISplDocumentScope, IEquatable<ISplDocumentScope>
	{
		#region Private properties.

		/// <summary>
		/// Never null after construction, so the null branch in GetHashCode never runs.
		/// </summary>
		internal ICoreObject CoreObject { get; }

		#endregion Private properties.

		#region Constructors.

		/// <summary>
		/// There is no snapshot or mapping flag here: two TargetScopes are equal exactly when the
		/// core object and document type match.
		/// </summary>
		public TargetScope(ICoreObject target, SplDocumentType metaInfo)
		{
			// A null target is rejected here, so a TargetScope always refers to a real core
			// object.
			CoreObject = target ?? throw new ArgumentNullException(nameof(target));
			// The document type is cast to int for hashing; with 397 as multiplier, types
			// differing by 1 on the same core object yield different hashes.
			DocumentType = metaInfo;
		}

		#endregion Constructors.

		#region ISplDocumentScope Members.

		/// <summary>
		/// Specifies the type of the <see cref="SplDocument">SPL document</see>, for example, the
		/// type indicating the <see cref="SplDocumentContentType.SourceCode">content is the source-code</see>
		/// i.e., <see cref="SplDocumentContentType.ArchiveCodeBlocksContainer" /> or
		/// <see cref="SplDocumentContentType.ArchiveCodeGroupsContainer">containing code blocks or groups</see>.
		/// </summary>
		/// <value> Value of one among three acceptable <see cref="SplDocumentType">types</see>. </value>
		public SplDocumentType DocumentType { get; }

		/// <summary>
		/// Gets a hash code value for the current <see cref="object" />.
		/// </summary>
		/// <returns> A <see cref="int" /> hash code for the current <see cref="object" />. </returns>
		public override int GetHashCode() => ((CoreObject != null ? CoreObject.GetHashCode() : 0) * 397) ^ (int)DocumentType;

		/// <summary>
		/// Indicates whether the current <see cref="ISplDocumentScope" /> is equal to another <see cref="ISplDocumentScope" />.
		/// </summary>
		/// <returns> A <see cref="bool" /> value indicating whether the current <see cref="ISplDocumentScope" /> is equal to another <see cref="ISplDocumentScope" />. </returns>
		public bool Equals(ISplDocumentScope other) => (other is TargetScope scope) && Equals(CoreObject, scope.CoreObject) && DocumentType == scope.DocumentType;

		/// <summary>
		/// Determines whether the specified <see cref="object" /> is equal to the current <see cref="object" />.
		/// </summary>
		/// <returns> A <see cref="bool" /> value indicating whether the specified <see cref="object" /> is equal to the current <see cref="object" />. </returns>
		public override bool Equals(object obj) => ReferenceEquals(this, obj) || !(obj is null) && Equals(obj as ISplDocumentScope);

		#endregion ISplDocumentScope Members.
	}
}
