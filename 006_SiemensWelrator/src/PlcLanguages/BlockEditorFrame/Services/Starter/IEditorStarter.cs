/*
 * Opens a normal editor or a compare editor from a context object and returns the matching result
 * object.
 */
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Starter
{
    public interface IEditorStarter
    {
        OpenEditorResult OpenEditor(OpenEditorContext context);

        OpenCompareEditorResult OpenCompareEditor(OpenCompareEditorContext context);
    }
}
