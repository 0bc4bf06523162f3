/*
 * Visitor over the filter classes: each filter's Accept calls the Filter overload for its own
 * class, so an implementer writes one method per filter kind. A new filter class needs a new
 * overload here.
 */
namespace Siemens.Welrator.Lang.Tags.DOLExternal.Navigation
{
    using Siemens.Welrator.Lang.Tags.DOLExternal.Navigation.Filters;

    internal interface IFilterVisitor
    {
        void Filter(NameFilter filter);

        void Filter(AndFilter filter);

        void Filter(OrFilter filter);

        void Filter(TagIsUsedFilter filter);

        void Filter(NumberFilter filter);

        void Filter(AreaFilter filter);

        void Filter(TypeFilter filter);

        void Filter(TypeNameFilter filter);

        void Filter(IsSystemDefinedFilter filter);

        void Filter(StartAddressFilter filter);

        void Filter(AddressOverlapFilter filter);

        void Filter(TagTableNameFilter filter);
    }
}
