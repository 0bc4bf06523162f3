using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;

/// <summary>
/// The Interface for the Persistance of Cover Criteria.
/// </summary>
public interface ICoverCriteriaPersistence
{
  /// <summary>
  /// Loads the Cover Criteria from a Block.
  /// </summary>
  /// <param name="fBlock">The Failsafe Block from which to load the Criteria.</param>
  /// <returns>The Cover Criteria that where loaded from the Block.</returns>
  ICoverCriteria Load(IFBlock fBlock);

  /// <summary>
  /// Saves the Cover Criteria to a Block.
  /// </summary>
  /// <param name="coverCriteria">The Cover Criteria to save.</param>
  /// <param name="fBlock">The Failsafe Block to which the Criteria should be saved.</param>
  void Save(ICoverCriteria coverCriteria, IFBlock fBlock);
}
