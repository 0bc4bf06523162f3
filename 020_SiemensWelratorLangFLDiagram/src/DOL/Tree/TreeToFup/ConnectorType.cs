using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Tree.TreeToFup
{
    /// <summary>
    /// The connector of a part that the tree to FBD conversion names by kind; its value is the pin name the
    /// part's connection has (callers cast it to <see cref="PinNames"/>). ID is the connection to the operand.
    /// </summary>
    internal enum ConnectorType
    {
        ID = PinNames.pn_operand,
    }
}
