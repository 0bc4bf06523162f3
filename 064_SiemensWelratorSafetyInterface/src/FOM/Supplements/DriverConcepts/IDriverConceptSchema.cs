using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.F_Cover;

namespace Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts;

/// <summary>
/// Interface fir (un-generic) driver concept schema.
/// </summary>
public interface IDriverConceptSchema : ICoverConceptSchema
{
  /// <summary>
  /// Returns the failsafe modules using the driver concept schema to give access to the control (e.g. coversodules)
  /// </summary>
  IEnumerable<IFModule> Modules { get; }
}
