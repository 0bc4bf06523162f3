namespace Siemens.Welrator.Safety.Interface.FOM.Supplements
{
  /// <summary>
  /// Base interface for a failsafe supplements object.
  /// </summary>
  public interface IFSupplementObject : IFObject
  {
    /// <summary> 
    /// Gets the base object. 
    /// </summary> 
    IFObject FObject { get; }
  }
}
