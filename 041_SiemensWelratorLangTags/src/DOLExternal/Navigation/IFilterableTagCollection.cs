namespace Siemens.Welrator.Lang.Tags.DOLExternal.Navigation
{
    using System.Collections.Generic;

    using Siemens.Welrator.Lang.Tags.DOLExternal.Address;
    using Siemens.Welrator.Lang.Tags.DOLExternal.Navigation.Filters;
    using Siemens.Welrator.Lang.Tags.DOLExternal.Tag;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

    /// <summary>
    /// Enumerable of tags whose filter and order methods return the same interface type, so calls
    /// chain, for example GetTags().FilterByArea(TagAddressArea.Memory).OrderBy(TagAspect.Address).
    /// </summary>
    public interface IFilterableTagCollection : IEnumerable<ITag>
    {
        IFilterableTagCollection FilterBy(Filter filter);

        /// <summary>
        /// Takes a list of address strings rather than parsed addresses.
        /// </summary>
        IFilterableTagCollection FilterByAddress(IList<string> addresses);

        IFilterableTagCollection FilterByArea(TagAddressArea tagAddressArea);

        IFilterableTagCollection FilterByName(string tagName);

        IFilterableTagCollection FilterByTableName(string name);

        IFilterableTagCollection FilterByNameContains(string str);

        IFilterableTagCollection FilterByTagIsUsed();

        IFilterableTagCollection FilterByType(string type);

        IFilterableTagCollection FilterByType(ISplSwType type);

        /// <summary>
        /// The flag is named isAscending here but ascending in OrderThenBy, which matters for
        /// callers passing it by name.
        /// </summary>
        IFilterableTagCollection OrderBy(
            TagAspect aspect,
            bool isAscending = true,
            OrderType orderType = OrderType.Default);

        IFilterableTagCollection OrderThenBy(
            TagAspect aspect,
            bool ascending = true,
            OrderType orderType = OrderType.Default);
    }
}
