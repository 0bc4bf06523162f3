/*
 * Holds a publication level and an optional sequence of feature tokens and hands both back
 * unchanged through IPublicationProvider. When no tokens are passed, FeatureTokens stays null;
 * DynamicAttribute creates its providers this way. A given sequence is stored by reference, not
 * copied.
 */
using System.Collections.Generic;
using Siemens.Automation.Openness.ObjectModel;

namespace Siemens.Welrator.Safety.Openness.Attribute
{
    internal class PublicationProvider : IPublicationProvider
    {
        private readonly PublicationLevel m_PublicationLevel;
        private readonly IEnumerable<string> m_FeatureTokens;

        /// <summary>
        /// Initializes a new instance of the <see cref="PublicationProvider"/> class.
        /// </summary>
        public PublicationProvider(PublicationLevel publicationLevel, IEnumerable<string> featureTokens = null)
        {
            m_PublicationLevel = publicationLevel;
            m_FeatureTokens = featureTokens;
        }

        #region IPublicationProvider Members

        PublicationLevel IPublicationProvider.PublicationLevel => m_PublicationLevel;

        IEnumerable<string> IPublicationProvider.FeatureTokens => m_FeatureTokens;

        #endregion
    }
}
