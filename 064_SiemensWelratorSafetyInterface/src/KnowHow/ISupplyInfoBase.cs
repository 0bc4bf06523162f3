using System.Collections.Generic;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Safety.Interface.KnowHow
{
    /// <summary>
    /// Represents a base of group and parameter's supply information.
    /// </summary>
    /// <typeparam name="TSourceBase">IValueSupplyGroupSource/IValueSupplyParameterSource</typeparam>
    /// <typeparam name="TAlgorithm">IValueSupplyGroupAttribute/IValueSupplyParameterAttribute </typeparam>
    public interface ISupplyInfoBase<out TSourceBase, TAlgorithm> where TSourceBase : ISourceBase<TAlgorithm>
    {
        /// <summary>
        /// Contains a list of value supplies.
        /// </summary>
        IEnumerable<TSourceBase> SourceList { get; }
    }
}
