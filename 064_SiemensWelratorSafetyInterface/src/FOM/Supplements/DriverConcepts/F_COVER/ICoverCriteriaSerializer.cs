using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;

/// <summary>
/// Provides methods to serialize or deserialize <see cref="ICoverCriteria" /> to Xml.
/// </summary>
public interface ICoverCriteriaSerializer
{
  /// <summary>
  /// Serializes the given <see cref="ICoverCriteria" />.
  /// </summary>
  CoreXmlBlob Serialize(ICoverCriteria coverCriteria);

  /// <summary>
  /// Deserializes the given Xml data to <see cref="ICoverCriteria" />.
  /// </summary>
  ICoverCriteria Deserialize(CoreXmlBlob serializedCriteria);
}
