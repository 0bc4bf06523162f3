/*
 * A document, its id, and a line and column within it, as passed to
 * IOpenDocumentEditor.OpenEditor.
 */
using Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService;

namespace Siemens.Welrator.Lang.Platform.DOLInternal.Workflow.DocumentEditor
{
	public interface IDocumentAndLocationProviderEntity
	{
		SplDocumentId SplDocumentId { get; }
		int Line { get; }
		int Column { get; }
		SplDocument SplDocument { get; }
	}
}
