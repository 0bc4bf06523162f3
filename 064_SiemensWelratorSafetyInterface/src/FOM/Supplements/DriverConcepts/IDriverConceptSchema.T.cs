using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.F_Cover;

namespace Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts;

/// <summary>
/// Interface fir driver concept schema.
/// </summary>
public interface IDriverConceptSchema<out TModule> : IDriverConceptSchema
  where TModule : class, IDriverConceptModule
{
  /// <summary>
  /// Returns the failsafe modules using the driver concept schema to give access to the control (e.g. coversodules)
  /// </summary>
  new IEnumerable<TModule> Modules { get; }

  /// <summary>
  /// The failsafe instances using the driver concept schema to control the modules (e.g. cover instances)
  /// </summary>
  IEnumerable<IDriverConceptInstance<TModule>> Instances { get; }
}
