using System.Linq.Expressions;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService;
using Siemens.Welrator.Lang.Documents.DOLInternal.TIA.DocumentService.Scope;

namespace Siemens.Welrator.Lang.Documents.DOLInternal.TIA.DocumentService.Filtering
{
	/// <summary>
	/// Represents factory that creates predicates for <see cref="ISplDocument">documents</see>.
	/// </summary>
	internal interface IPredicateFactory
	{
		/// <summary>
		/// Create a predicate that checks given <see cref="SplDocumentType">type</see>.
		/// </summary>
		/// <param name="type"> Specifies the type of the <see cref="SplDocument">SPL document</see>, for example, type indicating the content is the source-code i.e.,
		/// <see cref="SplDocumentContentType.SourceCode" /> or containing <see cref="SplDocumentContentType.ArchiveCodeBlocksContainer">code blocks</see>
		/// or <see cref="SplDocumentContentType.ArchiveCodeGroupsContainer">groups</see>. </param>
		/// <returns> An instance of type implementing <see cref="ISplDocumentPredicate" />. </returns>
		ISplDocumentPredicate CreateDocumentTypePredicate(SplDocumentType type);

		/// <summary>
		/// Create a predicate that filters <see cref="SplDocument">documents</see> having given target as the scope.
		/// </summary>
		/// <param name="coreTarget"> Target to search for, if not provided then presumes search is being performed within a unit. </param>
		/// <param name="documentType"> Specifies the type of the <see cref="SplDocument">SPL document</see>, for example, document type indicating the content is the source-code
		/// i.e., <see cref="SplDocumentContentType.SourceCode" /> or containing <see cref="SplDocumentContentType.ArchiveCodeBlocksContainer">code blocks</see> or
		/// <see cref="SplDocumentContentType.ArchiveCodeGroupsContainer">groups</see>. </param>
		/// <remarks> Target here implies SW-device. </remarks>
		/// <returns> An instance of type implementing <see cref="ISplDocumentPredicate" />. </returns>
		ISplDocumentPredicate CreateTargetPredicate(ICoreObject coreTarget, SplDocumentType documentType);

		/// <summary>
		/// Create a predicate that filters <see cref="SplDocument">documents</see> contained in units present in given target.
		/// </summary>
		/// <param name="target"> Target in which unit is present, if not provided then presumes search is being performed within a unit. </param>
		/// <param name="unitsFolder"> Units folder in which unit is present, if not provided then presumes search is being performed within a unit. </param>
		/// <param name="mapToRelativePath"> Indicates whether or not map document-path. </param>
		/// <returns> An instance of type implementing <see cref="ISplDocumentPredicate" />. </returns>
		ISplDocumentPredicate CreateUnitsInTargetPredicate(ICoreObject target, ICoreObject unitsFolder, bool mapToRelativePath);

		/// <summary>
		/// Create a predicate that filters <see cref="SplDocument">documents</see> contained in given <paramref name="coreUnit" />.
		/// </summary>
		/// <param name="coreUnit"> Core object backing the given <see cref="SplDocument">SPL document</see>. </param>
		/// <param name="documentType">
		/// Specifies the type of the <see cref="SplDocument">SPL document</see>, for example, document type indicating the
		/// content is the source-code i.e., <see cref="SplDocumentContentType.SourceCode" />
		/// or containing <see cref="SplDocumentContentType.ArchiveCodeBlocksContainer">code blocks</see> or
		/// <see cref="SplDocumentContentType.ArchiveCodeGroupsContainer">groups</see>.
		/// </param>
		/// <param name="isSnapshot">Indicates whether document is snap-shot.</param>
		/// <returns> An instance of type implementing <see cref="ISplDocumentPredicate" />. </returns>
		ISplDocumentPredicate CreateSoftwareUnitPredicate(ICoreObject coreUnit, SplDocumentType documentType, bool isSnapshot = false);

		/// <summary>
		/// Create a predicate that filters all <see cref="SplDocument">SPL documents</see> in the project.
		/// </summary>
		/// <returns> An instance of type implementing <see cref="ISplDocumentPredicate" />. </returns>
		ISplDocumentPredicate CreateDocumentsInProjectPredicate();

		/// <summary>
		/// Gets the predicate implied by the provided <see cref="ISplDocumentScope">scope</see>.
		/// </summary>
		/// <param name="scope">The <see cref="ISplDocumentScope" />.</param>
		/// <returns>The respective predicate, otherwise <c>true</c> whenever the scope is not known.</returns>
		ISplDocumentPredicate GetScopePredicate(ISplDocumentScope scope);
	}
}
