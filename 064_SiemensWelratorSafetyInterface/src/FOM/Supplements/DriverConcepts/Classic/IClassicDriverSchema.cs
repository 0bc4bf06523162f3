using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.Classic;
 
/// <summary>
/// Represents a classic driver schema.
/// </summary>
/// <remarks>
/// New F-I/O drivers should use <see cref="IDriverConceptSchema"/> whereas classic drivers use <see cref="IClassicDriverSchema"/>.
/// </remarks>
public interface IClassicDriverSchema : IDriverConceptSchema<IClassicModule>
{
  /// <summary>
  /// The F-Driver instances using this schema to control a module.
  /// <remarks>
  /// In current implementation there will be at most one instance.
  /// </remarks>
  /// </summary> 
  IEnumerable<IClassicDriverInstance> Instances  { get; }
}
