namespace Siemens.Welrator.Safety.Interface.FOM
{
    /// <summary>
    /// This interface is placed here to enable clear functions for different interface implementations of the same implementation behavior.
    /// Later, MetaBlockCoreObjectCache and MetaCoreObjectCache should use this interface.
    /// </summary>
    public interface ICoreObjectCache
    {
        /// <summary>
        /// Empties the cache, so objects must be loaded again afterwards.
        /// </summary>
        void Clear();
    }
}
