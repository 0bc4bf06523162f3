using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL.AccessViaTarget.LibTree
{
  /// <summary>
  /// base node interface, provides common properties of all nodes.
  /// </summary>
  public interface ILibTreeNodeBase : IEnumerable<ILibTreeNode>
  {
    /// <summary>
    /// node type
    /// </summary>
    LibTreeNodeType Type { get; }
    /// <summary>
    /// access child node
    /// </summary>
    ILibTreeNode this[int index] { get; }
    /// <summary>
    /// number of children
    /// </summary>
    int Count { get; }
  }

  /// <summary>
  /// Interface for Tree nodes that display the FB/FC/OB/DB instructions. Provides common properties.
  /// Instances are created by <see cref="VelvoTroLibInstructionTree"/> for a specfic PLC
  /// </summary>
  public interface ILibTreeNode : ILibTreeNodeBase
  {
    /// <summary>
    /// the section of the instruction or <see cref="LibTreeSection.None"/> 
    /// </summary>
    LibTreeSection Section { get; }
    /// <summary>
    /// Name for display in Instruction-Tree Nodes, or null for categories
    /// </summary>
    MultiLanguageString Name { get; }
    /// <summary>
    /// Icon for the instruction; can be null.
    /// </summary>
    ImageResource Icon { get; }
    /// <summary>
    /// The string to sort an instruction by; can be null then no sorting is performed
    /// </summary>
    string SortKey { get; }
    /// <summary>
    /// the languages of the node and its child nodes, array can be empty but not null
    /// </summary>
    string[] Languages { get; }
    
    /// <summary>
    /// Only for instruction nodes. Returns all versions of this instruction in the PLC.
    /// </summary>
    List<LibElementVersion> Versions { get; }
    /// <summary>
    /// Only for instruction nodes. Get the version that should be displayed in the editor. 
    /// Note: it is unrelated to the instruction that shall be created.
    /// </summary>
    LibElementVersion DisplayedVersion { get; }
    /// <summary>
    /// Only for instruction nodes. Get library identification e.g. for loading the help page.
    /// </summary>
    PlcLibraryId LibraryId { get; }
    /// <summary>
    /// Only for instruction nodes. Get version id to look up instruction e.g. for loading the help page.
    /// </summary>
    PlcLibElementVersionId VersionId { get; }

    /// <summary>
    /// For disabled library elements, instead of localized ID an explaining string is provided.
    /// </summary>
    string NameResourceId { get; }
    /// <summary>
    /// For disabled library elements, instead of localized ID an explaining string is provided.
    /// </summary>
    string DescriptionResourceId { get; }
    /// <summary>
    /// For disabled library elements, instead of localized ID an explaining string is provided.
    /// </summary>
    string IconResourceId { get; }
    /// <summary>
    /// If the library element is the newest available version and not yet multiple times in the libary.
    /// (can be false for any instructions of an older library, if its dependencies changed, etc.)
    /// </summary>
    bool IsEnabled { get; }

    /// <summary>
    /// Deletes an instruction from the current library.
    /// </summary>
    void Delete();
  }

  /// <summary>
  /// Node types of the instruction tree
  /// </summary>
  public enum LibTreeNodeType
  {
    /// <summary>
    /// unknown node type
    /// </summary>
    Undef = 0,
    /// <summary>
    /// type of root node
    /// </summary>
    Root,
    /// <summary>
    /// type of section nodes only instruction libraries have
    /// </summary>
    Section,
    /// <summary>
    /// type of folder nodes
    /// </summary>
    Folder,
    /// <summary>
    /// type of category nodes
    /// </summary>
    Category,
    /// <summary>
    /// type of nodes that represent an instruction with a specific version.
    /// </summary>
    Element
  }
}
