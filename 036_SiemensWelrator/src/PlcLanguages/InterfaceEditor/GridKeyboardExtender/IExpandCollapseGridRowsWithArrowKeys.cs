/*
 * Takes a grid and the name of its hierarchy column in a single initialization call.
 */
using Siemens.Automation.UI.Controls.Grid;

namespace Siemens.Welrator.PlcLanguages.InterfaceEditor.GridKeyboardExtender
{
    public interface IExpandCollapseGridRowsWithArrowKeys
    {
        void Initialize(IGrid grid, string hierarchyColumn);
    }
}
