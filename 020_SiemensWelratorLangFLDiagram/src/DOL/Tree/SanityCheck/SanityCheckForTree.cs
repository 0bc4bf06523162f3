/*
 * Runs the node checks over a whole tree. The extension builds a new TreeSanityCheck per call,
 * which passes itself to the check factory as the dependency so that checks can read PlusTarget.
 * Check walks the tree depth-first from the root, asks each node's gate for its matching check
 * through the factory, and stops at the first node that fails. A null tree or root counts as a
 * pass.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Tree.SanityCheck.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Tree.SanityCheck.Impl.Interfaces;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Tree.SanityCheck
{
  static internal class SanityCheckExtensionForTree
  {
    /// <summary>
    /// A null tree counts as a pass; otherwise the result of checking from the root is returned.
    /// </summary>
    public static bool SanityCheckForTreeNodes(this IFLDTree tree, bool plusTarget)
    {
      bool result = true;
      if (tree != null)
      {
        TreeSanityCheck checker = new TreeSanityCheck(plusTarget);
        result = checker.Check(tree);
      }
      return result;
    }
  }

  internal class TreeSanityCheck : ISanityCheckImplDependeny, ITreeSanityCheck
  {
    private readonly bool m_PlusTarget;
    private readonly ICheckImplFactory m_CheckImplFactory;
    //
    bool ISanityCheckImplDependeny.PlusTarget
    {
      get { return m_PlusTarget; }
    }
    //
    public TreeSanityCheck(bool plusTarget)
    {
      m_PlusTarget = plusTarget;
      // m_PlusTarget is assigned before this is handed to the factory.
      m_CheckImplFactory = new Impl.Factory.CheckImplFactory(this);
    }
    //
    private bool SanityCheckForNode(IFLDNode node)
    {
      bool result = true;
      if (node != null)
      {
        // A node without a gate fails at once instead of reaching the gate's check lookup.
        if (node.Gate == null)
        {
          result = false;
          return result;
        }

        INodeCheck checker = node.Gate.GetSanityCheckForNode(m_CheckImplFactory);
        if (checker == null)
        {
          // A gate that yields no check is an error and throws, not a failed result.
          throw new NodeException(string.Format("Missing sanity check for node {0}.", node.Gate.Type));
        }
        result = checker.SanityCheckForNode(node);
      }
      return result;
    }
    //
    public bool Check(IFLDTree tree)
    {
      bool result = true;
      if (tree != null && tree.Root != null)
      {
        result = Check(tree.Root);
      }
      return result;
    }
    //
    public bool Check(IFLDNode node)
    {
      // Visits the node before its sons and descends only if the node passed; the first failing
      // son ends the loop and becomes the result. Recursion depth equals tree depth.
      bool result = true;
      if (node != null)
      {
        result = SanityCheckForNode(node); //check node
        if (result)
        {
          //check sons
          foreach (var son in node.GetSonNodes())
          {
            result = Check(son);
            if (!result) { break; }
          }
        }
      }
      return result;
    }
  }
}
