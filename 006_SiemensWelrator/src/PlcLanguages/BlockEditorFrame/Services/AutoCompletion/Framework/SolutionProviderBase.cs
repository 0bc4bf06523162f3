using System;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework
{
    /// <summary>
    /// Base of the auto completion solution providers: a filter text set by the completion control
    /// is searched by the contributors, either for the matching entries only or for the full list
    /// (the "Mode" of the options), and the solutions found are listed with the selected index.
    /// </summary>
    public abstract class SolutionProviderBase : IAutoCompletionSolutionProvider
    {
        private readonly NameObjectCollection m_Options;

        protected SolutionProviderBase(ContributorGroup contributors, NameObjectCollection options, IAutoCompletionDisplayInfo displayInfo)
        {
            Contributors = contributors ?? throw new ArgumentNullException(nameof(contributors));
            m_Options = options;
            DisplayInfo = displayInfo;
            Index = -1;
        }

        public event EventHandler SolutionsAvailable;

        public event EventHandler IndexChanged;

        public event ConfirmIntellisenseEventHandler ConfirmIntellisense;

        public ContributorGroup Contributors { get; }

        public IAutoCompletionDisplayInfo DisplayInfo { get; }

        /// <summary>
        /// The selected solution, -1 for none.
        /// </summary>
        public int Index { get; set; }

        public int Count => Contributors.Solutions.Count;

        public IAutoCompleteSolution this[int index] => Contributors.Solutions[index];

        public virtual bool CanContainIntermediateSolution => false;

        public void SetFilter(AutoCompletionFilterInfo filterInfo)
        {
            string text = filterInfo?.FilterText ?? string.Empty;
            object mode = m_Options?["Mode"];
            if (mode is AutoCompletionListMode listMode && listMode == AutoCompletionListMode.MatchingOnly)
            {
                SearchMatchingOnly(m_Options, text);
            }
            else
            {
                SearchFullList(m_Options, text);
            }
        }

        public virtual void FreeResources()
        {
            Contributors.FreeResources();
            Index = -1;
        }

        /// <summary>
        /// Lets every contributor filter for the text; true when at least one found solutions.
        /// </summary>
        protected bool InvokeSearch(NameObjectCollection context, string text)
        {
            Contributors.Filter(context, text);
            return Contributors.Success;
        }

        protected abstract void SearchMatchingOnly(NameObjectCollection context, string text);

        protected abstract void SearchFullList(NameObjectCollection context, string text);

        protected virtual void OnButtonPressed(object sender, EventArgs e)
        {
        }

        protected void OnSolutionsAvailable(EventArgs e)
        {
            SolutionsAvailable?.Invoke(this, e);
        }

        protected void OnIndexChanged(EventArgs e)
        {
            IndexChanged?.Invoke(this, e);
        }
    }
}
