namespace Siemens.Welrator.Lang.Tags.DOLExternal
{
    /// <summary>
    /// Chooses where a tag service reads its data from. The value is part of ITagServiceScope.
    /// </summary>
    public enum DataSourceType
    {
        /// <summary>
        /// TagService will get tags and global constants from ObjectFrameObjects. The data will not be cached
        /// and every time a refresh is necessary, a new data retrieval will be performed.
        /// </summary>
        ObjectFrameObjects, // keep this as the first entry = 0 (as default value)

        /// <summary>
        /// TagService will get tags and global constants from ObjectFrameCache. The data will be available
        /// for read and write access very fast, because ObjectFrameCache is read and stored in memory. Update is 
        /// only required for a new bulk load or, refer <see cref="ISoftwareTarget.HasChanged()" />
        /// </summary>
        ObjectFrameCache
    }
}
