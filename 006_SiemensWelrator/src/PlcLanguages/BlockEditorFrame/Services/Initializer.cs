/*
 * Declares InitializerAction, a delegate with no parameters and no return value, so any such
 * method converts to it.
 */
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services
{
    public delegate void InitializerAction();
}
