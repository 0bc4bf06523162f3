using System;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

/// <summary>
/// Register bits come first and status bits start at 0x10000, so both kinds can be combined in one
/// mask.
/// </summary>
[Flags]
[PublicUse()]
public enum RegisterMask
{
    None = 0x00000,
    Stw = 0x00001,
    Accu1 = 0x00002,
    Accu2 = 0x00004,
    Ar1 = 0x00008,
    Ar2 = 0x00010,
    Db1 = 0x00100,
    Db2 = 0x00200,
    ER = 0x10000,
    RLO = 0x20000,
    STA = 0x40000,
    OR = 0x80000,
    OS = 0x100000,
    OV = 0x200000,
    A0 = 0x400000,
    A1 = 0x800000,
    BR = 0x1000000,
    // Members the PLC languages name that this copy lacked (values follow the last one).
    ACCU1 = 16777217,
    ACCU1_H = 16777218,
    ACCU1_L = 16777219,
    ACCU2 = 16777220,
    ADR_1 = 16777221,
    ADR_2 = 16777222,
    AR1 = 16777223,
    AR2 = 16777224,
    Accu1l = 16777225,
    Accu2l = 16777226,
    All = all,
    BN = 16777228,
    // Condition code bits of the status word, the bits A0 and A1 stand for.
    CC0 = A0,
    CC1 = A1,
    DB = 16777231,
    DI = 16777232,
    DwordClearAccu1 = 16777233,
    DwordClearAccu2 = 16777234,
    DwordClearStatusWordAndErrorBitsOnly = 16777235,
    DwordSetAccu1 = 16777236,
    DwordSetAccu2 = 16777237,
    DwordSetAddressRegister1 = 16777238,
    DwordSetAddressRegister2 = 16777239,
    Extern_AndStatusAndAcc = Stw | Accu1 | Accu2,
    F2 = 16777241,
    // The top of the status bit range the breakpoint register set reads (NER to FC).
    FC = 0x2000000,
    LAR1 = 16777243,
    LAR2 = 16777244,
    // The lowest status bit (ER): each status bit is NER shifted by its place in the status word.
    NER = ER,
    NoRegister = None,
    QClient1 = 16777247,
    QWSClient1 = 16777248,
    RegGrp_None = None,
    RegisterAll = 16777250,
    RegisterAllLR = 16777251,
    STATUS_D1 = 16777252,
    STATUS_D2 = 16777253,
    UNKNOWN = 16777254,
    WordClearAccu1L = 16777255,
    WordSetAccu1H = 16777256,
    WordSetAccu1L = 16777257,
    WordSetAccu2H = 16777258,
    WordSetAccu2L = 16777259,
    WordSetAddressRegister1H = 16777260,
    WordSetAddressRegister1L = 16777261,
    WordSetAddressRegister2H = 16777262,
    WordSetAddressRegister2L = 16777263,
    // The register bits below 0x10000.
    all = Stw | Accu1 | Accu2 | Ar1 | Ar2 | Db1 | Db2,
    none = None,
}

/// <summary>
/// Job that stops or records at code positions and reads registers and values there.
/// </summary>
[PublicUse()]
public interface IDebugWatchJob : IDebugJob
{
    /// <summary> Appends a watchpoint (eg. position in the program) to a watchpoint job.
    /// When breaking programs before appending a watchpoint is not allowed to
    /// install the job or activate a new watchpoint. To show the instruction add a
    /// codeblock with <see cref="SetCodeBlock"/>.
    /// </summary>
    /// <param name="codeAddress">Position in the program.</param>
    /// <param name="registerMask">See <see cref="RegisterMask"/></param>
    /// <param name="watchPoint">Returns the watchpoint that has been appended</param>
    /// <returns>
    /// Returns the status of the operation. <see cref="AppendJobResult"/>
    /// </returns>
    [Obsolete("will be removed in V14, use IDebugWatchPoint.AppendDataAddress instead, with data address created from register operand")]
    AppendJobResult AppendWatchPoint(IDebugCodeAddress codeAddress, RegisterMask registerMask,
        out IDebugWatchPoint watchPoint);

    /// <summary> Appends a watchpoint or a list of watchpoints (eg. position in the program) to a watchpoint job.
    /// Watchpoint has to have a codeaddress.
    /// When breaking programs before appending a watchpoint is not allowed to
    /// install the job or activate a new watchpoint. To show the instruction add a
    /// codeblock with <see cref="SetCodeBlock"/>.
    /// WatchPoint's mask will be removed in V14
    /// </summary>
    /// <param name="codeAddress">Position in the program.</param>
    /// <param name="watchPoint">Returns the watchpoint that has been appended</param>
    /// <returns>
    /// Returns the status of the operation. <see cref="AppendJobResult"/>
    /// </returns>
    AppendJobResult AppendWatchPoint(IDebugCodeAddress codeAddress,
        out IDebugWatchPoint watchPoint);

    /// <summary>
    /// Add information about the position at a Monitor/Modify Job with the event
    /// </summary>
    /// <remarks>only valid with MONITOR or MODIFY</remarks>
    AppendJobResult AppendEmbeddedMonitor(
        IDebugDataAddress dataAddress, //eg empty, "a10.0", "i17", operand
        TriggerEvent location,
        out IDebugValue debugValue);

    /// <summary>
    /// Add information about the position at a Monitor/Modify Job with the event
    /// </summary>
    /// <remarks>only valid with MONITOR or MODIFY</remarks>
    AppendJobResult AppendEmbeddedModify(
        IDebugDataAddress dataAddress, //eg empty, "a10.0", "i17", or operand
        TriggerEvent location,
        IDebugValue debugValue);

    /// <summary>
    /// Tells which protocol the job runs with, since not every append is valid for every protocol.
    /// </summary>
    JobType Protocol { get; }
    IDebugWatchPoint EntryPoint { get; }

    /// <summary>
    /// Get call stack for a specific WatcHJob.
    /// </summary>
    IDebugStackList GetCallstack(out int obNumber, out int coreNumber);

    void SetCodeBlock(ICodeBlock codeBlock);

    /// <summary>
    /// Instruction range of the code block set with SetCodeBlock.
    /// </summary>
    long FirstInstruction { get; }
    long LastInstruction { get; }
    IgnoreCycleTimeViolation IgnoreCycleTimeViolation { get; set; }

    /// <summary>
    /// When true, the watchpoint keeps recording on every hit instead of only once.
    /// </summary>
    bool MultipleRecording { get; set; }
}
