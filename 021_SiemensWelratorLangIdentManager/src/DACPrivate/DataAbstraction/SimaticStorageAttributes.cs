/*
 * Bit flags for simatic storage attributes held in one byte. The eight single flags use the bits
 * 0x01 to 0x80, so together they fill the whole byte.
 */
using System;

namespace Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction
{
   [Flags]
   internal enum SimaticStorageAttributes : byte
   {
      None = 0x00,
      SimaticStorage_AbsOffset = 0x01,
      SimaticStorage_IdPath = 0x02,
      SimaticStorage_AccessedArea = 0x04,
      SimaticStorage_AccessModifier = 0x08,
      SimaticStorage_IsSymbolicOnly = 0x010,
      SimaticStorage_IsReadOnly = 0x020,
      SimaticStorage_AccessObjects = 0x040,
      SimaticStorage_Accessibility = 0x080,

      /// <summary>
      /// Combines all eight bits, so its value is 0xFF and a test against it matches any attribute.
      /// </summary>
      SimaticStorage_Attributes = SimaticStorage_AbsOffset | SimaticStorage_IdPath | SimaticStorage_AccessedArea |
                                  SimaticStorage_AccessModifier | SimaticStorage_IsSymbolicOnly | SimaticStorage_IsReadOnly | SimaticStorage_AccessObjects |
                                  SimaticStorage_Accessibility,
                                  // The names its users give the flags (an access object's type change is one of its access objects).
                                  ABS_OFFSET = SimaticStorage_AbsOffset,
                                  /// <summary>
                                  /// Each upper-case name has the same value as its SimaticStorage_
                                  /// flag; testing ACCESSED_AREA is therefore the same as testing
                                  /// SimaticStorage_AccessedArea (0x04).
                                  /// </summary>
                                  ACCESSED_AREA = SimaticStorage_AccessedArea,
                                  ACCESSIBILITY = SimaticStorage_Accessibility,
                                  ACCESS_MODIFIER = SimaticStorage_AccessModifier,
                                  ACCESS_OBJECTS = SimaticStorage_AccessObjects,
                                  /// <summary>
                                  /// A second alias of SimaticStorage_AccessObjects (0x40),
                                  /// alongside ACCESS_OBJECTS.
                                  /// </summary>
                                  DataAbstraction = SimaticStorage_AccessObjects,
                                  ID_PATH = SimaticStorage_IdPath,
                                  IS_READ_ONLY = SimaticStorage_IsReadOnly,
                                  IS_SYMBOLIC_ONLY = SimaticStorage_IsSymbolicOnly,
   }
}
