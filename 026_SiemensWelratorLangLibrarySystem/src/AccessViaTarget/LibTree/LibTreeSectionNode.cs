/*
 * Represents one section of the instruction tree. It keeps a display name, passes its
 * LibTreeSection value to the base class, and collects structure nodes through Add. When
 * CreateChildren runs, those nodes become child tree nodes and the collected list is released. A
 * section node reports fixed values: no icon, no GUI node, an empty sort key, no languages, and it
 * is always enabled.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL.AccessViaTarget.LibTree
{
  internal sealed class LibTreeSectionNode : LibTreeNodeBase, ILibTreeNode
  {
    internal LibInstructionTree Tree { get; }

    public override LibTreeNodeType Type => LibTreeNodeType.Section;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    MultiLanguageString ILibTreeNode.Name => m_Name;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    ImageResource ILibTreeNode.Icon => null;

    string ILibTreeNode.SortKey => string.Empty;
    /// <summary>
    /// The ILibTreeNode contract allows an empty Languages array but not null, so a fresh empty
    /// array is returned on each call.
    /// </summary>
    string[] ILibTreeNode.Languages => new string[0];

    public bool IsEnabled => true;
    public void Delete()
    {
      throw new NotImplementedException();
    }

    protected override IGuiNode GuiNode => null;
    private readonly string m_Name;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private List<IGuiStructureNode> m_Nodes;

    public LibTreeSectionNode(LibInstructionTree tree, string name, LibTreeSection section) : base(section)
    {
      m_Name = name;
      Tree = tree;
      // The list starts with room for 4 nodes and grows as Add is called.
      m_Nodes = new List<IGuiStructureNode>(4);
    }

    public override string ToString()
    {
      // Wraps the name in brackets, so a section named Basic prints as [Basic].
      return "[" + m_Name + "]";
    }

    /// <summary>
    /// Nodes must be added before CreateChildren runs, because that method sets m_Nodes to null.
    /// </summary>
    public void Add(IGuiStructureNode node)
    {
      if(node == null)
      {
        throw new ArgumentNullException(nameof(node));
      }
      m_Nodes.Add(node);
    }

    protected override IList<ILibTreeNode> CreateChildren()
    {
      // Passes no parent category and this node's tree, then keeps only the first item of the
      // returned tuple.
      var children = CreateChildren(m_Nodes, (LibTreeCategoryNode)null, Tree);
      m_Nodes = null;
      return children.Item1;
    }
  }
}
