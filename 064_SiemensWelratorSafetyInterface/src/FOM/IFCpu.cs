/*
 * Describes an F-CPU as the failsafe layer sees it: its failsafe program, F-modules and
 * F-communications, program settings, and a set of expected and actual hardware, functional and
 * communication signatures. It also reports clock memory, local data limits and F-base-ID state,
 * and raises CpuExchanged. Every expected signature is read-only through this interface, while all
 * actual values except HWCCActual can also be set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.FOM.Common;
using Siemens.Welrator.Safety.Interface.FOM.SafetyDiversity;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;
using Siemens.Welrator.Safety.Interface.Utilities;

namespace Siemens.Welrator.Safety.Interface.FOM
{
  /// <summary>
  /// Represents an F-CPU with F-Modules and F-Communications
  /// </summary>
  public interface IFCpu : IUnspecificCpu, ICpuBase, IProgrammableDevice, IFObject, IEquatable<IFObject>, IRelatedFObjects, INotifyPropertyChanged, IHasAdditionalCoreObjects
  {
    /// <summary>
    /// Gets the FailsafeProgram.
    /// </summary>
    /// <value>The FailsafeProgram.</value>
    IFProgram FailsafeProgram { get; }

    /// <summary>
    /// Gets the FModules.
    /// </summary>
    /// <value>The FModules.</value>
    IEnumerable<IFModule> FModules { get; }

    IEnumerable<IFCommunication> FCommunications { get; }

    /// <summary>
    /// Returns information about the diverse module bit addresses of the failsafe program if existing.
    /// </summary>
    /// <returns>Returns null, if diverse IOs are not enabled for the F-CPU.</returns>
    IDiverseModuleBitAddresses DetermineDiverseModuleBitAddresses();

    IFProgramSettings FProgramSettings { get; }
    /// <summary>
    /// Pairs with FProgramSettings above and tells whether settings exist for this CPU.
    /// </summary>
    bool HasFProgramSettings { get; }

    [DigitalSignValidRange(MinimumVersion = 1_00_04_00)]
    [KeyClassified(ProtectionCategory.Object)]
    ICustomerSpecificSettings CustomerSpecificSettingsStorage { get; }

    uint SystemHardwareSignatureExpected { get; }

    uint SafetyHardwareSignatureExpected { get; }

    uint SystemHardwareSignatureActual { get; set; }

    uint FHwcnShsContributionConstant { get; }

    uint HWCCExpected { get; }

    uint HWCCActual { get; }

    bool IsClockMemoryEnabled { get; }

    /// <summary>
    /// Read together with IsClockMemoryEnabled, since the byte number alone does not say whether
    /// clock memory is switched on.
    /// </summary>
    uint ClockMemoryByte { get; }

    /// <summary>
    /// The total limit is a long while the per-block limit is a uint, so comparing the two widens
    /// the uint to long.
    /// </summary>
    long MaxTotalLocalData { get; }

    uint MaxLocalDataPerBlock { get; }

    bool GetTransitiveHasChangedDuringMergeStateAndReset();

    uint FunctionalHardwareSignatureExpected { get; }

    uint FunctionalHardwareSignatureActual { get; set; }

    uint FunctionalSoftwareSignatureActual { get; set; }

    uint CommunicationAddressSignature { get; set; }

    [ReferenceValidRange(2, 1_00_03_00)]
    [ReferenceValidRange(1, 2, 1, 18)]
    [ReferenceValidRange(1, 2, 11, 0, true)]
    [KeyClassified(ProtectionCategory.Object)]
    [DigitalSignValidRange]
    bool IsConsistentUploadSupported { get; }

    [DigitalSignValidRange]
    bool HasFBaseId { get; }

    [DigitalSignValidRange]
    long FBaseId { get; }

    [DigitalSignValidRange]
    bool IsFBaseIdManualAssigned { get; }

    [DigitalSignValidRange]
    bool IsFBaseIdTransferDelayed { get; }

    [DigitalSignValidRange]
    bool IsBaseIdSupported { get; }

    [DigitalSignValidRange]
    bool IsCreatedByConsistentUpload { get; set; }

    event EventHandler CpuExchanged;

    ICoverFCpu GetDriverConceptCpu();

    DateTime LastUpgradeDateTime { get; set; }

    string AddressScope { get; }
  }
}
