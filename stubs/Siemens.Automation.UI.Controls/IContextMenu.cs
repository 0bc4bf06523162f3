// Stands in for the host framework's Siemens.Automation.UI.Controls interface IContextMenu, as the grids and the PLC
// languages name it: the entries of a context menu (a menu service makes one for a view; BarItemCollection is one),
// in order, and whether the menu may show them in several columns.
using System.Collections.Generic;

namespace Siemens.Automation.UI.Controls
{
    public interface IContextMenu : IEnumerable<IBarItem>
    {
        int Count { get; }

        IBarItem this[int index] { get; }

        void Add(IBarItem item);

        bool Remove(IBarItem item);

        void Clear();

        bool Multiline { get; set; }

        /// <summary>Makes the entries to add to the menu.</summary>
        BarItemBuilder BarItemBuilder { get; }
    }
}
