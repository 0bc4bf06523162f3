using System;
using System.Collections.Generic;
using System.Xml.XPath;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;

namespace Siemens.Welrator.PlcLanguages.BRIVOBEX
{
  /// <summary>
  /// Interface for Tree Helper functionality for special BRIVOBEX-Convert.
  /// </summary>
  public interface ITreeHelper
  {
    /// <summary>
    /// navigates from a symbolId to its parents symbolId from the XPathNavigator
    /// </summary>
    /// <param name="navi">the XPathNavigator</param>
    /// <param name="symId">the SymbolId of the node where the parent symbolID should be set</param>
    /// <returns> the symbolIf of the parent as Int</returns>
    int GetParentSymIdFromSymId(XPathNavigator navi, int symId);

      /// <summary>
      /// Moves to last child of node.
      /// </summary>
      /// <param name="navi">The navi.</param>
      /// <returns></returns>
    bool MoveToLastChild(XPathNavigator navi);

      /// <summary>
      /// Moves to previous.
      /// </summary>
      /// <param name="navi">The navi.</param>
      /// <param name="name">The name.</param>
      /// <returns></returns>
    bool MoveToPrevious(XPathNavigator navi, string name);

      /// <summary>
      /// Moves to next.
      /// </summary>
      /// <param name="navi">The navi.</param>
      /// <param name="name">The name.</param>
      /// <returns></returns>
    bool MoveToNext(XPathNavigator navi, string name);

      /// <summary>
      /// Navigates to child symbol node.
      /// </summary>
      /// <param name="node">The node.</param>
      /// <returns></returns>
    bool NavigateToChildSymbolNode(XPathNavigator node);

      /// <summary>
      /// Navigator to child node asfor array adaption.
      /// </summary>
      /// <param name="node">The node.</param>
      /// <returns></returns>
    bool NavigateToChildNodeforArrayAdaption(XPathNavigator node);

    /// <summary>
    /// Gets the ParentSymbol Id from an specific navigator
    /// </summary>
    /// <param name="node">current navigator in document at an element node</param>
    /// <returns>parentSymbolIdint of the parent of the symbolelement</returns>
    int GetParentSymIdFromArrayElementNode(XPathNavigator node);
      /// <summary>
      /// Get attribute int value of node
      /// </summary>
      /// <param name="node">The node.</param>
      /// <param name="attribut">The attribut as string</param>
      /// <returns>an int for value</returns>
    int GetAttributeInt(XPathNavigator node, string attribut);

    /// <summary>
    /// try to get the attribute value of <paramref name="node"/> from attribute <paramref name="attribut"/> as int.
    /// </summary>
    /// <param name="node">The node.</param>
    /// <param name="attribut">The attribut name.</param>
    /// <param name="value">The attribut value if found (value will be set to int.minvalue if cast fails).</param>
    /// <returns>true if found, false if not - if cast failed anyway true is returned</returns>
    bool TryGetAttributeInt(XPathNavigator node, string attribut, out int value);
      /// <summary>
      /// Get Values of XmlAttributes into a string
      /// </summary>
      /// <param name="node">The node.</param>
      /// <param name="attribut">The attribut as string</param>
      /// <returns>attribut of node as string</returns>
    string GetAttributeString(XPathNavigator node, string attribut);

      /// <summary>
      /// Get the Version stored as Attribute of the XmlDocument
      /// </summary>
      /// <param name="doc">The doc.</param>
      /// <returns></returns>
    Version GetVersionFromXml(XPathNavigator doc);

      /// <summary>
      /// Gets the attribute nullable bool.
      /// </summary>
      /// <param name="node">The node.</param>
      /// <param name="attribut">The attribut.</param>
      /// <returns></returns>
    bool? GetAttributeNullableBool(XPathNavigator node, string attribut);

      /// <summary>
      /// Gets all attribute of a node.
      /// </summary>
      /// <param name="navi">The navi.</param>
      /// <returns></returns>
    IDictionary<string, object> GetAllAttributesFromNode(XPathNavigator navi);

