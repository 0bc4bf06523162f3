/*
 * Opens an editor at an entity's document location, returning whether it succeeded.
 */
namespace Siemens.Welrator.Lang.Platform.DOLInternal.Workflow.DocumentEditor
{
	public interface IOpenDocumentEditor
	{
		bool OpenEditor(IDocumentAndLocationProviderEntity entity);
	}
}
