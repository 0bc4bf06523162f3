namespace Siemens.Welrator.Lang.FLDiagram.DOL.CalcCompiler.Nodes
{
  /// <summary>
  /// Defines a location to insert a Gate in either above or below the current node.
  /// </summary>
  internal enum InsertPos
  {
    /// <summary>
    /// Undefined position in tree
    /// </summary>
    Undef,

    /// <summary>
    /// Insert a Gate above the current node
    /// </summary>
    Above,

    /// <summary>
    /// Insert a Gate below the current node
    /// </summary>
    Below
  }
}
