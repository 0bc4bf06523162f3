/*
 * Bit flags for parsing options; values combine with bitwise OR, and None (0) sets no option.
 */
using System;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL.DocumentBased
{
  [Flags]
  internal enum ParsingFlags
  {
    None = 0x00,
    LeadingVOptional = 0x01,
  }
}
