/*
 * Holds at most one coded tree and any number of plain trees, with Has flags reporting whether
 * each is present, plus the current working plain tree.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.TreeBuilder;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Extension
{
  internal interface ISourceTreeProvider
  {
    ICodedTree CodedTree { get; }
    bool HasCodedTree { get; }
    bool HasPlainTrees { get; }
    IEnumerable<IPlainTree> PlainTrees { get; }
    IPlainTree CurrentWorkPlainTree { get; }
  }
}
