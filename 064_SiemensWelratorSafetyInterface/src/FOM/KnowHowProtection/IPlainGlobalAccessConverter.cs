using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;
using Siemens.Welrator.Safety.Interface.Utilities;

namespace Siemens.Welrator.Safety.Interface.FOM.KnowHowProtection
{
  /// <summary>
  /// Converter for plain global accesses.
  /// </summary>
  internal interface IPlainGlobalAccessConverter
  {
    /// <summary>
    /// Converts the given IPlainGlobalAccesses into a storage.
    /// </summary>
    /// <param name="sourceGlobalAccesses">The source into which should be converted.</param>
    /// <param name="callNodes">The call nodes for the global accesses.</param>
    /// <param name="targetStorage">The target into which will be converted.</param>
    void ConvertToStorage(IPlainGlobalAccesses sourceGlobalAccesses, IEnumerable<IFNode> callNodes, IPlainTreeStorage targetStorage);
  }
}
