namespace Siemens.Welrator.Safety.OpcUa.Client.FunctionalSignature
{
    using global::System.Collections.Generic;

    using global::Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation;
    using global::Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Extension;

    /// <summary>
    ///     This class represents the identifer accessor plugin for the ua consumer interface.
    /// </summary>
    internal class OpcUaConsumerIdentifierAccessorPlugin : ISystemSignatureIdentifierAccessorPlugin
    {
        /// <summary>
        ///     The ua consumer identifier accessor
        /// </summary>
        private IIdentifierAccessor m_UaConsumerIdentifierAccessor;

        /// <summary>
        ///     Enumerates the ua consumer identifier accessor.
        /// </summary>
        /// <returns> Identifier accessor with relevant functionality </returns>
        public IEnumerable<IIdentifierAccessor> GetIdentifierAccessors()
        {
            // The accessor is created once per plugin instance and yielded as the only element, so
            // each enumeration returns the same object.
            yield return m_UaConsumerIdentifierAccessor ?? (m_UaConsumerIdentifierAccessor = new OpcUaConsumerIdentifierAccessor());
        }
    }
}
