/*
 * Writes the chosen auto-completion entry into a Windows Forms control by setting the control's
 * Text to the entry's Solution as a string.
 */
using System;
using System.Windows.Forms;

using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.Lang.VAT.UI;

namespace Siemens.Welrator.Lang.VAT.UI
{
    /// <summary>
    /// Instances of this class define what to do with the selected solution.
    /// </summary>
    internal class AutoCompletionFinishProvider : IAutoCompletionSelectedSolution
    {
        private readonly Control m_Control;

        internal AutoCompletionFinishProvider(Control control)
        {
            m_Control = control ?? throw new ArgumentNullException("control");
        }

        public void SetSolution(object value)
        {
            // Anything that is not an IAutoCompleteSolution, null included, ends in
            // ArgumentException; a Solution of null clears the text.
            if (value is IAutoCompleteSolution autoCompleteSolution)
            {
                m_Control.Text = autoCompleteSolution.Solution?.ToString();
                return;
            }

            throw new ArgumentException("value");
        }
    }
}
