namespace Siemens.Welrator.Lang.Tags.DOLExternal.Navigation.Filters
{
    /// <summary>
    /// Contains Filter for Tags which are used by others.
    /// </summary>
    internal class TagIsUsedFilter : Filter
    {
        internal override void Accept(IFilterVisitor visitor)
        {
            visitor.Filter(this);
        }
    }
}
