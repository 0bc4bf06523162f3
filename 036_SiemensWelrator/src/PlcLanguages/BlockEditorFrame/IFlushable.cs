/*
 * Declares a single Flush method that takes no arguments and returns nothing.
 */
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame
{
    public interface IFlushable
    {
        void Flush();
    }
}
