/*
 * Extends IFilterVisitor for element type T with CustomFilter<T> visits, and Apply maps a source
 * sequence of T to a result sequence.
 */
namespace Siemens.Welrator.Lang.Tags.DOLExternal.Navigation
{
    using System.Collections.Generic;

    using Siemens.Welrator.Lang.Tags.DOLExternal.Navigation.Filters;

    internal interface ITypedFilterVisitor<T> : IFilterVisitor
    {
        void Filter(CustomFilter<T> filter);

        IEnumerable<T> Apply(IEnumerable<T> source);
    }
}
