/*
 * A browser line that is also a clipboard source and a domain grid object, exposing the GUI node
 * line it wraps.
 */
using Siemens.Automation.CommonServices.ClipboardService;
using Siemens.Automation.DomainServices;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Instruction
{
    internal interface IBrowserLineElement : 
        IBrowserLine, 
        IClipboardSource, 
        IDomainGridObject
    {
        IGuiElementNodeLine Element { get; }
    }
}
