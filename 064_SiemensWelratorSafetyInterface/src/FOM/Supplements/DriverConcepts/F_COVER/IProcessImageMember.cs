namespace Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER
{
  /// <summary>
  /// A Process Image member for a certain sub channel
  /// </summary>
  public interface IProcessImageMember
  {
    /// <summary>
    /// Gets the number of the sub channel for the Process Image member
    /// </summary>
    uint SubChannel { get; }

    /// <summary>
    /// Gets a string representation of the value being used for the Process Image member
    /// </summary>
    string UsedValue { get; }
  }
}
