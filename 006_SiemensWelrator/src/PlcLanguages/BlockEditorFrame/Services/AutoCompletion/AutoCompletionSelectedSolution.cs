using System.ComponentModel;
using System.Windows.Forms;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.PlcLanguages.Services.AutoCompletion;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion
{
    /// <summary>
    /// Finishes an auto-completion in a text box of the PLC languages: the framework's finishing (the chosen solution
    /// written into the box, the listener told), offered as the finish provider the auto-completion support hands out.
    /// </summary>
    internal class AutoCompletionSelectedSolution : Siemens.Automation.Basics.DataBinding.AutoCompletionSelectedSolution, IAutoCompletionFinishProvider
    {
        public AutoCompletionSelectedSolution(TextBox control, TypeConverter typeConverter, ISelectedSolutionListener solutionListener)
            : base(control, typeConverter, solutionListener)
        {
        }
    }
}
