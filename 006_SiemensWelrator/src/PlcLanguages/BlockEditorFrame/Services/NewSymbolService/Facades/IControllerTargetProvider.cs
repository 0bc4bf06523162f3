/*
 * Public provider with a single read-only ICoreObject named ControllerTarget.
 */
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.NewSymbolService.Facades
{
    public interface IControllerTargetProvider
    {
        ICoreObject ControllerTarget { get; }
    }
}
