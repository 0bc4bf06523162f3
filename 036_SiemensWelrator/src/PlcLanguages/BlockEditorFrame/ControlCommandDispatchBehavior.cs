/*
 * Lists three dispatch choices for a command; since no explicit values are given, Translate is the
 * default.
 */
using Siemens.Automation.CommonServices;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame
{
    public enum ControlCommandDispatchBehavior
    {
        Translate,
        Direct,
        Cancel
    }
}
