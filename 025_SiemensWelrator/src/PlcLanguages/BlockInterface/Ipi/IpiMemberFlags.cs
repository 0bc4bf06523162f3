/*
 * Declares bit flags for IPI members, combined with bitwise OR, plus a test for whether every
 * requested bit is set.
 */
using System;

namespace Siemens.Welrator.PlcLanguages.BlockInterface.Ipi
{
[Flags]
  internal enum IpiMemberFlags
  {
    None = 0,
    IsOpenExported = 1,
    IsInstanceStored = 2,
    IsParameter = 4,
    IsStructDetected = 8,
    IsAos = 32,
    AosContainsSubStructs = 64,
    IsParamByRef = 128,
    IsTypeStored = 256,
    StaticError = 512,
    OutsideProgrammingHintDetected = 1024,
    IsOpetataionValue = 2048,
    IsStoredInOverlayBadge = 4096,
    HasLength=8192,
  }

  internal static class IpiMemberFlagsExtensions
  {
    /// <summary>
    /// Example: flags IsParameter|IsParamByRef with values IsParameter gives true, values
    /// IsParameter|IsOpenExported gives false, and values None always gives true.
    /// </summary>
    public static bool HasAll(this IpiMemberFlags flags, IpiMemberFlags values)
    {
      return (flags & values) == values;
    }
  }

}
