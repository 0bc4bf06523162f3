namespace Siemens.Welrator.Lang.FLDiagram.DOL.Tree.ZIOrder
{
    using System.Collections.Generic;

    using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;

    /// <summary>
    /// Iteration over the FLD tree. Returns UIds.
    /// Based on the interface IFLDTree.
    /// </summary>
    /// <remarks>
    /// Parts before wires concerning ZIOrder.
    /// </remarks>
    internal interface IFLDZIOrderFromTree
    {
        #region Parts

        /// <summary>
        /// Returns an enumeration over every part from the "start" node,
        /// in the order parts are drawn.
        /// </summary>
        /// <remarks>
        /// No components in parts.
        /// </remarks>
        /// <param name="start">
        /// The node at the top of the tree.
        /// </param>
        /// <returns>
        /// Enumeration over parts in order to be drawn.
        /// </returns>
        IEnumerable<int> GetAllUIdsInZIOrder(IFLDNode start);

        /// <summary>
        /// Returns an enumeration over every part from the "start" node,
        /// in the order parts are drawn.
        /// </summary>
        /// <remarks>
        /// No components in parts.
        /// </remarks>
        /// <param name="start">
        /// The node at the top of the tree.
        /// </param>
        /// <returns>
        /// Enumeration over parts in order to be drawn.
        /// </returns>
        IEnumerable<int> GetUIdsOfPartsInZIOrder(IFLDNode start);

        /// <summary>
        /// Returns an enumeration over every part from the "start" node,
        /// in the order parts are drawn.
        /// </summary>
        /// <remarks>
        /// No components in parts.
        /// </remarks>
        /// <param name="start">
        /// The node at the top of the tree.
        /// </param>
        /// <returns>
        /// Enumeration over parts in order to be drawn.
        /// </returns>
        IEnumerable<IFLDPart> GetPartsInZIOrder(IFLDNode start);

        /// <summary>
        /// Returns an enumeration over every part from the "start" node,
        /// in the order parts are drawn.
        /// </summary>
        /// <remarks>
        /// No components in parts.
        /// </remarks>
        /// <param name="start">
        /// The node at the top of the tree.
        /// </param>
        /// <returns>
        /// Enumeration over parts in order to be drawn.
        /// </returns>
        IEnumerable<int> GetUIdsOfPartsInPowerlineOrder(IFLDNode start);

        #endregion

        #region Wires

        /// <summary>
        /// Returns an enumeration over all IFLDWires from the "start" node in the
        /// order that they are drawn, without including the UId in any IFLDReferences.
        /// This order differs from where they appear in the ZIOrder of the network!
        /// </summary>
        /// <remarks>
        /// No VariableInDescription in wires.
        /// </remarks>
        /// <param name="start">
        /// The node at the top of the subtree.
        /// </param>
        /// <returns>
        /// Enumeration of UIds.
        /// </returns>
        IEnumerable<int> GetUIdsOfWiresInZIOrder(IFLDNode start);

        /// <summary>
        /// Returns an enumeration over all IFLDWires from the "start" node in the
        /// order that they are drawn, including their references.
        /// This order differs from where they appear in the ZIOrder of the network!
        /// </summary>
        /// <remarks>
        /// No VariableInDescription in wires.
        /// </remarks>
        /// <param name="start">
        /// The node at the top of the subtree.
        /// </param>
        /// <returns>
        /// Enumeration of IFLDWires.
        /// </returns>
        IEnumerable<IFLDWire> GetWiresInZIOrder(IFLDNode start);

        /// <summary>
        /// Returns an enumeration over all IFLDReferences from the "start" node in the
        /// order that the wires are drawn, with UIds.
        /// This order differs from where they appear in the ZIOrder of the network!
        /// </summary>
        /// <remarks>
        /// No VariableInDescription in wires.
        /// </remarks>
        /// <param name="start">
        /// The node at the top of the subtree.
        /// </param>
        /// <returns>
        /// Enumeration of Urefs.
        /// </returns>
        IEnumerable<int> GetUIdsOfReferencesInZIOrder(IFLDNode start);

        /// <summary>
        /// Returns an enumeration over all IFLDReferences from the "start" node in the
        /// order that the wires are drawn, with UIds.
        /// This order differs from where they appear in the ZIOrder of the network!
        /// </summary>
        /// <remarks>
        /// No VariableInDescription in wires.
        /// </remarks>
        /// <param name="start">
        /// The node at the top of the subtree.
        /// </param>
        /// <returns>
        /// Enumeration of IFLDReferences.
        /// </returns>
        IEnumerable<IFLDReference> GetReferencesInZIOrder(IFLDNode start);

        #endregion

        #region WiresPins

        /// <summary>
        /// Returns an enumeration over all IFLDWires from the "start" node in the
        /// order required by the editor's wire labeling, without including the UId in any IFLDReferences.
        /// </summary>
        /// <remarks>
        /// No VariableInDescription in wires.
        /// </remarks>
        /// <param name="start">
        /// The node at the top of the subtree.
        /// </param>
        /// <returns>
        /// Enumeration of IFLDWires.
        /// </returns>
        IEnumerable<int> GetUIdsOfWiresInEditorOrder(IFLDNode start);

        /// <summary>
        /// Returns an enumeration over all IFLDWires from the "start" node in the
        /// order required by the editor's wire labeling, with IIdents for aliases.
        /// Additionally creates structure idents for out of booleans in the FBCon,
        /// which start below 1.
        /// </summary>
        /// <remarks>
        /// No VariableInDescription in wires.
        /// </remarks>
        /// <param name="start">
        /// The node at the top of the subtree.
        /// </param>
        /// <returns>
        /// Enumeration of IFLDWires.
        /// </returns>
        IEnumerable<IFLDWire> GetWiresInEditorOrder(IFLDNode start);

        /// <summary>
        /// Returns an enumeration over all IFLDReferences from the "start" node in the
        /// order that the wires are labeled in the editor, with UIds.
        /// </summary>
        /// <remarks>
        /// No VariableInDescription in wires.
        /// </remarks>
        /// <param name="start">
        /// The node at the top of the subtree.
        /// </param>
        /// <returns>
        /// Enumeration of Urefs.
        /// </returns>
        IEnumerable<int> GetUIdsOfReferencesInEditorOrder(IFLDNode start);

        /// <summary>
        /// Returns an enumeration over all IFLDReferences from the "start" node in the
        /// order that the wires are labeled in the editor, with UIds.
        /// Additionally creates idents for unlabelled FBCon IIdents.
        /// </summary>
        /// <remarks>
        /// No VariableInDescription in wires.
        /// </remarks>
        /// <param name="start">
        /// The node at the top of the subtree.
        /// </param>
        /// <returns>
        /// Enumeration of IFLDReferences.
        /// </returns>
        IEnumerable<IFLDReference> GetReferencesInEditorOrder(IFLDNode start);

        /// <summary>
        /// Returns an enumeration over every IFLDNode from the "start" node,
        /// in the order parts are encountered from the "top" of the node structure.
        /// </summary>
        /// <param name="start">
        /// The node at the top of the tree.
        /// </param>
        /// <returns>
        /// Enumeration over parts.
        /// </returns>
        IEnumerable<IFLDNode> GetAllNodesInZIOrder(IFLDNode start);

		#endregion
        
    }
}
