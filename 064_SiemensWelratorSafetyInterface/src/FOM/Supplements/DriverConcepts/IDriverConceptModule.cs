namespace Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts;

/// <summary>
/// Interface for draiver concept module, which is connected to a IModule.
/// </summary>
public interface IDriverConceptModule : IFSupplementObject
{
  /// <summary>
  /// The ddriver concept module has a basic <see cref="IModule"/>
  /// </summary>
  /// <remarks>i.e. for a driver cover this is the <see cref="ICoverModule"/></remarks>
  IFModule Module { get; }

  /// <summary>
  /// Returns whether the module has a <see cref="IDriverConceptSchema"/> that is visible to input or output programming tools.
  /// </summary>
  bool HasUserRelevantSchema { get; }

  /// <summary>
  /// The driver concept schema that is visible to input or output programming tools.
  /// </summary>
  IDriverConceptSchema UserRelevantSchema { get; }

  /// <summary>
  /// Returns whether the module has a <see cref="IDriverConceptInstance"/> that is visible to input or output programming tools.
  /// </summary>
  bool HasUserRelevantInstance { get; }

  /// <summary>
  /// The driver concept instance that is visible to input or output programming tools.
  /// </summary>
  IDriverConceptInstance UserRelevantInstance { get; }
}
