namespace Siemens.Welrator.PlcLanguages.Consistency
{
    /// <summary>
    /// Thin adapter that exposes the static catalogue through an interface. An unknown
    /// product/component pair yields the shared empty provider, never null.
    /// </summary>
    class ConsistencyMessageProviderProvider : IConsistencyMessageProviderProvider
    {
        /// <summary>
        /// Gets the provider for a specific product and domain object.
        /// </summary>
        /// <param name="productId">Id of the PLC language</param>
        /// <param name="componentId">Identifier for a domain object code of an object within a certain context</param>
        /// <returns>
        /// returns a consistency message provider
        /// </returns>
        public IConsistencyMessageProvider GetProvider(int productId, string componentId)
        {
            return ConsistencyMessages.GetProvider(productId, componentId);
        }
    }
}
