// Stands in for the host framework's Siemens.Automation.UI.Controls interface IAutoCompletionSupport, as the PLC languages name it:
// the auto-completion list of a windowless element (AutoCompletionSupportFactory.CreateForUIElement makes one), opened with a
// filter at a place.
using System.Drawing;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Automation.UI.Controls
{
    public interface IAutoCompletionSupport
    {
        /// <summary>Opens the list with the entries the filter leaves, at the location.</summary>
        void OpenIntellesense(AutoCompletionFilterInfo filterInfo, Point location);
    }
}
