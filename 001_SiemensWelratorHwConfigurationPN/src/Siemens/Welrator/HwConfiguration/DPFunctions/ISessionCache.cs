namespace Siemens.Welrator.HwConfiguration.DPFunctions
{
    /// <summary>
    /// Keeps items for the length of an engineering session (e.g. what an upload read), by cache and item key;
    /// a cache holds items once it was activated.
    /// </summary>
    public interface ISessionCache
    {
        bool IsCacheActive(string cacheKey);

        void ActivateCache(string cacheKey);

        void SetItem<T>(string cacheKey, string itemKey, T item);

        /// <summary>The item, or the default of the type when the cache or the item is not there.</summary>
        T GetItem<T>(string cacheKey, string itemKey);
    }
}