      /// <summary>
      /// Creates an Symbol with attributes.
      /// </summary>
      /// <param name="navi">The navi.</param>
      /// <param name="symbolName">Name of the symbol.</param>
      /// <param name="attributes">The attributes.</param>
    void CreateSymbolWithAttributes(XPathNavigator navi, string symbolName, IDictionary<string, object> attributes);

      /// <summary>
      /// Determines whether [is attribute existing] [the specified node].
      /// </summary>
      /// <param name="node">The node.</param>
      /// <param name="attribut">The attribut.</param>
      /// <returns></returns>
    bool IsAttributeExisting(XPathNavigator node, string attribut);

      /// <summary>
      /// Try set value at specific attribut of node.
      /// </summary>
      /// <param name="node">The node.</param>
      /// <param name="attribut">The attribut.</param>
      /// <param name="value">The value.</param>
      /// <returns>true if set successfull.</returns>
    bool TrySetValueAtAttribut(XPathNavigator node, string attribut, object value);

    /// <summary>
    /// set value at specific attribut of node.
    /// </summary>
    /// <param name="node">The node.</param>
    /// <param name="attribut">The attribut.</param>
    /// <param name="value">The value.</param>
    /// <param name="createAttribute">if true new attribute is created with given name and value- if false passed value is set at existing attribute (default value)</param>
    /// <returns>true if set successfull.</returns>
    void SetValueAtAttribut(XPathNavigator node, string attribut, object value, bool createAttribute = false);
 
      /// <summary>
    /// Gets the node depth of given node as int.
    /// </summary>
    /// <param name="node">The node.</param>
    /// <returns></returns>
    int GetPathDepth(XPathNavigator node);

    /// <summary>
    /// Determines whether [is sym va var elem node] [the specified node].
    /// </summary>
    /// <param name="node">The node.</param>
    /// <returns></returns>
    bool IsSymVaVarElemNode(XPathNavigator node);

    /// <summary>
    /// Navigates to last child.
    /// </summary>
    /// <param name="node">The node.</param>
    /// <returns></returns>
    XPathNavigator NavigateToLastChild(XPathNavigator node);

    /// <summary>
    /// Moves to next relevant node
    /// </summary>
    /// <param name="navi">The navi.</param>
    /// <returns></returns>
    bool MoveToNextRelevantNode(XPathNavigator navi);

    /// <summary>
    /// Fills the sym id list helper. fills symID as key with corresponding uIDs as value
    /// </summary>
    /// <param name="navigatorDoc">The navigator document.</param>
    /// <returns></returns>
    IDictionary<int, System.Collections.Generic.IList<int>> FillSymIdUidList(XPathNavigator navigatorDoc);
    
    /// <summary>
    /// Tries to get the parents symbol id via tree navigation
    /// </summary>
    /// <param name="navi">The navi.</param>
    /// <returns></returns>
    int GetParentSymIDViaTree(XPathNavigator navi);

    /// <summary>
    /// Tries to get the list of first level indices from the children of the XPathNavigator navi. 
    /// </summary>
    /// <param name="navi">The navi.</param>
    /// <param name="symIdIndices">The sym id indices.</param>
    /// <returns>true if method returns only indices that are of type literal-constant or are true expressions where the consts are replaced by the literal-constant</returns>
    bool TryGetSingleConstIndicesSymIdsFromXML(XPathNavigator navi, IList<int> symIdIndices);

    /// <summary>
    /// Gets the reference id from sym id.
    /// </summary>
    /// <param name="navi">The navi.</param>
    /// <param name="symId">The sym id.</param>
    /// <returns></returns>
    int GetRefIdfromSymId(XPathNavigator navi, int symId);

    /// <summary>
    /// Determines the access kind in a XPath document element
    /// </summary>
    /// <param name="navi">The XPath navigator at current XPath document element.</param>
    /// <param name="identManager">Used identmanager.</param>
    /// <returns> CrossRefAccessKind</returns>
    CrossRefAccessKind DetermineAccessKind(XPathNavigator navi, IIdentManager identManager = null);
  }
}
