using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework
{
    /// <summary>
    /// Communicates with <see cref="ISmartCompletionProvider"/>
    /// to update and retrieve <see cref="Recommendation"/>s.
    /// </summary>
    internal interface ISmartCompletionManager
    {
        /// <summary>
        /// The threshold to include a solution in the recommendations.
        /// </summary>
        double AccuracyThreshold { get; }

        /// <summary>
        /// Available recommendation providers.
        /// </summary>
        IList<ISmartCompletionProvider> Providers { get; set; }

        /// <summary>
        /// Every provider gets instantiated here.
        /// </summary>
        IList<ISmartCompletionProvider> GetSmartCompletionProviders();

        /// <summary>
        /// Gathers the recommendations from all <see cref="ISmartCompletionProvider"/>
        /// and preprocesses them. E.g. Scaling, negating double recommendations, ...
        /// </summary>
        void PreprocessRecommendations();

        /// <summary>
        /// Orders and returns the completed recommendationObjects.
        /// </summary>
        /// <param name="recommendationSpace"></param>
        /// <returns>A collection of ordered and filtered recommendation objects.</returns>
        IList<Recommendation> GetRecommendations(IList<ISolution> recommendationSpace);
    }
}
