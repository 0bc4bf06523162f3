/*
 * Holds a lazily created sorted-key dictionary of container elements keyed by string; Elements
 * creates it on first read, and HasElements only reports whether that creation has happened.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components
{
    internal class AdditionalElements : IAdditionalElements
    {
        #region Fields
        private IHybridDictionary<string, IContainerFunctionalElement> m_Elements;
        #endregion

        #region IAdditionalElements implementation

        public IHybridDictionary<string, IContainerFunctionalElement> Elements
        {
            get { return m_Elements ?? (m_Elements = new SortedKeyDictionary<string, IContainerFunctionalElement>()); }
        }

        public bool HasElements
        {
            // Turns true after any read of Elements, even when no entry was ever added to the
            // dictionary.
            get { return m_Elements != null; }
        }

        #endregion
    }
}
