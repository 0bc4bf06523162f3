/*
 * Public provider with a single read-only ICoreObject named Unit.
 */
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.NewSymbolService.Facades
{
    public interface IUnitProvider
    {
        ICoreObject Unit { get; }
    }
}
