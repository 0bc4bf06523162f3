namespace Siemens.Welrator.Lang.FLDiagram.DOL.Tree.AwlToTree
{
    /// <summary>
    /// The awl grammar, as its users build and read it.
    /// </summary>
    public class AwlGrammar
    {
    }
}
