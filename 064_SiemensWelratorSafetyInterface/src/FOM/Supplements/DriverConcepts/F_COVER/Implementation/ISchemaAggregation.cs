using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER.Implementation;

/// <summary>
///   Extracts schema aggregation logic away from (driver cover) modules.
/// </summary>
internal interface ISchemaAggregation
{
  /// <summary>
  ///   Returns all channels contained in all callers (etc.) of a given function block core, which is formed by a library
  ///   package / cov* function block.
  /// </summary>
  /// <remarks>
  ///   Generic method to support all different cover schema types.
  /// </remarks>
  /// <param name="functionBlockCore"> COV0001 etc. core object. </param>
  /// <returns> Collection of channels. </returns>
  IEnumerable<ICoverChannel> GetChannels(ICoreObject functionBlockCore);

  /// <summary>
  ///   Returns all instances used in all callers (etc.) of a given function block, which is formed by a library package /
  ///   cov* function block.
  /// </summary>
  /// <remarks>
  ///   Generic method to support all different cover schema types.
  /// </remarks>
  /// <param name="functionBlock"> COV0001 etc. function block. </param>
  /// <returns> Collection of instances. </returns>
  IEnumerable<IDriverConceptInstance<ICoverModule>> GetInstances(IFFunctionBlock functionBlock);
}
