using System.Collections.Generic;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Safety.Interface.KnowHow
{
    /// <summary>
    /// Collection of supply infos. AllSources flattens the sources of every contained item into one
    /// list.
    /// </summary>
    public interface ISupplyInfosBase<TInfo, TSource, TAlgorithm> : ICollection<TInfo> where TInfo : ISupplyInfoBase<TSource, TAlgorithm> where TSource : ISourceBase<TAlgorithm>
    {
        /// <summary>
        /// Value supply source collection. It contains all sources from all supply info items from this collection.
        /// </summary>
        List<TSource> AllSources { get; }
    }
}
