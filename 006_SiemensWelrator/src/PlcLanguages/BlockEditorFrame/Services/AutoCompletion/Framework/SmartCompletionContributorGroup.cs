/*
 * Extends the autocompletion contributor group so that starred copies of the best recommended
 * solutions are placed ahead of the normal list. After the base filter runs, the current solutions
 * are passed to a SmartCompletionManager, which returns them ranked and thresholded. At most three
 * of these are wrapped as SmartCompletionSolution and concatenated before the full list. This
 * happens only for LAD and FBD style blocks, so recommended entries appear twice, once starred at
 * the top and once in their usual place.
 */
using Siemens.Automation.Basics;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion._Common._Solutions;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework
{
    internal class SmartCompletionContributorGroup : ContributorGroup
    {
        private const int c_SmartCompletionSolutionLimit = 3;
        private const int c_MinimumSolutionsCountToTriggerRecommendations = 2;
        private int m_RecommendationCount;
        private SmartCompletionManager m_SmartCompletionManager;

        /// <summary>
        /// Holds the number of recommendations above the threshold from the last smart pass, which
        /// can be more than the three that are shown.
        /// </summary>
        public int GetRecommendedCount => m_RecommendationCount;

        public SmartCompletionManager GetSmartCompletionManager => m_SmartCompletionManager;

        public SmartCompletionContributorGroup()
        {
            m_SmartCompletionManager = new SmartCompletionManager();
        }

        public override void Filter(NameObjectCollection context, string text)
        {
            base.Filter(context, text);
            // Nothing is added unless the base filter set m_Success and left at least two
            // solutions. A single match therefore never gets a starred duplicate.
            if (IsLanguageSupported(context) && m_Success && Solutions.Count >= c_MinimumSolutionsCountToTriggerRecommendations)
            {
                var smartSolutions = GetSmartCompletionSolutions();
                Solutions = SolutionCollection.Concat(new ISolutionCollection[] { smartSolutions, Solutions });
            }
        }

        private ISolutionCollection GetSmartCompletionSolutions()
        {
            // The list is copied before the manager ranks it, so the collection that gets
            // concatenated afterwards is left as it was.
            var solutions = Solutions.ToList();
            IList<Recommendation> recommendations = m_SmartCompletionManager.GetRecommendations(solutions);
            m_RecommendationCount = recommendations.Count;
            var smartCompletionSolutions = GetSmartCompletionSolutionsFromRecommendations(recommendations);
            return SolutionCollection.FromSolutions(smartCompletionSolutions);
        }

        /// <summary>
        /// Keeps the manager's descending accuracy order and takes the first three recommendations.
        /// The break ends the loop as soon as the fourth is reached.
        /// </summary>
        private IList<ISolution> GetSmartCompletionSolutionsFromRecommendations(IList<Recommendation> recommendations)
        {
            IList<ISolution> smartCompletionSolutions = new List<ISolution>();
            int currentRecommendationIndex = 0;

            foreach(Recommendation recommendation in recommendations)
            {
                if(currentRecommendationIndex < c_SmartCompletionSolutionLimit)
                {
                    smartCompletionSolutions.Add(new SmartCompletionSolution(recommendation.Solution));
                    currentRecommendationIndex++;
                }
                else if(currentRecommendationIndex == c_SmartCompletionSolutionLimit)
                {
                    break;
                }
            }
            return smartCompletionSolutions;
        }

        private bool IsLanguageSupported(NameObjectCollection context)
        {
            if(context == null)
            {
                return false;
            }
            // The block comes from the "ReferenceBlock" entry of the context. Its language is
            // mapped to a model language and tested against the switch below.
            var blockLike = context["ReferenceBlock"] as Welrator.PlcLanguages.BlockLogic.ICodeBlock;
            Welrator.Lang.Model.Blocks.ProgrammingLanguage? language = Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguageConversion.ToModelLanguage(blockLike?.Language);
            // A null result or any language not listed falls through and returns false.
            switch (language)
            {
                case Welrator.Lang.Model.Blocks.ProgrammingLanguage.LAD:
                case Welrator.Lang.Model.Blocks.ProgrammingLanguage.FBD:
                case Welrator.Lang.Model.Blocks.ProgrammingLanguage.F_LAD:
                case Welrator.Lang.Model.Blocks.ProgrammingLanguage.F_FBD:
                case Welrator.Lang.Model.Blocks.ProgrammingLanguage.LAD_IEC:
                case Welrator.Lang.Model.Blocks.ProgrammingLanguage.FBD_IEC:
                    return true;
            }
            return false;
        }
    }
}
