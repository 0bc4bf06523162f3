namespace Siemens.Welrator.Safety.Interface.FOM.Supplements
{
  /// <summary>
  /// Represents S-Supplements for F-Objects with type <typeparamref name="TFObject" />.
  /// </summary>
  /// <typeparam name="TFObject">The type of the failsafe object.</typeparam>
  public interface IFSupplementObject<TFObject> : IFSupplementObject
    where TFObject : IFObject
  {
    /// <summary>
    /// Gets the base object.
    /// </summary>
    new TFObject FObject { get; }
  }
}
