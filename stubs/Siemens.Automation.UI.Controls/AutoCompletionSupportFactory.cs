// Stands in for the host framework's Siemens.Automation.UI.Controls class AutoCompletionSupportFactory, as the PLC languages name it:
// attaches the framework's auto-completion list to a text box: the solution provider gives the entries for the typed
// text, the finish provider takes the one chosen. The list (a popup of the framework) is not here, so nothing is attached.
using System.Windows.Forms;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Automation.UI.Controls
{
    public static class AutoCompletionSupportFactory
    {
        public static void CreateForControl(Control control, IAutoCompletionSolutionProvider solutionProvider, IAutoCompletionSelectedSolution finishProvider)
        {
        }
    }
}
