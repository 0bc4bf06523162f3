using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using System;

namespace Siemens.Welrator.PlcLanguages.VatService
{
  /// <summary>
  /// Raised with the index of the line inserted or deleted in an IVarLineCollection.
  /// </summary>
  public delegate void CollectionChangedEvent(object sender, int index);

  /// <summary>
  /// Raised after an IVarLineCollection has been cleared; it carries no index.
  /// </summary>
  public delegate void CollectionClearedEvent();

  /// <summary>
  /// Error argument for exception with interface IPLCounterMessage
  /// </summary>
  public enum CounterArgument
  {
    /// <summary>
    /// Reason codes for counter messages. The numbers are fixed so that callers can compare them as
    /// values, so do not renumber existing members. The groups are: force collisions and limit (1
    /// to 3), monitor errors (4 to 9), modify errors (10 to 15), force restrictions (16 to 28),
    /// modify on the F-system (29) and an invalid monitor operand (30).
    /// </summary>
    None = 0,

    // forces
    PartlyCollision = 1,
    /// <summary>
    /// Compared with PartlyCollision, this reports that the force request collides completely
    /// rather than partly.
    /// </summary>
    FullyCollision = 2,
    /// <summary>
    /// Reports that the force limit was reached.
    /// </summary>
    Limit = 3,

    // monitor errors
    MonitorRange = 4, // monitor address not in range
    /// <summary>
    /// Reports that the monitored operands contain blocks.
    /// </summary>
    MonitorBlocks = 5, // monitor contains blocks
    /// <summary>
    /// Reports that a monitored DBX address lies in the PQ range.
    /// </summary>
    MonitorPQ = 6, // monitor contains DBX in PQ-range
    /// <summary>
    /// Applies only in basic mode, and only to PIW addresses below 256.
    /// </summary>
    MonitorPIBasicMode = 7, // monitor contains PIW < 256 BasicMode
    /// <summary>
    /// Reports a struct in the InOut section of an instance DB.
    /// </summary>
    MonitorStructsInInOutSectionOfIDB = 8, // Struct in InOut from an IDB
    /// <summary>
    /// Reports a DB operand whose offset is invalid.
    /// </summary>
    MonitorOperandsWithInValidOffset = 9, // DB found with an invalid offset

    // modify errors
    ModifyRange = 10, // modify address out of range
    /// <summary>
    /// Reports an attempt to modify blocks.
    /// </summary>
    ModifyBlocks = 11, // modify of blocks
    /// <summary>
    /// Reports an attempt to modify PI.
    /// </summary>
    ModifyPI = 12, // modify PI
    /// <summary>
    /// Applies only in basic mode, and only to PQ addresses below 256.
    /// </summary>
    ModifyPQBasicMode = 13, // modify PQ < 256 BasicMode
    /// <summary>
    /// Reports a struct in the InOut section of an instance DB during modify.
    /// </summary>
    ModifyStructsInInOutSectionOfIDB = 14, // Struct in InOut from an IDB
    /// <summary>
    /// Reports a DB operand with an invalid offset during modify.
    /// </summary>
    ModifyOperandsWithInValidOffset = 15, // DB found with an invalid offset

    // Force
    Force = 16,
    /// <summary>
    /// Each of these codes names one operand area or controller family that cannot be forced, so
    /// callers can tell the specific restriction apart from the generic Force code.
    /// </summary>
    ForceDB = 17,
    /// <summary>
    /// Reports that timers cannot be forced.
    /// </summary>
    ForceTimer = 18,
    /// <summary>
    /// Reports that counters cannot be forced.
    /// </summary>
    ForceCounter = 19,
    /// <summary>
    /// Reports a 300-family restriction on forcing PI.
    /// </summary>
    Force300PI = 20,
    /// <summary>
    /// Reports a 300-family restriction on forcing PO.
    /// </summary>
    Force300PO = 21,
    /// <summary>
    /// Reports a 300-family restriction on forcing M.
    /// </summary>
    Force300M = 22,
    /// <summary>
    /// Reports a 400-family restriction on forcing I.
    /// </summary>
    Force400I = 23,
    /// <summary>
    /// Reports a 400-family restriction on forcing O.
    /// </summary>
    Force400O = 24,
    /// <summary>
    /// Reports a 400-family restriction on forcing M.
    /// </summary>
    Force400M = 25,
    /// <summary>
    /// Reports that M cannot be forced.
    /// </summary>
    ForceM = 26,
    /// <summary>
    /// Reports that forcing on the F-system was refused.
    /// </summary>
    ForceF = 27, // F-System
    /// <summary>
    /// Reports that forcing needs an F-system and none is installed.
    /// </summary>
    NoFSystemInstalled = 28,

