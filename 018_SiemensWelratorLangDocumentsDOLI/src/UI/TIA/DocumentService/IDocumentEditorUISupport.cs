using Siemens.Automation.DomainServices.DataObjectModels;
using Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService;

namespace Siemens.Welrator.Lang.Documents.DOLInternal.UI.TIA.DocumentService
{
	/// <summary>
	/// Represents the editor for ISplDocument.
	/// </summary>
	public interface IDocumentEditorUISupport
	{
		/// <summary>
		/// Invokes opening the document editor at the best suitable position.
		/// </summary>
		/// <param name="document">The document to display in the editor.</param>
		/// <param name="line">
		/// Requested line in the source code, if supported by the document type (zero based).
		/// <para>If source position is unknown, pass first line (index 0).</para>
		/// </param>
		/// <param name="column">
		/// Requested (relational) column in the source code, if supported by the document type (zero based).
		/// <para>If source position is unknown, pass first column (index 0).</para>
		/// </param>
		/// <returns>True if the editor opened, false if it does not exist or could not be opened.</returns>
		bool OpenEditor(SplDocument document, int line, int column);
	}
}
