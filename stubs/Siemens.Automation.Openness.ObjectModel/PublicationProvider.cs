// Stands in for the host framework's Siemens.Automation.Openness.ObjectModel class PublicationProvider, as the PLC languages name it:
// the providers of attributes published for data exchange (with the published API, or for the system alone), and the feature
// tokens each gives.
using System.Collections.Generic;

namespace Siemens.Automation.Openness.ObjectModel
{
    public class PublicationProvider : IPublicationProvider
    {
        /// <summary>Published, for data exchange and the public API.</summary>
        public static readonly IPublicationProvider PublishedDataExchange = new PublicationProvider(PublicationLevel.Published, new[] { "DataExchange", "PublicAPI" });

        /// <summary>For the system's data exchange only.</summary>
        public static readonly IPublicationProvider SystemDataExchange = new PublicationProvider(PublicationLevel.System, new[] { "DataExchange" });

        public PublicationProvider()
        {
        }

        PublicationProvider(PublicationLevel publicationLevel, IEnumerable<string> featureTokens)
        {
            PublicationLevel = publicationLevel;
            FeatureTokens = featureTokens;
        }

        public IEnumerable<string> FeatureTokens { get; }

        public PublicationLevel PublicationLevel { get; }
    }
}
