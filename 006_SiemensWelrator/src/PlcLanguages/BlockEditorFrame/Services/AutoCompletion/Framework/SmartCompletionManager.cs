/*
 * Acts as both the completion manager and a provider that aggregates the other providers. The
 * constructor registers a LastModifiedObjectsProvider when the provider list is empty.
 * GetRecommendations first asks every provider to recompute from the given solutions. It then
 * merges their lists, drops entries below 0.55 accuracy, and sorts the rest by descending
 * accuracy. With the last-modified provider, 0.6 (significance 6) passes and 0.5 does not, so only
 * its five most recent sections survive.
 */
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework
{
    internal class SmartCompletionManager : ISmartCompletionManager, ISmartCompletionProvider
    {
        private const double c_AccuracyThreshold = 0.55;

        private List<Recommendation> m_Recommendations = new List<Recommendation>();
        private IList<ISmartCompletionProvider> m_Providers = new List<ISmartCompletionProvider>();
        
        public SmartCompletionManager()
        {
            GetSmartCompletionProviders();
        }

        public ISmartCompletionContext SmartCompletionContext { get; set; }

        public IList<Recommendation> Recommendations => m_Recommendations;

        /// <summary>
        /// Null or empty input returns before any provider runs, so the previously stored
        /// recommendations are returned unchanged.
        /// </summary>
        public void UpdateRecommendations(IList<ISolution> recommendationSpace)
        {
            if(recommendationSpace == null || recommendationSpace.Count == 0)
            {
                return;
            }
            foreach(var provider in Providers)
            {
                provider.UpdateRecommendations(recommendationSpace);
            }            
            PreprocessRecommendations();
        }

        public double AccuracyThreshold => c_AccuracyThreshold;

        /// <summary>
        /// Replacing the list bypasses the constructor's default registration, and the next update
        /// uses the new list.
        /// </summary>
        public IList<ISmartCompletionProvider> Providers { get => m_Providers; set => m_Providers = value; }

        public void PreprocessRecommendations()
        {
            var recommendationList = GetRecommendationListFromAllProviders();

            recommendationList.RemoveAll(x => x.Accuracy < c_AccuracyThreshold);
            // LINQ OrderByDescending is stable, so entries with equal accuracy keep their provider
            // order, which for the last-modified provider means newest first.
            m_Recommendations = recommendationList.OrderByDescending(x => x.Accuracy).ToList();
        }

        public IList<Recommendation> GetRecommendations(IList<ISolution> recommendationSpace)
        {
            UpdateRecommendations(recommendationSpace);
            return Recommendations;
        }

        /// <summary>
        /// Adds the default provider only when the list is empty, so repeated calls do not register
        /// duplicates.
        /// </summary>
        public IList<ISmartCompletionProvider> GetSmartCompletionProviders()
        {
            if(Providers.Count == 0)
            {
                Providers.Add(new LastModifiedObjectsProvider());
            }
            return Providers;
        }

        private List<Recommendation> GetRecommendationListFromAllProviders()
        {
            List<Recommendation> unfilteredRecommendationList = new List<Recommendation>();
            foreach(ISmartCompletionProvider provider in Providers)
            {
                unfilteredRecommendationList.AddRange(provider.Recommendations);
            }
            return unfilteredRecommendationList;
        }
    }
}
