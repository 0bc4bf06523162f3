using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER.Implementation;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER
{
  /// <summary>
  /// Interface to make resolving different pieces out of the driver cover work easier.
  /// </summary>
  public interface IDriverCoverResolve
  {
    /// <summary>
    /// Tries to resolve an embedded generic driver schema from a driver cover.
    /// </summary> 
    /// <param name="schemaType">
    /// Identification criteria which generic schema to resolve.
    /// </param>
    /// <param name="moduleDriverSchema">
    /// Containter object for the generic schema if found.
    /// </param>
    /// <returns>
    ///   <c>true</c> if the correct generic module driver schema could be resolved.
    /// </returns>
    bool TryGetModuleDriverSchema(SchemaType schemaType, out IModuleDriverSchema moduleDriverSchema);

    /// <summary>
    /// Tries to resolve an embedded generic driver schema from a block interface object.
    /// </summary>
    /// <param name="schemaType">
    /// Identification criteria which generic schema to resolve.
    /// </param>
    /// <returns>
    ///   <c>true</c> if the correct generic module driver schema could be resolved.
    /// </returns>
    bool TryGetModuleDriverSchemaFromBlockInterface(SchemaType schemaType,
      out IModuleDriverSchema moduleDriverSchema);

    /// <summary>
    /// Tries to resolve an embedded generic driver instance from a driver cover object.
    /// </summary> 
    /// <param name="schemaType">
    /// Identification criteria which generic schema belongs with the searched instance.
    /// </param>
    /// <returns>
    ///   <c>true</c> if the correct generic module driver instance could be resolved.
    /// </returns>
    bool TryGetModuleDriverInstance(SchemaType schemaType, out ICompileInterfaceMember driverInstance);

    /// <summary>
    /// Resolves an embedded generic driver instance from a driver cover object.
    /// </summary> 
    /// <param name="schemaType">
    /// Identification criteria which generic schema belongs with the DriverCover.
    /// </param>
    /// <returns>
    /// The requested generic module driver instance.
    /// </returns>
    /// <exception cref="FException">
    /// If module driver instance could not be resolved.
    /// </exception>
    ICompileInterfaceMember GetModuleDriverInstance(SchemaType schemaType);

    /// <summary>
    /// Gets the all driver instances.
    /// </summary>
    IEnumerable<ICompileInterfaceMember> GetAllDriverInstances();

    /// <summary>
    /// Gets the embedded channel driver instances of a driver cover object
    /// together with their channel criteria.
    /// </summary>
    /// <returns>
    /// Pairs of channel criteria and channel driver instance.
    /// </returns>
    IEnumerable<Tuple<ICoverChannelCriteria, ICompileInterfaceMember>> GetChannelDriverInstances();
  }
}
