using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL.AccessViaTarget.LibTree
{
  /// <summary>
  /// Category node of the instruction tree: it groups the nodes of one category below a section
  /// (<see cref="LibTreeSectionNode"/>) or below its parent category. Categories have no name of
  /// their own; their languages are those of their children.
  /// </summary>
  internal sealed class LibTreeCategoryNode : LibTreeNodeBase, ILibTreeNode
  {
    private readonly IList<ILibTreeNode> m_Nodes;

    public LibTreeCategoryNode(LibTreeCategoryNode parent, LibTreeSection section, IList<ILibTreeNode> nodes) : base(section)
    {
      Parent = parent;
      m_Nodes = nodes ?? throw new ArgumentNullException(nameof(nodes));
    }

    /// <summary>The category this one stands in, or null below a section.</summary>
    public LibTreeCategoryNode Parent { get; }

    public override LibTreeNodeType Type => LibTreeNodeType.Category;

    MultiLanguageString ILibTreeNode.Name => null;

    ImageResource ILibTreeNode.Icon => null;

    string ILibTreeNode.SortKey => string.Empty;

    string[] ILibTreeNode.Languages => m_Nodes.SelectMany(node => node.Languages).Distinct().ToArray();

    public bool IsEnabled => true;

    public void Delete()
    {
      // Like section nodes, categories are not deleted.
      throw new NotImplementedException();
    }

    protected override IGuiNode GuiNode => null;

    protected override IList<ILibTreeNode> CreateChildren()
    {
      return m_Nodes;
    }
  }
}
