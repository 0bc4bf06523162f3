using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.TreeBuilder;

namespace Siemens.Welrator.Safety.Interface.Compiler.BlockSupply;

/// <summary>
/// Collects the value-DB supply that calls in the plain trees need, one info entry per required
/// supply.
/// </summary>
internal interface ICallValueSupply
{
    /// <summary>
    /// Find and insert required supply for Call values in all children of call e.g. Input,output, returntype.
    /// </summary>
    /// <param name="trees">Type plain trees to find calls and there needed supplies.</param>
    /// <returns>collection of supply infos</returns>
    ICollection<ValueSupplyInfo> GetValuesDbSupplyInfos(IEnumerable<IPlainTree> trees);

}
