using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Compiler.SemanticCheck {
  /// <summary>
  /// Helper class to get a map of relevant comm blocks with the block name to be used in dignostics.
  /// The key of the map will contain ins- or outs instances
  /// </summary>
  internal interface ICommBlocksAnalyzer {
    /// <summary>
    /// The result is keyed by block, so each block appears once even when several trees call it.
    /// </summary>
    IDictionary<IFBlock, BlockName> Analyze(IEnumerable<IPlainTree> trees);
  }
}
