using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework
{
    /// <summary>
    /// A provider for recommendations within the IecplAutoCompletion framework.
    /// </summary>
    internal interface ISmartCompletionProvider
    {
        /// <summary>
        /// Providers shown here never read this context, and the manager does not pass its own
        /// context on to them.
        /// </summary>
        ISmartCompletionContext SmartCompletionContext
        {
            get;
            set;
        }
        /// <summary>
        /// Holds the result of the latest UpdateRecommendations call; the manager reads it right
        /// after that call.
        /// </summary>
        IList<Recommendation> Recommendations { get; }

        /// <summary>
        /// Calculates the recommendations based on the context and indexes them by recommended solutions.
        /// </summary>
        /// <param name="recommendationSpace"></param>
        void UpdateRecommendations(IList<ISolution> recommendationSpace);
    }
}
