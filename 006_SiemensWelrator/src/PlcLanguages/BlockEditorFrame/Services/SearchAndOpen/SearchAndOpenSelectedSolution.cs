/*
 * Keeps the selected search-and-open solution next to the base selection handling, so callers can
 * get it back with its own type through GetSolution.
 */
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.SearchAndOpen
{
    using System.ComponentModel;
    using System.Windows.Forms;
    using Siemens.Automation.Basics.DataBinding;
    using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework;

    internal class SearchAndOpenSelectedSolution : AutoCompletionSelectedSolution
    {
        private SearchAndOpenSolution m_Solution;

        public SearchAndOpenSelectedSolution(TextBox control, TypeConverter typeConverter, ISelectedSolutionListener solutionListener) : base(control, typeConverter, solutionListener)
        {
        }

        public SearchAndOpenSolution GetSolution()
        {
            return this.m_Solution;
        }

        public override void SetSolution(object value)
        {
            // The as cast stores null for any value that is not a SearchAndOpenSolution, null
            // included. The field is set before the base call, so GetSolution already returns the
            // new value while the base method runs.
            this.m_Solution = value as SearchAndOpenSolution;

            base.SetSolution(value);
        }
    }
}
