// Stands in for the host framework's Siemens.Automation.UI.Controls class ListBoxDrawItemHint: what the owner
// drawing of a list box item hands from one drawing step to the next (the PLC languages pass it on only).
namespace Siemens.Automation.UI.Controls
{
    public class ListBoxDrawItemHint
    {
        /// <summary>Whether the item shows an icon before its text.</summary>
        public bool DisplayIcons { get; set; }
    }
}
