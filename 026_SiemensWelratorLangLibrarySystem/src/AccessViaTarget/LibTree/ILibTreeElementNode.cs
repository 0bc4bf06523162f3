using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL.AccessViaTarget.LibTree
{
  /// <summary>
  /// Base interface for Element or Instruction Nodes, provides common properties.  
  /// </summary>
  public interface ILibTreeElementNode
  {
    /// <summary>
    /// Latest version of the element this node stands for.
    /// </summary>
    LibElementVersion LatestElementVersion { get; }
  }
}
