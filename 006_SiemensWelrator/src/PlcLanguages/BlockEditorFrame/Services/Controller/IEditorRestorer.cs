/*
 * Internal factory whose only member returns an IEditorRestoreSession.
 */
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Controller
{
    internal interface IEditorRestorer
    {
        IEditorRestoreSession CreateSession();
    }
}
