using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Compiler.TreeBuilder.KopFup.Entities {
  /// <summary>
  /// Takes no arguments. The node to traverse is given when the factory creates the detector.
  /// </summary>
  internal interface IOptionalParameterDetector {
    /// <summary>
    /// Traverses the node tree and detects optional lib blocks parameters. Writes them into the FChartNodes as Optional
    /// parameters. 
    /// This method should be called after the Rung has been assembled.
    /// </summary>
    IEnumerable<IOptionalParameter> Detect();
  }

}
