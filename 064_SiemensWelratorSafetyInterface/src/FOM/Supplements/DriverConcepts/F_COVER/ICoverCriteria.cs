using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER
{
  /// <summary>
  /// Mutable description of criteria to choose a cover schema.
  /// </summary>
  public interface ICoverCriteria : IEquatable<ICoverCriteria>
  {
    /// <summary>
    /// The additional value needed by different cover schemata.
    /// E.g. a SinglePassivation will provide a value of 1 in this property.
    /// </summary>
    uint AdditionalValue { get; }

    /// <summary>
    /// Whether module pass-out pins are required.
    /// </summary>
    bool ChannelGranularPassivation { get; }

    /// <summary>
    /// Number of Bool8 channels which need to be controlled by the drivers covered
    /// </summary>
    uint CountBool8 { get; }

    /// <summary>
    /// Number of Composite channels which need to be controlled by the drivers covered
    /// </summary>
    uint CountComposite { get; }

    /// <summary>
    /// Number of DInt channels which need to be controlled by the drivers covered
    /// </summary>
    uint CountDint { get; }

    /// <summary>
    /// Number of Int channels which need to be controlled by the drivers covered
    /// </summary>
    uint CountInt { get; }

    /// <summary>
    /// Number of Real channels which need to be controlled by the drivers covered
    /// </summary>
    uint CountReal { get; }

    /// <summary>
    /// Number of U8U8 channels which need to be controlled by the drivers covered. Like the other
    /// Count properties, this is one of the criteria used to choose a cover schema. Since
    /// ICoverCriteria is IEquatable, two criteria that differ only in this count count as
    /// different, so a cover schema made for one does not match the other.
    /// </summary>
    uint CountU8U8 { get; }

    /// <summary>
    /// Additional versioning inside revisions in version 4.1
    /// </summary>
    ushort CoverCriteriaVersion { get; }

    /// <summary>
    /// Whether the Cover is relevant to a bidirectional check for communication between PLC instances.
    /// </summary>
    bool IsInOut { get; }

    /// <summary>
    /// How the modules are driven by the code block.
    /// </summary>
    ProfisafeMode PsMode { get; }

    /// <summary>
    /// Whether requirements for redundant wiring, inputs and outputs on a channel need to be met.
    /// </summary>
    bool RioMode { get; }

    /// <summary>
    /// Whether Siemens only defined Qualifiers need to be supported.
    /// </summary>
    bool SiemensQualifier { get; }

    /// <summary>
    /// Direction (o/i) for input or output channels.
    /// </summary>
    Direction Direction { get; }

    /// <summary>
    /// Gets all channel criterias for this cover criteria.
    /// </summary>
    IEnumerable<ICoverChannelCriteria> GetAllCoverChannelCriterias();
  }
}
