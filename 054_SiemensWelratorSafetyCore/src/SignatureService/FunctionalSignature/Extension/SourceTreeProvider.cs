/*
 * Holds either a sequence of plain trees or one coded tree, chosen by which constructor is called.
 * The other property stays null, and HasPlainTrees and HasCodedTree report which one was given.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.TreeBuilder;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Extension
{
  internal class SourceTreeProvider : ISourceTreeProvider
  {
    public SourceTreeProvider(IEnumerable<IPlainTree> plainTrees)
    {
      this.PlainTrees = plainTrees;
    }

    public SourceTreeProvider(ICodedTree codedTree)
    {
      this.CodedTree = codedTree;
    }

    public bool HasPlainTrees => this.PlainTrees != null;

    public IEnumerable<IPlainTree> PlainTrees { get; }

    public IPlainTree CurrentWorkPlainTree
    {
      // Single throws InvalidOperationException unless exactly one plain tree is present, so two
      // trees fail. With no plain trees the result is null.
      get { return this.PlainTrees?.Single(); }
    }

    public bool HasCodedTree => this.CodedTree != null;


    public ICodedTree CodedTree { get; }
  }
}
