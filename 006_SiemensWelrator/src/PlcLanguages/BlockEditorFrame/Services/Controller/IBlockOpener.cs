/*
 * Two Open overloads, one for an ICoreObject block and one for an IEditorTrigger, each returning a
 * bool.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Controller
{
    public interface IBlockOpener
    {
        bool Open(ICoreObject block);
        bool Open(IEditorTrigger trigger);
    }
}
