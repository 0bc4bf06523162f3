namespace Siemens.Welrator.Safety.Interface.FOM.Caching
{
    /// <summary>
    /// Keeps marked objects in a cache.
    /// </summary>
    public interface IObjectKeeper
    {
        /// <summary>
        /// Marked objects stay in the cache until CleanCache is called.
        /// </summary>
        void MarkObject(IFObject fObject);

        void CleanCache();
    }
}
