/*
 * Bit flags, one per named value type attribute, which can be combined with bitwise OR.
 */
using System;

namespace Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction
{
   [Flags]
   internal enum NamedValueTypeIdentAttributes
   {
      None = 0x00,
      DefaultValue = 0x01,
      SourceDefaultValueName = 0x02,
      TypeRId = 0x04,
      AccessQualifier = 0x08
   }
}
