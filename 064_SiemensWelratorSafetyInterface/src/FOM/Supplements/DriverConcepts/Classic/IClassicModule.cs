namespace Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.Classic;

/// <summary>
/// Module used by a <see cref="IClassicDriverInstance" />.
/// </summary>
public interface IClassicModule : IDriverConceptModule
{
  /// <summary>
  /// Gets a value indicating whether this <see cref="IClassicModule" /> has a <see cref="IClassicDriverSchema" />.
  /// </summary> 
  bool HasDriverSchema { get; }

  /// <summary>
  /// Gets the associated driver schema, which is visible to input or output programming tools.
  /// </summary> 
  IClassicDriverSchema DriverSchema { get; }
}
