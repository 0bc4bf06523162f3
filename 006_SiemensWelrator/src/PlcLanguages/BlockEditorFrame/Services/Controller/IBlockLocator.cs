/*
 * Public lookup that takes a target ICoreObject and a name and returns an ICoreObject.
 */
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Controller
{
    public interface IBlockLocator
    {
        ICoreObject FindByName(ICoreObject target, string name);
    }
}