    // Modify
    ModifyF = 29, // modify the F-System

    // monitor error
    MonitorInvalidOperand = 30,
    // Members the PLC languages name that this copy lacked (values follow the last one).
    // Below the force reasons up to SafetyForceNotInstalled: CanForce blocks the range from it to that one.
    OperandIllegalOrNotFound = 31,
    IllegalOffset = 32,
    IsMemberWithoutMemoryInDB = 33,
    CannotWriteMemberWithoutMemoryInDB = 34,
    Undefined = 0,
    CannotForceAs400Process = 35,
    CannotForceAs400ProcessPo = 36,
    CannotForceAs400Memory = 37,
    CannotForceMemory = 38,
    PlcLimitViolation = 39,
    CannotMonitorRange = 40,
    CannotMonitorBlock = 41,
    CannotMonitorProcessOutput = 42,
    CannotModifyRange = 43,
    CannotModifyBlock = 44,
    CannotModifyProcessInput = 45,
    CannotForce = 46,
    CannotForceTimer = 47,
    CannotForceCounter = 48,
    CannotForceRange = 49,
    CannotForceProcessInput = 50,
    CannotForceProcessOutput = 51,
    SafetyModifyNotAllowed = 52,
    SafetyForceNotAllowed = 53,
    SafetyForceNotInstalled = 54,
    CannotExecutePaMonitoringInNoneExpertMode = 55,
    CannotExecutePaModificationInNoneExpertMode = 56,
    CannotMonitorOfflineOnlineMismatchPlc300Plc400 = 57,
    OperandNotFound = 58,
    IllegalOperand = 59,
    IllegalOffsetSelectedByUIOp = 60,
    UDT = 61,
    UDTAlt = 62,
    DB = 63,
    Unknown = 64,
    FB = 65,
    OB = 66,
    FC = 67,
    VariantUnknownType = 68,
    VariantError = 69,
    ProcessInputConnectionPoint = 70,
    ProcessOutputConnectionPoint = 71,
    FailsafePAOutputNotAllowed = 72,
    FailsafeMOutputNotAllowed = 73,
    PreceedingBitArrayElementNotSpecified = 74,
    Pii_ProcessMode_Opn_7352 = 75,
    IllegalOnlineDataInIdbOperand = 76,
    IdbNotOpenedOperand = 77,
    PublicDataBlock = 78,
    PQAddress = 79,
    TimerCanNotBeForced = 80,
    CounterCanNotBeForced = 81,
    NoCounterArgument = 0,
    StaticIndexPartiallyMissing = 82,
    AddressBaseInvalid = 83,
    AddressBaseNotOnTarget = 84,
    StaticIndexMissing = 85,
    StaticIndexParseError = 86,
    StaticIndexTypeInvalid = 87,
    StaticIndexTypeNotMatching = 88,
    ModifyAreaInvalidErrorNbr = 89,
    ModifyAreaInvalidErrorText = 90,
    ModifyAreaNotMatch = 91,
    BasicModeExtendedDataBlockOffsetLimitation = 92,
    CheckedModificationBasicModeDataLimitation = 93,
    ModifyBasicModeDataLimitation = 94,
    ModifyCheckedAccessSizeDefinitionOverflow = 95,
    ModifyAccessSizeDefinitionOverflow = 96,
    InterfaceMemberSymbolic = 97,
    PlaceholderResolution = 98,
    ModifyBasicModeOperandRangeMismatch = 99,
    AddressError = 100,
    InvalidAddress = 101,
    Ok = 0,
    MonitorJobExceedsLimitOfAssignedHardware = 102,
    MonitoringIsDeniedForOperandRangeZ_S_P = 103,
    MonitoringIsDeniedForSEGMENTs = 104,
    MonitoringIsDeniedForPIQandPII = 105,
    IsFitForAddressDebugForce = 106,
    IsFitForAddressDebugForceCannotForceInput = 107,
    IsFitForAddressDebugForceCannotForceOutput = 108,
    IsFitForAddressDebugForceCannotForceNoSettings = 109,
    IsFitForAddressDebugForceNotPossibleInConnectedMode = 110,
    IsFitForAddressDebugForceNotPossibleDidtTimer = 111,
    IsFitForAddressDebugForceAccesssTwice = 112,
    StandardizedForcesConnectedInRUNMode = 113,
    StandardizedForcesConnectedInRUNM = 114,
    IsFitForAddressDebugForceStandardizedForceProcessImageInput = 115,
    IsFitForAddressDebugForceStandardizedForceProcessImageOutput = 116,
    IsFitForAddressDebugForceStandardizedForceProcessImagePartitionInput = 117,
    IsFitForAddressDebugForceStandardizedForceProcessImagePartitionOutput = 118,
    AddrOnlyPeriphery = 119,
    AddrOnlyTiming = 120,
    AddrOnlyProcOutputs = 121,
  }

