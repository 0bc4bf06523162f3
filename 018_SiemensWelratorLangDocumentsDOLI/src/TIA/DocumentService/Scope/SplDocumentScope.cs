using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.Documents.DOLInternal.TIA.DocumentService.Scope
{
	/// <summary>
	/// Represents <see cref="ISplDocumentScope" /> filter-scopes.
	/// </summary>
	public static class SplDocumentScope
	{
		#region ISplDocumentScope Properties.

		/// <summary>
		/// Selects all <see cref="SplDocument">SPL documents</see>.
		/// </summary>
		/// <value> An instance of type implementing <see cref="ISplDocumentScope" />. </value>
		public static ISplDocumentScope AllDocumentsInProject => s_AllDocumentsInProjectScope ?? (s_AllDocumentsInProjectScope = new AllDocumentsInProjectScope());

		#endregion ISplDocumentScope Properties.

		/// <summary>
		/// Selects all <see cref="SplDocument">SPL documents</see> in the given <paramref name="target" />.
		/// </summary>
		/// <param name="target"> Core object backing the given <see cref="SplDocument">SPL document</see>. </param>
		/// <param name="type">
		/// Specifies the type of the <see cref="SplDocument">SPL document</see>, for example, the
		/// type indicating the <see cref="SplDocumentContentType.SourceCode">content is the source-code</see>
		/// i.e., <see cref="SplDocumentContentType.ArchiveCodeBlocksContainer" /> or
		/// <see cref="SplDocumentContentType.ArchiveCodeGroupsContainer">containing code blocks or groups</see>.
		/// </param>
		/// <returns> An instance of type implementing <see cref="ISplDocumentScope" />. </returns>
		public static ISplDocumentScope Target(ICoreObject target, SplDocumentType type) => new TargetScope(target, type);

		/// <summary>
		/// Selects all <see cref="SplDocument">SPL documents</see> in the units of the given <paramref name="target" />, mapping the document paths to relative paths.
		/// </summary>
		/// <param name="target"> Core object backing the given <see cref="SplDocument">SPL document</see>. </param>
		/// <param name="type">
		/// Specifies the type of the <see cref="SplDocument">SPL document</see>, for example, the
		/// type indicating the <see cref="SplDocumentContentType.SourceCode">content is the source-code</see>
		/// i.e., <see cref="SplDocumentContentType.ArchiveCodeBlocksContainer" /> or
		/// <see cref="SplDocumentContentType.ArchiveCodeGroupsContainer">containing code blocks or groups</see>.
		/// </param>
		/// <returns> An instance of type implementing <see cref="ISplDocumentScope" />. </returns>
		public static ISplDocumentScope AllUnitsInTarget(ICoreObject target, SplDocumentType type)
		{
			// The folder lookup happens once, here, and is frozen into the scope; a folder created
			// later is not seen by this instance.
			var unitsFolder = target.GetProgramUnitsFolder();
			// Passes true so that document paths are mapped to relative paths; the no-mapping
			// variant below differs only in this flag.
			return new AllUnitsInTargetScope(target, unitsFolder, type, true);
		}

		/// <summary>
		/// Selects all <see cref="SplDocument">SPL documents</see> in the given <paramref name="target" /> without mapping the filenames.
		/// Original filename is always returned.
		/// </summary>
		/// <param name="target"> Core object backing the given <see cref="SplDocument">SPL document</see>. </param>
		/// <param name="type">
		/// Specifies the type of the <see cref="SplDocument">SPL document</see>, for example, the
		/// type indicating the <see cref="SplDocumentContentType.SourceCode">content is the source-code</see>
		/// i.e., <see cref="SplDocumentContentType.ArchiveCodeBlocksContainer" /> or
		/// <see cref="SplDocumentContentType.ArchiveCodeGroupsContainer">containing code blocks or groups</see>.
		/// </param>
		/// <returns> An instance of type implementing <see cref="ISplDocumentScope" />. </returns>
		public static ISplDocumentScope AllUnitsInTargetNoMapping(ICoreObject target, SplDocumentType type)
		{
			// Same folder lookup as AllUnitsInTarget, and the result may be null in the same way.
			var unitsFolder = target.GetProgramUnitsFolder();
			// Passes false so that the original filenames are kept; because equality includes this
			// flag, this scope never equals the mapped one.
			return new AllUnitsInTargetScope(target, unitsFolder, type, false);
		}

		/// <summary>
		/// Selects all <see cref="SplDocument">SPL documents</see> contained in the given <paramref name="unit" />.
		/// </summary>
		/// <param name="unit"> Core object backing the given <see cref="SplDocument">SPL document</see>. </param>
		/// <param name="type">
		/// Specifies the type of the <see cref="SplDocument">SPL document</see>, for example, the
		/// type indicating the <see cref="SplDocumentContentType.SourceCode">content is the source-code</see>
		/// i.e., <see cref="SplDocumentContentType.ArchiveCodeBlocksContainer" /> or
		/// <see cref="SplDocumentContentType.ArchiveCodeGroupsContainer">containing code blocks or groups</see>.
		/// </param>
		/// <returns> An instance of type implementing <see cref="ISplDocumentScope" />. </returns>
		public static ISplDocumentScope Unit(ICoreObject unit, SplDocumentType type) => new UnitScope(unit, type, false);

		/// <summary>
		/// Internal only: a snapshot scope compares unequal to the Unit scope for the same unit and
		/// type, because IsSnapshot is part of equality.
		/// </summary>
		internal static ISplDocumentScope UnitAsSnapshot(ICoreObject unit, SplDocumentType type) => new UnitScope(unit, type, true);

		#region Private fields.

		/// <summary>
		/// Lazily created without locking, so concurrent first calls may create more than one
		/// instance. This does no harm, because every AllDocumentsInProjectScope is equal to every
		/// other and hashes to 0.
		/// </summary>
		private static AllDocumentsInProjectScope s_AllDocumentsInProjectScope;

		#endregion Private fields.
	}
}
