namespace Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts
{
  /// <summary>
  /// Interface for a driver instance, which provides access to the module.
  /// </summary>
  /// <typeparam name="T">The module type</typeparam>
  public interface IDriverConceptInstance<out T> : IDriverConceptInstance
    where T : class, IDriverConceptModule
  {
    /// <summary>
    /// Gets a value indicating whether this instance is connected to a module.
    /// </summary>
    bool HasModule { get; }

    /// <summary>
    /// Module connected with this instance.
    /// </summary>
    T Module { get; }
  }
}
