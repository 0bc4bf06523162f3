using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Tree.AwlToTree
{
    /// <summary>
    /// The awl grammar, as its users build and read it.
    /// </summary>
    public class AwlGrammar
    {
        /// <summary>
        /// The grammar works on the tree that creates it, whose current token its rules read and move on (as the
        /// tokens and the timer/counter recognizer keep the tree they are given).
        /// </summary>
        internal AwlGrammar(IFLDAwlToTree tree)
        {
            m_tree = tree;
        }

        private readonly IFLDAwlToTree m_tree;

        // The grammar's rules are not in the tree: each would be a recursive descent over the statement list's tokens
        // that builds the network's tree, larger than all its callers together. They stand in plainly here (as the
        // STL parser's engine does in stubs/yy_lol): a conversion that reaches a rule fails with NotSupportedException.

        internal bool Tail() => throw RulesNotInTree();

        internal bool Logic() => throw RulesNotInTree();

        internal bool TailOrBox() => throw RulesNotInTree();

        internal bool EnoBoxPlusTail(bool first) => throw RulesNotInTree();

        internal bool SuperLeafPlusTail() => throw RulesNotInTree();

        private static System.NotSupportedException RulesNotInTree()
        {
            return new System.NotSupportedException("the STL-to-network grammar rules are not in the tree");
        }
    }
}
