/*
 * Loads the plain global accesses for one plain source block content and returns them.
 */
using Siemens.Welrator.Safety.Interface.TreeBuilder;

namespace Siemens.Welrator.Safety.Compiler.TreeBuilder.KopFup.Entities {
  internal interface IGlobalDataRestorer {
    IPlainGlobalAccesses Load(IPlainSourceBlockContent loadTarget);
  }
}
