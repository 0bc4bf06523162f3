using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER
{
  /// <summary>
  /// A driver schema with a list of channels
  /// </summary>
  public interface IChannelAssignedDriverSchema : IDriverConceptSchema<ICoverModule>
  {
    /// <summary>
    /// The channels defined by the driver schema
    /// </summary>
    IEnumerable<ICoverChannel> Channels { get; }
  }
}
