namespace Siemens.Welrator.Safety.Interface.FOM.Supplements
{
  /// <summary>
  /// Interface is used to register a builder for a f-object (builder pattern)
  /// </summary>
  /// <typeparam name="TBaseObject">The base object of the f-object</typeparam>
  public interface IFObjectBuilder<TBaseObject>
  {
    /// <summary>
    /// Builds a f Object corresponding to the given base object
    /// </summary>
    /// <param name="baseObject">The base object</param>
    /// <returns>The f-obect</returns>
    IFObject Build(TBaseObject baseObject);

    /// <summary>
    /// Determines whether the given base object can be handled by the current builder
    /// </summary>
    /// <param name="obj">The base object</param>
    /// <returns>True when the given object can be handled by the current builder, false othrwise</returns>    
    bool CanHandle(TBaseObject obj);
  }
}