  /// <summary>
  /// Forces operands on a controller. Call Init before anything else, and dispose the handler when
  /// it is no longer needed. Each operation exists for an IOperand, an IBLTag or an operand string.
  /// A true result only means the job was scheduled; the outcome arrives later through the
  /// JobResultHandler. ForceToValue and RemoveForce have no string overload, so callers holding
  /// only a string must resolve it first.
  /// </summary>
  public interface IForceHandler : IDisposable
  {
    /// <summary>
    /// Holds the controller target this handler works on, as set up by Init.
    /// </summary>
    ICoreObject ControllerTarget { get; }

    /// <summary>
    /// Initializes the specified core object.
    /// </summary>
    /// <param name="coreObject">The core object.</param>
    /// <returns>  <c>true</c> if [is init done] [the specified core object]; otherwise, <c>false</c></returns>
    bool Init(ICoreObject coreObject);

    /// <summary>
    /// Determines whether the specified operand can be forced.
    /// </summary>
    /// <param name="operand">The operand.</param>
    /// <returns>   <c>true</c> if the specified operand can be forced; otherwise, <c>false</c></returns>
    bool CanForce(IOperand operand);

    /// <summary>
    /// Determines whether the specified operand can be forced.
    /// </summary>
    /// <param name="operand">The operand.</param>
    /// <returns>   <c>true</c> if the specified operand can be forced; otherwise, <c>false</c></returns>
    bool CanForce(IBLTag operand);

    /// <summary>
    /// Determines whether the specified operand can be forced.
    /// </summary>
    /// <param name="operand">The operand.</param>
    /// <returns>   <c>true</c> if the specified operand can be forced; otherwise, <c>false</c></returns>
    bool CanForce(string operand);

    /// <summary>
    /// Determines whether this instance [can remove force] the specified operand.
    /// </summary>
    /// <param name="operand">The operand.</param>
    /// <returns>   <c>true</c> if the specified operand can be forced; otherwise, <c>false</c></returns>
    bool CanRemoveForce(IOperand operand);

    /// <summary>
    /// Determines whether this instance [can remove force] the specified operand.
    /// </summary>
    /// <param name="operand">The operand.</param>
    /// <returns>   <c>true</c> if the specified operand can be forced; otherwise, <c>false</c></returns>
    bool CanRemoveForce(IBLTag operand);

    /// <summary>
    /// Determines whether this instance [can remove force] the specified operand.
    /// </summary>
    /// <param name="operand">The operand.</param>
    /// <returns>   <c>true</c> if the specified operand can be forced; otherwise, <c>false</c></returns>
    bool CanRemoveForce(string operand);

