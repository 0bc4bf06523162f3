/*
 * Ranks candidate solutions by how recently they were modified, for the smart completion manager
 * to merge and filter. Solutions are walked from newest to oldest and grouped into sections, where
 * a new section starts whenever the gap to the previous solution exceeds 15 minutes. Each section
 * lowers the accuracy by one tenth, starting at 1.0. The walk stops at solutions older than 30
 * days or once the section count runs out. Data blocks and quoted tag types are walked but never
 * recommended.
 */
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework
{
    internal class LastModifiedObjectsProvider : ISmartCompletionProvider
    {
        private const int c_MaxTimeDiffMinutes = 15;
        private const int c_MaxSignificanceSections = 10;
        private const int c_DaysCap = 30;

        public ISmartCompletionContext SmartCompletionContext { get; set; }
            
        public IList<Recommendation> Recommendations => m_Recommendations;

        private IList<Recommendation> m_Recommendations = new List<Recommendation>();


        /// <summary>
        /// Null or empty input returns early, so Recommendations keeps the list from the previous
        /// call.
        /// </summary>
        public void UpdateRecommendations(IList<ISolution> recommendationSpace)
        {
            if(recommendationSpace == null || recommendationSpace.Count == 0)
            {
                return;
            }
            CalculateRecommendations(recommendationSpace);
        }

        private void CalculateRecommendations(IList<ISolution> recommendationSpace)
        {
            // modificationTimes go from most recent to oldest timestamp
            var modifiedOrderedSolutions = recommendationSpace.OrderByDescending(x => x.ModificationTime);
            int significance = c_MaxSignificanceSections;
            var previousSolution = modifiedOrderedSolutions.FirstOrDefault();
            // The cutoff is taken from DateTime.UtcNow, so anything modified more than 30 days
            // before the call ends the walk.
            var minimumTimeStamp = DateTime.UtcNow.AddDays(-c_DaysCap);

            IList<Recommendation> recommendations = new List<Recommendation>();
            foreach (var solution in modifiedOrderedSolutions)
            {
                if(solution.ModificationTime < minimumTimeStamp)
                {
                    break;
                }
                // The first solution is compared with itself, giving a gap of zero, so it stays at
                // significance 10. The gap is measured against the previous solution, not the
                // first of the section, so entries 10 minutes apart keep chaining into one
                // section. For example, 12:00, 11:50 and 11:30 give 1.0, 1.0 and 0.9.
                if(SolutionIsNotInSameSignificanceSection(previousSolution, solution))
                {
                    significance--;
                }
                // Skipped solutions still move previousSolution forward and can still open a new
                // section.
                if(SolutionIsNoDataBlock(solution) && SolutionIsNoUserDataType(solution))
                {
                    double relativeSignificance = significance / ((double)c_MaxSignificanceSections);
                    recommendations.Add(new Recommendation(solution, relativeSignificance));
                }
                // The check runs after adding, so a solution that lowers significance to 0 is
                // added with accuracy 0.0 before the loop ends.
                if(significance < 1)
                {
                    break;
                }
                previousSolution = solution;
            }
            m_Recommendations = recommendations;
        }

        private bool SolutionIsNoDataBlock(ISolution solution)
        {
            var blockSolution = solution as BlockSolution;
            if(blockSolution != null && blockSolution.Info.Equals("DB"))
            {
                return false;
            }
            return true;
        }

        private bool SolutionIsNoUserDataType(ISolution solution)
        {
            var tagSolution = solution as TagByNameSolution;
            if(tagSolution != null && tagSolution.Info.StartsWith("\""))
            {
                return false;
            }
            return true;
        }

        private bool SolutionIsNotInSameSignificanceSection(ISolution previousSolution, ISolution solution)
        {
            if(previousSolution.ModificationTime.Subtract(solution.ModificationTime).TotalMinutes > c_MaxTimeDiffMinutes)
            {
                return true;
            }
            return false;
        }
    }
}
