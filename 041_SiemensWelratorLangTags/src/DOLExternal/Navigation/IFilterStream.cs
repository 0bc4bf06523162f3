/*
 * ApplyFilters returns a T, an enumerable of TElements; T is covariant.
 */
namespace Siemens.Welrator.Lang.Tags.DOLExternal.Navigation
{
    using System.Collections.Generic;

    public interface IFilterStream<out T, TElements>
        where T : IEnumerable<TElements>
    {
        T ApplyFilters();
    }
}