    /// <summary>
    /// Forces to zero (<c>false</c>).
    /// </summary>
    /// <param name="operand">The operand.</param>
    /// <param name="jobResultAsync">Async result handler</param>
    /// <returns>
    /// <c>true</c> if the force to zero scheduled; otherwise <c>false</c>.
    /// </returns>
    bool ForceToZero(IOperand operand, JobResultHandler jobResultAsync);

    /// <summary>
    /// Forces to zero (<c>false</c>).
    /// </summary>
    /// <param name="operand">The operand.</param>
    /// <param name="jobResultAsync">Async result handler</param>
    /// <returns>
    /// <c>true</c> if the force to zero scheduled; otherwise <c>false</c>.
    /// </returns>
    bool ForceToZero(IBLTag operand, JobResultHandler jobResultAsync);

    /// <summary>
    /// Forces to zero (<c>false</c>).
    /// </summary>
    /// <param name="operand">The operand.</param>
    /// <param name="jobResultAsync">Async result handler</param>
    /// <returns>
    /// <c>true</c> if the force to zero scheduled; otherwise <c>false</c>.
    /// </returns>
    bool ForceToZero(string operand, JobResultHandler jobResultAsync);

    /// <summary>
    /// Forces to one (<c>true</c>).
    /// </summary>
    /// <param name="operand">The operand.</param>
    /// <param name="jobResultAsync">Async result handler</param>
    /// <returns>
    /// <c>true</c> if the force to zero scheduled; otherwise <c>false</c>.
    /// </returns>
    bool ForceToOne(IOperand operand, JobResultHandler jobResultAsync);

    /// <summary>
    /// Forces to one (<c>true</c>).
    /// </summary>
    /// <param name="operand">The operand.</param>
    /// <param name="jobResultAsync">Async result handler</param>
    /// <returns>
    /// <c>true</c> if the force to zero scheduled; otherwise <c>false</c>.
    /// </returns>
    bool ForceToOne(IBLTag operand, JobResultHandler jobResultAsync);

    /// <summary>
    /// Forces to one (<c>true</c>).
    /// </summary>
    /// <param name="operand">The operand.</param>
    /// <param name="jobResultAsync">Async result handler</param>
    /// <returns>
    /// <c>true</c> if the force to zero scheduled; otherwise <c>false</c>.
    /// </returns>
    bool ForceToOne(string operand, JobResultHandler jobResultAsync);

    /// <summary>
    /// Forces to value.
    /// </summary>
    /// <param name="operand">The operand.</param>
    /// <param name="jobResultAsync">Async result handler</param>
    /// <returns>
    /// <c>true</c> if the force to zero scheduled; otherwise <c>false</c>.
    /// </returns>
    bool ForceToValue(IOperand operand, JobResultHandler jobResultAsync);

    /// <summary>
    /// Forces to value.
    /// </summary>
    /// <param name="operand">The operand.</param>
    /// <param name="jobResultAsync">Async result handler</param>
    /// <returns>
    /// <c>true</c> if the force to zero scheduled; otherwise <c>false</c>.
    /// </returns>
    bool ForceToValue(IBLTag operand, JobResultHandler jobResultAsync);

    /// <summary>
    /// Removes the force, when resultHandler is set, it will run in asynchronous mode
    /// </summary>
    /// <param name="operand">The operand.</param>
    /// <param name="jobResultAsync">Async result handler</param>
    /// <returns>
    /// <c>true</c> if the remove force job started, otherwise <c>false</c>.
    /// </returns>
    bool RemoveForce(IOperand operand, JobResultHandler jobResultAsync);

    /// <summary>
    /// Removes the force, when resultHandler is set, it will run in asynchronous mode
    /// </summary>
    /// <param name="operand">The operand.</param>
    /// <param name="jobResultAsync">Async result handler</param>
    /// <returns>
    /// <c>true</c> if the remove force job started, otherwise <c>false</c>.
    /// </returns>
    bool RemoveForce(IBLTag operand, JobResultHandler jobResultAsync);
  }
}
