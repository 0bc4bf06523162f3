/*
 * Describes one failsafe communication: its name, timeout, GUID and direction, an optional UDT,
 * its F-CPU, and optional links to a cover schema and a cover instance. Each optional link is
 * paired with a Has flag. The four cover members all carry the same three ReferenceValidRange
 * attributes, so editing one range leaves them out of step unless all four are changed alike.
 */
using System;
using System.ComponentModel;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;
using Siemens.Welrator.Safety.Interface.Utilities;

namespace Siemens.Welrator.Safety.Interface.FOM
{
  /// <summary>
  /// represents a Failsafe Communication
  /// </summary>
  [DigitalSignValidRange]
  public interface IFCommunication : IFObject, IEquatable<IFObject>, IRelatedFObjects, INotifyPropertyChanged
  {
    string CommunicationName { get; set; }

    int Timeout { get; set; }

    Guid CommunicationGuid { get; set; }

    [DigitalSignValidRange(MinimumVersion = 1_00_04_00)]
    Direction Direction { get; set; }
    bool HasUdt { get; }

    IUdt Udt { get; }

    string UdtName { get; set; }

    [KeyClassified(ProtectionCategory.Link)]
    [DigitalSignValidRange(MinimumVersion = 1_01_06)]
    IFCpu FCpu { get; }

    [ReferenceValidRange(2, 1_01_06)]
    [ReferenceValidRange(1,2,1,18)] 
    [ReferenceValidRange(1,2,11,0, InclusiveMaximumVersion = true)]
    bool HasCommunicationCoverSchema { get; }

    [ReferenceValidRange(2, 1_01_06)]
    [ReferenceValidRange(1,2,1,18)] 
    [ReferenceValidRange(1,2,11,0, InclusiveMaximumVersion = true)]
    bool HasCommunicationCoverInstance { get; }

    [ReferenceValidRange(2, 1_01_06)]
    [ReferenceValidRange(1,2,1,18)] 
    [ReferenceValidRange(1,2,11,0, InclusiveMaximumVersion = true)]
    [KeyClassified(ProtectionCategory.Link)]
    ICommunicationCoverInstance Instance { get; }

    [ReferenceValidRange(2, 1_01_06)]
    [ReferenceValidRange(1,2,1,18)] 
    [ReferenceValidRange(1,2,11,0, InclusiveMaximumVersion = true)]
    [KeyClassified(ProtectionCategory.Link)]
    ICommunicationCoverSchema Schema { get; }

    /// <summary>
    /// This flag has a single platform-2 range of its own rather than the three ranges shared by
    /// the cover members above it.
    /// </summary>
    [ReferenceValidRange(2, 1_02_00)]
    bool HasUserDefinedPassValuesSet { get; }
  }
}
