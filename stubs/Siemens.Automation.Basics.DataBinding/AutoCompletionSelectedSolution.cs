// Stands in for the host framework's Siemens.Automation.Basics.DataBinding class AutoCompletionSelectedSolution, as the PLC languages name it:
// finishes an auto-completion in a text box: the chosen solution is written into the box as text, converted by the type converter.
using System.ComponentModel;
using System.Windows.Forms;

namespace Siemens.Automation.Basics.DataBinding
{
    public class AutoCompletionSelectedSolution : IAutoCompletionSelectedSolution
    {
        private readonly TextBox m_Control;
        private readonly TypeConverter m_TypeConverter;

        public AutoCompletionSelectedSolution(TextBox control, TypeConverter typeConverter, ISelectedSolutionListener solutionListener)
        {
            m_Control = control;
            m_TypeConverter = typeConverter;
            SolutionListener = solutionListener;
        }

        public ISelectedSolutionListener SolutionListener { get; }

        /// <summary>Raised after a chosen solution was written into the box.</summary>
        public event System.EventHandler SolutionSelected;

        public virtual void SetSolution(object value)
        {
            if (m_Control == null)
            {
                return;
            }
            string text = m_TypeConverter != null && value != null && m_TypeConverter.CanConvertTo(typeof(string))
                ? m_TypeConverter.ConvertToString(value)
                : value?.ToString();
            m_Control.Text = text ?? string.Empty;
            m_Control.SelectionStart = m_Control.Text.Length;
            SolutionSelected?.Invoke(this, System.EventArgs.Empty);
        }
    }
}
