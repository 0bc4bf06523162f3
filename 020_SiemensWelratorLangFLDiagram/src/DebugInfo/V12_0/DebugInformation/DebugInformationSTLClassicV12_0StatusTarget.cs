/*
 * Bit flags for the registers, status bits and operand parts that STL status can target; members
 * can be combined with bitwise OR.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.DebugInformation
{
  [Flags]
  [SuppressMessage("Microsoft.Naming", "CA1717:OnlyFlagsEnumsShouldHavePluralNames")]
  public enum DebugInformationSTLClassicV12_0StatusTarget
  {
    /// <summary>
    /// None is zero, so it is the value when no target bit is set.
    /// </summary>
    None = 0x00,
    AKKU1 = 0x02,
    AKKU2 = 0x04,
    AR1 = 0x08,
    AR2 = 0x10,
    DB1 = 0x100,
    DB2 = 0x200,
    RLO = 0x20000,
    STA = 0x40000,
    OR = 0x80000,
    OS = 0x100000,
    OverflowFlag = 0x200000,
    A0Flag = 0x400000,
    A1Flag = 0x800000,
    BR = 0x1000000,
    OperandStatus = 0x10000000,
    OperandValue = 0x20000000,
    Jump = 0x40000000,
    // Members the PLC languages name that this copy lacked (values follow the last one).
    ENEnable = 1073741825,
    /// <summary>
    /// ReadCycleController (0x40000002) and Sequence (0x40000003), like ENEnable (0x40000001), are
    /// not single bits: each includes the Jump bit 0x40000000, so HasFlag(Jump) is true for all
    /// three, and both of these also include AKKU1 (0x02).
    /// </summary>
    ReadCycleController = 1073741826,
    Sequence = 1073741827,
  }
}
