/*
 * Exposes a changed string together with an ILocationNavigator for the same item.
 */
using Siemens.Automation.CommonServices;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame
{
    public interface IAdjustedReplacedItem
    {
        string ChangedString { get; }
       
        ILocationNavigator LocationNavigator { get; }
    }
}
