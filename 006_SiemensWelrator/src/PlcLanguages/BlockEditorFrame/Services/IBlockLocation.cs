/*
 * Public location whose Activate call returns an IEditor.
 */
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services
{
    public interface IBlockLocation
    {
        IEditor Activate();
    }
}
