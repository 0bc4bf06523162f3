/*
 * Event signature for ILanguageControl.ControlResized, passing the sender and a
 * ControlResizeEventArgs.
 */
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame
{
    public delegate void ControlResizedEventHandler(object sender, ControlResizeEventArgs e);
}
