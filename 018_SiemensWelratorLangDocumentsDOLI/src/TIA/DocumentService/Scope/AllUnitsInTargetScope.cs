using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.Documents.DOLInternal.TIA.DocumentService.Scope
{
	/// <summary>
	/// The implementation of <see cref="ISplDocumentScope" /> that denotes all units within a target.
	/// </summary>
	internal sealed class AllUnitsInTargetScope : ISplDocumentScope, IEquatable<ISplDocumentScope>
	{
		#region Private properties.

		/// <summary>
		/// Never null: the constructor rejects a null target, so equality and hashing can use it
		/// directly.
		/// </summary>
		internal ICoreObject Target { get; }
		/// <summary>
		/// May be null, since some targets have no program units folder; equality and hashing both
		/// accept a null value here.
		/// </summary>
		internal ICoreObject UnitsFolder { get; }

		#endregion Private properties.

		#region Constructors.

		/// <summary>
		/// The mapToRelativePath flag takes part in equality, so a mapped scope and an unmapped
		/// scope over the same target are different keys.
		/// </summary>
		public AllUnitsInTargetScope(ICoreObject target, ICoreObject unitsFolder, SplDocumentType metaInfo, bool mapToRelativePath = true)
		{
			Target = target ?? throw new ArgumentNullException(nameof(target));
			// Two scopes that differ only in whether a units folder is present compare unequal.
			UnitsFolder = unitsFolder;	// Not checking it as virtual SW device, for example, does not have one
			DocumentType = metaInfo;
			MapToRelativePath = mapToRelativePath;
		}

		#endregion Constructors.

		#region ISplDocumentScope Members.

		/// <summary>
		/// Specifies the type of the <see cref="SplDocument">SPL document</see>, for example, the
		/// type indicating the <see cref="SplDocumentContentType.SourceCode">content is the source-code</see>
		/// i.e., <see cref="SplDocumentContentType.ArchiveCodeBlocksContainer" /> or
		/// <see cref="SplDocumentContentType.ArchiveCodeGroupsContainer">containing code blocks or groups</see>.
		/// </summary>
		/// <value> A value of one among three acceptable <see cref="SplDocumentType">types</see>. </value>
		public SplDocumentType DocumentType { get; }

		/// <summary>
		/// Gets a hash code value for the current <see cref="object" />.
		/// </summary>
		/// <returns> A <see cref="int" /> hash code for the current <see cref="object" />. </returns>
		public override int GetHashCode() => ((((Target.GetHashCode() * 397) ^ UnitsFolder?.GetHashCode()) ?? 0) * 397 ^ (int)DocumentType) * 397 ^ MapToRelativePath.GetHashCode();

		/// <summary>
		/// Indicates whether the current <see cref="ISplDocumentScope" /> is equal to another <see cref="ISplDocumentScope" />.
		/// </summary>
		/// <returns> A <see cref="bool" /> value indicating whether the current <see cref="ISplDocumentScope" /> is equal to another <see cref="ISplDocumentScope" />. </returns>
		public bool Equals(ISplDocumentScope other) => (other is AllUnitsInTargetScope scope) && Equals(Target, scope.Target) && Equals(UnitsFolder, scope.UnitsFolder) && DocumentType == scope.DocumentType && MapToRelativePath == scope.MapToRelativePath;

		/// <summary>
		/// Determines whether the specified <see cref="object" /> is equal to the current <see cref="object" />.
		/// </summary>
		/// <returns> A <see cref="bool" /> value indicating whether the specified <see cref="object" /> is equal to the current <see cref="object" />. </returns>
		public override bool Equals(object obj) => ReferenceEquals(this, obj) || !(obj is null) && Equals(obj as ISplDocumentScope);

		/// <summary>
		/// Set by SplDocumentScope.AllUnitsInTarget to true and by AllUnitsInTargetNoMapping to
		/// false.
		/// </summary>
		public bool MapToRelativePath { get; }

		#endregion ISplDocumentScope Members.
	}
}
