// Stands in for the host framework's Siemens.Automation.UI.Controls class AutoCompletionSupportFactory, as the PLC languages name it:
// attaches the framework's auto-completion list to a text box or a windowless element: the solution provider gives the
// entries for the typed text, the finish provider takes the one chosen. The list (a popup of the framework) is not here:
// nothing is attached to a text box; an element's list hands the filter it is opened with on to the solution provider.
using System;
using System.Drawing;
using System.Windows.Forms;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Automation.UI.Controls
{
    public static class AutoCompletionSupportFactory
    {
        public static void CreateForControl(Control control, IAutoCompletionSolutionProvider solutionProvider, IAutoCompletionSelectedSolution finishProvider)
        {
        }

        public static IAutoCompletionSupport CreateForUIElement(WindowlessFramework.UIElement element, IAutoCompletionSolutionProvider solutionProvider, IAutoCompletionSelectedSolution finishProvider)
        {
            return new ElementAutoCompletion(solutionProvider);
        }

        private sealed class ElementAutoCompletion : IAutoCompletionSupport, IDisposable
        {
            private IAutoCompletionSolutionProvider m_SolutionProvider;

            internal ElementAutoCompletion(IAutoCompletionSolutionProvider solutionProvider)
            {
                m_SolutionProvider = solutionProvider;
            }

            public void OpenIntellesense(AutoCompletionFilterInfo filterInfo, Point location)
            {
                m_SolutionProvider?.SetFilter(filterInfo);
            }

            public void Dispose()
            {
                m_SolutionProvider = null;
            }
        }
    }
}
