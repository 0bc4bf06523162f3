/*
 * Supplies the default identifier accessors, FobIdentifierAccessor, FLinkCoverIdentifierAccessor
 * and IoCoverIdentifierAccessor, as one list that is built lazily.
 */
using System.Collections.Generic;
using IIdentifierAccessor = global::Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.IIdentifierAccessor;
using FLinkCoverIdentifierAccessor = global::Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.FLinkCoverIdentifierAccessor;
using FobIdentifierAccessor = global::Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.FobIdentifierAccessor;
using IoCoverIdentifierAccessor = global::Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.IoCoverIdentifierAccessor;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Extension
{
    /// <summary>
    /// Provides all default identifieraccessors
    /// </summary>
    internal class DefaultSystemSignatureIdentifierAccessorPlugin : ISystemSignatureIdentifierAccessorPlugin
    {
        /// <summary>
        /// Stays null until the first call of GetIdentifierAccessors and then holds the cached
        /// list.
        /// </summary>
        private IEnumerable<IIdentifierAccessor> m_IdentifierAccessors;

        public IEnumerable<IIdentifierAccessor> GetIdentifierAccessors()
        {
            // The list is built only on the first call. Later calls return the same instance, so
            // every caller sees the same three accessor objects.
            if (m_IdentifierAccessors == null)
            {
                // The list keeps the accessors in this order, and callers enumerate them in the
                // same order.
                m_IdentifierAccessors = new List<IIdentifierAccessor>()
                {
                    new FobIdentifierAccessor(),
                    new FLinkCoverIdentifierAccessor(),
                    new IoCoverIdentifierAccessor()
                };
            }
            return m_IdentifierAccessors;
        }
    }
}
