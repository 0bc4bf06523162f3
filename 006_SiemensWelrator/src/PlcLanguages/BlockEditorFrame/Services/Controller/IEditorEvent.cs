/*
 * Internal hook through which an IEditorController is handed to an implementation by
 * SetController.
 */
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Controller
{
    internal interface IEditorEvent
    {
        void SetController(IEditorController controller);
    }
}
