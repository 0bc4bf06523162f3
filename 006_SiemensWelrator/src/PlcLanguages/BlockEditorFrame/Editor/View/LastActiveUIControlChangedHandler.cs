/*
 * Declares the handler signature that passes a LastActiveUIControlChangedArgs along with the
 * sender.
 */
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.View
{
    public delegate void LastActiveUIControlChangedHandler(object sender, LastActiveUIControlChangedArgs args);
}
