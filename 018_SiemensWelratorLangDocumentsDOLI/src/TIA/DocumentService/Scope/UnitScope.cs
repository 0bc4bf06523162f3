using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.Documents.DOLInternal.TIA.DocumentService.Scope
{
	/// <summary>
	/// The implementation of <see cref="ISplDocumentScope" /> that denotes a unit.
	/// </summary>
	internal sealed class UnitScope : ISplDocumentScope, IEquatable<ISplDocumentScope>
	{
		#region Private properties.

		/// <summary>
		/// Never null after construction, because the constructor throws on null.
		/// </summary>
		internal ICoreObject CoreObject { get; }

		#endregion Private properties.

		#region Constructors.

		/// <summary>
		/// The parameter is named target but holds the unit's core object; SplDocumentScope.Unit
		/// and UnitAsSnapshot are the callers shown.
		/// </summary>
		public UnitScope(ICoreObject target, SplDocumentType metaInfo, bool isSnapshot = false)
		{
			// The check makes Equals and GetHashCode depend on a non-null core object; the null
			// branch in GetHashCode never runs.
			CoreObject = target ?? throw new ArgumentNullException(nameof(target));
			DocumentType = metaInfo;
			// This flag is part of both equality and the hash, so snapshot and live scopes for the
			// same unit are kept as distinct keys.
			IsSnapshot = isSnapshot;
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
		/// Gets a value indicating whether the unit is regarded as a snapshot.
		/// </summary>
		public bool IsSnapshot { get; }

		/// <summary>
		/// Gets a hash code value for the current <see cref="object" />.
		/// </summary>
		/// <returns> A <see cref="int" /> hash code for the current <see cref="object" />. </returns>
		public override int GetHashCode() => ((((CoreObject != null ? CoreObject.GetHashCode() : 0) * 397) ^ (int)DocumentType) * 397) ^ IsSnapshot.GetHashCode();

		/// <summary>
		/// Indicates whether the current <see cref="ISplDocumentScope" /> is equal to another <see cref="ISplDocumentScope" />.
		/// </summary>
		/// <returns> A <see cref="bool" /> value indicating whether the current <see cref="ISplDocumentScope" /> is equal to another <see cref="ISplDocumentScope" />. </returns>
		public bool Equals(ISplDocumentScope other) => (other is UnitScope scope) && Equals(CoreObject, scope.CoreObject) && DocumentType == scope.DocumentType && IsSnapshot == scope.IsSnapshot;

		/// <summary>
		/// Determines whether the specified <see cref="object" /> is equal to the current <see cref="object" />.
		/// </summary>
		/// <returns> A <see cref="bool" /> value indicating whether the specified <see cref="object" /> is equal to the current <see cref="object" />. </returns>
		public override bool Equals(object obj) => ReferenceEquals(this, obj) || !(obj is null) && Equals(obj as ISplDocumentScope);

		#endregion ISplDocumentScope Members.
	}
}
