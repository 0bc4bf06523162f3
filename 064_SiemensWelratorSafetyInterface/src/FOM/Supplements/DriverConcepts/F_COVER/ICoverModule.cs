using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER
{
  /// <summary>
  /// Represents a module of type F_Cover.
  /// </summary>
  public interface ICoverModule : ICoverHardwareEntity, IDriverConceptModule
  {
    /// <summary>
    /// Included channels
    /// </summary>
    IEnumerable<ICoverChannel> Channels { get; }

    /// <summary>
    /// Module ProfisafePDULength value out of the parametrization
    /// </summary>
    int ModulePDULength(Direction direction);

    /// <summary>
    /// Checks if the module is technically capable of supporting the xP123 profisafe version
    /// independetly of versions activated in FCPU
    /// </summary>
    bool IsXp123Module { get; }

    /// <summary>
    /// Checks if the module is technically capable of supporting the BaseId profisafe addition
    /// </summary>
    bool IsBaseIdSupported { get; }

    /// <summary>
    /// The driver schema, which is visible to input or output programming tools.
    /// </summary>
    IDriverCoverSchema UserRelevantSchema { get; }

    /// <summary>
    /// Finds the driver schema, which is visible to input or output programming tools.
    /// </summary>
    /// <param name="userRelevantSchema">The find driver schema, which is visible to input or output programming tools.</param>
    /// <returns><c>true</c> if a driver schema is found, <c>false</c> otherwise.</returns>
    bool TryGetUserRelevantSchema(out IDriverCoverSchema userRelevantSchema);

    /// <summary>
    /// The driver instance, which is visible to input or output programming tools.
    /// </summary>
    IDriverCoverInstance UserRelevantInstance { get; }

    /// <summary>
    /// Is a shadow schema compiled that is relevant for p_stat only calls for example.
    /// </summary>
    bool HasShadowSchema { get; }

    /// <summary>
    /// The driver schema, which can be used to access p_stat and sys_stat.
    /// </summary>
    IDriverCoverSchema ShadowSchema { get; }
    /// <summary>
    /// Should be used in preference for the ShadowSchema property.
    /// </summary>
    bool TryGetShadowSchema(out IDriverCoverSchema shadowSchema);

    /// <summary>
    /// Is a shadow instance compiled that is relevant for p_stat only calls for example.
    /// </summary>
    bool HasShadowInstance { get; }
    /// <summary>
    /// The driver instance, which can be used to access p_stat and sys_stat.
    /// </summary>
    IDriverCoverInstance ShadowInstance { get; }
    /// <summary>
    /// Should be used in preference for the ShadowInstance property.
    /// </summary>
    bool TryGetShadowInstance(out IDriverCoverInstance shadowCoverInstance);

    /// <summary>
    /// The cover criteria of this cover module that is relevant for user input or output.
    /// </summary>
    ICoverCriteria UserRelevantCriteria { get; }

    /// <summary>
    /// Is a shadow user cover criteria compiled that a.e. the capabilities of the shadow driver instance to use.
    /// </summary>
    bool HasShadowUserCriteria { get; }

    /// <summary>
    /// The cover criteria of this cover module that a.e. the capabilities of the shadow driver instance to use.
    /// </summary>
    ICoverCriteria ShadowCriteria { get; }

    /// <summary>
    /// The <see cref="F_Cover.IDriverCoverInstance">cover instance</see> for this module.
    /// </summary>
    IEnumerable<IDriverCoverInstance> Instances { get; }

    /// <summary>
    /// The available driver cover schemas.
    /// </summary>
    IEnumerable<IDriverCoverSchema> CoverSchemata { get; }

    /// <summary>
    /// The <see cref="F_Cover.IModuleDriverSchema">generic module driver schemas</see> used by these cover schema.
    /// </summary>
    IEnumerable<IModuleDriverSchema> ModuleSchemata { get; }

    /// <summary>
    /// Tries to return the supported configurations that this cover module can be used with.
    /// </summary> 
    IEnumerable<ICoverCriteria> CoverCriterias { get; }

    /// <summary>
    /// All schemas involved any time in generating any driver cover for this module.
    /// </summary>
    IEnumerable<IDriverConceptSchema<ICoverModule>> AllSchemata { get; }

    /// <summary>
    /// All schemas to be used inside a driver cover, not containing the schemas for input or output used steering mechanism, i.e. the <see cref="F_Cover.IDriverCoverSchema.Schema" />.
    /// </summary>
    IEnumerable<IDriverConceptSchema<ICoverModule>> InnerSchemata { get; }

    /// <summary>
    /// The f-cpu to which the cover module belongs
    /// </summary>
    IFCpu FCpu { get; }

    /// <summary>
    /// The Supplement of the F-Cpu that holds all CoverSchemes for the Module, and by extension the Cover Instances.
    /// </summary>
    ICoverFCpu CoverFCpu { get; }

    /// <summary>
    /// Gets the cover criteria that this module is conform to in a certain direction.
    /// </summary>
    ICoverCriteria GetCoverCriteriaFor(Direction direction);

    /// <summary>
    /// Gets the cover instance to control the module for data going in a certain direction.
    /// </summary>
    IDriverCoverInstance GetDriverCoverInstanceFor(Direction direction);

    /// <summary>
    /// Provides information whether the cover module is supported by the given version.
    /// </summary>
    /// <param name="safetySystemVersion">SafetySystemVersion e.g. R210X</param>
    /// <returns>
    /// <c>true</c> if supported otherwise <c>false</c>.
    /// </returns>
    bool IsSupportedBySafetySystemVersion(string safetySystemVersion);

    /// <summary>
    /// Provides information whether the cover module is supported by the given version with new channel structure.
    /// </summary>
    /// <param name="safetySystemVersion">SafetySystemVersion e.g. R210X</param>
    /// <returns>
    /// <c>true</c> if supported otherwise <c>false</c>.
    /// </returns>
    bool IsChannelStructureSupported(string safetySystemVersion);

    /// <summary>
    /// Returns whether at least one of the driver schemas contains a <see cref="IQualifierConvertSchema"/>.
    /// </summary>
    /// <param name="qAnalogConvertSchema"></param>
    /// <returns>Whether at least one of the driver schemas contains a QAnalogConvert schema.</returns>
    bool TryGetQAnalogConvertSchema(out IQualifierConvertSchema qAnalogConvertSchema);
  }
}
