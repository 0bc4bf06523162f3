/*
 * Detection over a sequence of plain source block contents, with no return value.
 */
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Compiler.TreeBuilder.KopFup.Entities {
  internal interface IPlainCallableDetector {
    void Detect(IEnumerable<IPlainSourceBlockContent> plainSourceBlockCodeContents);
  }
}
