/*
 * Callback that receives a new dialog height as an integer.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    public delegate void ChangeDialogHeightEventHandler(int height);
}
