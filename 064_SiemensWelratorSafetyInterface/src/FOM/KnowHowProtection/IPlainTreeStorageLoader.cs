using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;

namespace Siemens.Welrator.Safety.Interface.FOM.KnowHowProtection
{
  /// <summary>
  /// Loader for storage location information.
  /// </summary>
  internal interface IPlainTreeStorageLoader
  {
    /// <summary>
    /// Loads a storage location tree from the given plain global location tree (known how protection).
    /// </summary>
    void LoadFrom(IPlainGlobalAccesses plainGlobalAccesses, IEnumerable<IFNode> callNodes);
  }
}
