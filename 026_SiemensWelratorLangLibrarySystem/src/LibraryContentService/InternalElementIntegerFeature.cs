namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL.LibraryContentService
{
  /// ***************************************************************************
  /// 
  /// <summary>
  /// Represents the information about an integer feature.
  /// </summary>
  /// 
  /// ***************************************************************************
  internal sealed class InternalElementIntegerFeature
  {
    /// ***************************************************************************
    /// <summary>
    /// Constructor for a new instance of InternalElementIntegerFeature.
    /// </summary>
    /// <param name="relation">the relation of the feature</param>
    /// <param name="value">the value of the feature</param>
    /// ***************************************************************************
    public InternalElementIntegerFeature(string relation, int value)
    {
      // The feature cannot change after construction; a different relation or value needs a new
      // instance.
      Relation = relation;
      Value = value;
    }

    /// ***************************************************************************
    /// <summary>
    /// Gets the relation of the current value.
    /// </summary>
    /// ***************************************************************************
    public string Relation { get; }

    /// ***************************************************************************
    /// <summary>
    /// Gets the current value.
    /// </summary>
    /// ***************************************************************************
    public int Value { get; }
  }
}
