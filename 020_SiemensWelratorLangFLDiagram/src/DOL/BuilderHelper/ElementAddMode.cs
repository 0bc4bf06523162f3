namespace Siemens.Welrator.Lang.FLDiagram.DOL.BuilderHelper
{
  /// <summary>
  /// Where a new element goes relative to the elements already in the net.
  /// </summary>
  public enum ElementAddMode
  {
    /// <summary>
    /// the element is appended to the elements existing in the net
    /// </summary>
    Append,

    /// <summary>
    /// the element is prepended to the elements existing in the net
    /// </summary>
    Prepend,

    /// <summary>
    /// the element is inserted into the net
    /// </summary>
    Insert,
  }
}
