/*
 * Stores plain global accesses together with a sequence of call nodes; IKopFupBlFactory creates it
 * without arguments.
 */
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Compiler.TreeBuilder.KopFup.Entities {
  internal interface IGlobalDataStorer {
    void Store(IPlainGlobalAccesses plainGlobalAccesses, IEnumerable<IFNode> callNodes);
  }
}
