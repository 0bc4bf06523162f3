using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework
{
    internal class MachineLearningProvider : ISmartCompletionProvider
    {
        public ISmartCompletionContext SmartCompletionContext { get; set; }

        public IList<Recommendation> Recommendations => new List<Recommendation>();

        public void UpdateRecommendations(IList<ISolution> recommendationSpace)
        {
        }

        /// <summary>
        /// Keeps the order of recommendationStrings and takes only the first solution whose Value
        /// equals each string exactly. Strings with no match are dropped, and a repeated string
        /// adds the same solution again.
        /// </summary>
        private IList<ISolution> GetSolutionsFromRecommendationstrings(IList<string> recommendationStrings, IList<ISolution> recommendationSpace)
        {
            IList<ISolution> solutions = new List<ISolution>();
            foreach(var recString in recommendationStrings)
            {
                var matchingSolution = recommendationSpace.FirstOrDefault(solution => solution.Value.Equals(recString));
                if(matchingSolution != null)
                {
                    solutions.Add(matchingSolution);
                }
            }
            return solutions;
        }
    }
}
