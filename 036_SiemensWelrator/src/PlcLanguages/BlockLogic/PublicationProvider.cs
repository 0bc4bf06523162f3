using Siemens.Automation.Openness.ObjectModel;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    public sealed class PublicationProvider : IPublicationProvider
    {
        private readonly PublicationLevel m_PublicationLevel;
        private readonly IEnumerable<string> m_FeatureTokens;

        /// <summary>
        /// Gets publication level.
        /// </summary>
        /// <value>Publication level.</value>
        PublicationLevel IPublicationProvider.PublicationLevel { get { return m_PublicationLevel; } }

        /// <summary>
        /// Gets feature tokens.
        /// </summary>
        /// <value>Feature tokens.</value>
        IEnumerable<string> IPublicationProvider.FeatureTokens { get { return m_FeatureTokens; } }

        /// <summary>
        /// Provider without publication.
        /// </summary>
        public static readonly IPublicationProvider None = new PublicationProvider(PublicationLevel.None);

        /// <summary>
        /// Provider for published data.
        /// </summary>
        public static readonly IPublicationProvider Published = new PublicationProvider(PublicationLevel.Published);

        /// <summary>
        /// Provider for published data used for data exchange.
        /// </summary>
        public static readonly IPublicationProvider PublishedDataExchange = new PublicationProvider(PublicationLevel.Published, true);

        /// <summary>
        /// Provider for system data used for data exchange.
        /// </summary>
        public static readonly IPublicationProvider SystemDataExchange = new PublicationProvider(PublicationLevel.System, true);

        private PublicationProvider(PublicationLevel publicationLevel, bool dataExchange = false)
        {
            // Private is rejected outright; the other levels are allowed.
            if (publicationLevel == PublicationLevel.Private)
            {
                // This type is not designed to support PublicationLevel.Private.
                throw new NotSupportedException();
            }
            this.m_PublicationLevel = publicationLevel;

            // feature tokens are provided only for data-exchange
            if (dataExchange)
            {
                // Published and Internal get both tokens, System gets only DataExchange, and any
                // other level throws with dataExchange set.
                switch (publicationLevel)
                {
                    case PublicationLevel.Published:
                    case PublicationLevel.Internal:
                        m_FeatureTokens = new[] { "DataExchange", "PublicAPI" };
                        break;
                    case PublicationLevel.System:
                        m_FeatureTokens = new[] { "DataExchange" };
                        break;
                    default:
                        throw new NotSupportedException();
                }
            }
        }
    }
}
