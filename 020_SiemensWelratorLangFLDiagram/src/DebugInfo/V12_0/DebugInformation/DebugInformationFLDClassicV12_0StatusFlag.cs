using System;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.DebugInformation
{
  /// <summary>
  /// Members combine by bitwise OR. For example, NegResult | ValidIfNoOR gives 0x03.
  /// </summary>
  [Flags]
  internal enum DebugInformationFLDClassicV12_0StatusFlag
  {
    None = 0x00,
    NegResult = 0x01,
    ValidIfNoOR = 0x02,
    DIInvalidForKop = 0x04,
    // Members the PLC languages name that this copy lacked (values follow the last one).
    Undef = 5,
  }
}
