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
    }
}
