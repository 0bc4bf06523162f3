/*
 * Feeds the search-and-open completion list from a single SearchAndOpenContributor and chooses
 * which row is preselected. A quick search only reports whether anything was found. A full search
 * picks the first row accepted by Matches, or failing that the first accepted by
 * MatchesWithContains. Setting WorkingContext builds the service provider from it and frees held
 * resources.
 */
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.SearchAndOpen
{
    using System;
    using System.Collections.Generic;
    using Siemens.Automation.Basics;
    using Siemens.Automation.Basics.DataBinding;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion;
    using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework;

    internal class SearchAndOpenSolutionProvider : SolutionProviderBase
    {
        private IWorkingContext m_WorkingContext;

        public IList<ICoreObject> ControllerTargets { get; set; }

        public IWorkingContext WorkingContext
        {
            get { return this.m_WorkingContext; }
            set
            {
                // A null context keeps the previous ServiceProvider, and FreeResources runs in
                // both cases.
                this.m_WorkingContext = value;
                if (this.m_WorkingContext != null)
                {
                    this.ServiceProvider = new AutoCompletionServiceProvider(this.m_WorkingContext);
                }

                this.FreeResources();
            }
        }

        public AutoCompletionServiceProvider ServiceProvider { get; set; }

        public SearchAndOpenSolutionProvider(NameObjectCollection options) : base(CreateContributors(), options, CreateDisplayInfo())
        {
        }

        /// <summary>
        /// <see cref="SolutionProviderBase.SearchMatchingOnly"/>.
        /// </summary>        
        protected override void SearchMatchingOnly(NameObjectCollection context, string text)
        {
            var contributorHasSolutions = InvokeSearch(context, text);

            // Selects the first row when there is any, else -1; only SolutionsAvailable is raised
            // here, not IndexChanged.
            this.Index = contributorHasSolutions ? 0 : -1;

            OnSolutionsAvailable(EventArgs.Empty);
        }

        /// <summary>
        /// <see cref="SolutionProviderBase.SearchFullList"/>.
        /// </summary>        
        protected override void SearchFullList(NameObjectCollection context, string text)
        {
            var contributorHasSolutions = InvokeSearch(context, text);
            if (!contributorHasSolutions)
            {
                this.Index = -1;

                OnSolutionsAvailable(EventArgs.Empty);

                return;
            }

            // Nothing is preselected unless one of the passes below finds a row.
            this.Index = -1;

            // First pass: the first row whose Matches accepts the text wins. Example, going by the
            // documented start-with behaviour of the filters: with rows Valve_Ctrl and Pump_Ctrl,
            // typing Pump selects index 1.
            for (var i = 0; i < this.Contributors.Solutions.Count; i++)
            {
                var solution = this.Contributors.Solutions[i];
                if (solution != null && solution.Matches(text))
                {
                    this.Index = i;
                    break;
                }
            }

            // Second pass, run only when the first found nothing: the first SearchAndOpenSolution
            // whose name or namespace contains the text. In the example above, typing Ctrl selects
            // index 0 this way, since neither name starts with it; rows of other types are
            // skipped.
            if (this.Index == -1)
            {
                for (var i = 0; i < this.Contributors.Solutions.Count; i++)
                {
                    var solution = this.Contributors.Solutions[i];
                    if (solution is SearchAndOpenSolution searchAndOpenSolution && searchAndOpenSolution.MatchesWithContains(text))
                    {
                        this.Index = i;
                        break;
                    }
                }
            }

            // A successful full search raises both events, while the empty case above raises only
            // SolutionsAvailable.
            OnSolutionsAvailable(EventArgs.Empty);
            OnIndexChanged(EventArgs.Empty);
        }

        private static AutoCompletionDisplayInfo CreateDisplayInfo()
        {
            // Columns appear in this order with widths 16, 190, 190, 330 and 50; the namespace
            // column uses the key shared with SearchAndOpenSolution.
            return new AutoCompletionDisplayInfo
            {
                {AutoCompleteSolutionColumnType.Icon, "Icon", 16},
                {AutoCompleteSolutionColumnType.Value, "Name", 190},
                {AutoCompleteSolutionColumnType.Value, SearchAndOpenSolution.NamespaceColumn, 190},
                {AutoCompleteSolutionColumnType.Value, "Info", 330},
                {AutoCompleteSolutionColumnType.Value, "Extra", 50}
            };
        }

        private static ContributorGroup CreateContributors()
        {
            // A single contributor supplies every row.
            return new ContributorGroup
            {
                new SearchAndOpenContributor()
            };
        }
    }
}
