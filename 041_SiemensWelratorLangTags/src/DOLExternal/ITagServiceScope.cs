namespace Siemens.Welrator.Lang.Tags.DOLExternal
{
    using System;

    /// <summary>
    /// Interface that describes the scope for an issued service instance of e.g. ITagService.
    /// </summary>
    public interface ITagServiceScope : IEquatable<ITagServiceScope>
    {
        /// <summary>
        /// Gets the type of data source for which the scope has been created.
        /// </summary>
        DataSourceType DataSourceType { get; }
    }
}
