using System.Collections;
using System.Collections.Generic;
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL.AccessViaTarget.LibTree
{
  /// <summary>
  /// Base of the nodes of the instruction tree (e.g. <see cref="LibTreeSectionNode"/>): the section a node
  /// belongs to, and its children, which the derived node creates once, on first request. The instruction
  /// properties of <see cref="ILibTreeNode"/> are only for instruction nodes; here they are empty.
  /// </summary>
  internal abstract class LibTreeNodeBase : ILibTreeNodeBase
  {
    private IList<ILibTreeNode> m_Children;

    protected LibTreeNodeBase(LibTreeSection section)
    {
      Section = section;
    }

    /// <summary>The section of the node.</summary>
    public LibTreeSection Section { get; }

    public abstract LibTreeNodeType Type { get; }

    /// <summary>The node of the library tree this node shows, or null.</summary>
    protected abstract IGuiNode GuiNode { get; }

    public ILibTreeNode this[int index] => Children[index];

    public int Count => Children.Count;

    public List<LibElementVersion> Versions => null;

    public LibElementVersion DisplayedVersion => default(LibElementVersion);

    public PlcLibraryId LibraryId => default(PlcLibraryId);

    public PlcLibElementVersionId VersionId => default(PlcLibElementVersionId);

    public string NameResourceId => null;

    public string DescriptionResourceId => null;

    public string IconResourceId => null;

    /// <summary>Creates the child nodes; called once, on first request.</summary>
    protected abstract IList<ILibTreeNode> CreateChildren();

    private IList<ILibTreeNode> Children => m_Children ?? (m_Children = CreateChildren() ?? new List<ILibTreeNode>());

    public IEnumerator<ILibTreeNode> GetEnumerator()
    {
      return Children.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return GetEnumerator();
    }
  }
}
