/*
 * Enumerable of global constants whose filter and order methods return the same interface type, so
 * calls chain, for example
 * GetGlobalConstants().FilterByTableName(t).OrderBy(GlobalConstantAspect.Name).
 */
namespace Siemens.Welrator.Lang.Tags.DOLExternal.Navigation
{
    using System.Collections.Generic;

    using Siemens.Welrator.Lang.Tags.DOLExternal.GlobalConst;
    using Siemens.Welrator.Lang.Tags.DOLExternal.Navigation.Filters;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

    public interface IFilterableGlobalConstantCollection : IEnumerable<IGlobalConstant>
    {
        /// <summary>
        /// Accepts any Filter, such as those built by IFilterFactory.
        /// </summary>
        IFilterableGlobalConstantCollection FilterBy(Filter filter);

        IFilterableGlobalConstantCollection FilterByIsSystemDefined(bool isSystemDefined);

        IFilterableGlobalConstantCollection FilterByName(string globalConstantName);

        IFilterableGlobalConstantCollection FilterByNameContains(string str);

        IFilterableGlobalConstantCollection FilterByTableName(string name);
        
        IFilterableGlobalConstantCollection FilterByType(string type);

        IFilterableGlobalConstantCollection FilterByType(ISplSwType type);

        /// <summary>
        /// By default the order is ascending with OrderType.Default, which the enum marks as case
        /// insensitive.
        /// </summary>
        IFilterableGlobalConstantCollection OrderBy(
            GlobalConstantAspect aspect, 
            bool ascending = true,
            OrderType orderType = OrderType.Default);

        /// <summary>
        /// Takes the same parameters and defaults as OrderBy.
        /// </summary>
        IFilterableGlobalConstantCollection OrderThenBy(
            GlobalConstantAspect aspect, 
            bool ascending = true,
            OrderType orderType = OrderType.Default);
    }
}
