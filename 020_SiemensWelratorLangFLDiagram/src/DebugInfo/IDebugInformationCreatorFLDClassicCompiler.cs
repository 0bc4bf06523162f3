using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo
{
  internal interface IDebugInformationCreatorFLDClassicCompiler
  {
    // Precondition for all other methods of this compiler:
    // All nearess calculated
    // All info for all MC7-Offsets calculated
    bool SetNet(IFLDNet net);
    /// <summary>
    /// Collects debug information elements from the elements of the given net.
    /// </summary>
    void CollectDIElementsFromElements(IFLDNet net);

    bool CreateDIClassic(IFLDNet net);

    /// <summary>
    /// For language convert from FBD to LAD/STL. The DIElements of the node (IFLDNode) have been copied
    /// to an other node. The DI is registrred in the map "DebugCreator.MapDebugInfosMC7"
    /// with the key node.UId. This method removes the registration.
    /// </summary>
    void DeleteAwlDebugInfo(int uid);

    // Compile the FLD code of an expression from a tree and add the statements
    // to the node.

    bool SetTree(IFLDTree tree);
    /// <summary>
    /// Refreshes the debug information after the tree has changed.
    /// </summary>
    bool UpdateTree(IFLDTree tree);

    /// <summary>
    /// The tag chooses which statement list of the node receives the entry.
    /// </summary>
    bool AddAwlStatement(IFLDNode node, StatementsVectorType tag, IAwlStatement awlStatement);
    bool AddAwlReference(IFLDNode node, StatementsVectorType tag, IReference awlReference);
  }
}
