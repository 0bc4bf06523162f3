using System;

namespace Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction
{
   [Flags]
   internal enum MultiInstAttributes : byte
   {
      None = 0x00,
      MultInstAccess_MfbUDTRefId = 0x01,
      MultInstAccess_ClassicAbsOffset = 0x02,
      MultInstAccess_RetainAbsOffset = 0x04,
      MultInstAccess_VolatileAbsOffset = 0x08,
      MultInstAccess_ClassicBitSize = 0x010,
      MultInstAccess_RetainBitSize = 0x020,
      MultInstAccess_VolatileBitSize = 0x040,

      /// <summary>
      /// 0x01 through 0x40 together give 0x7F; only bit 0x80 of the byte is left for another flag.
      /// </summary>
      MultInstAccess_Attributes = MultInstAccess_MfbUDTRefId | MultInstAccess_ClassicAbsOffset | MultInstAccess_RetainAbsOffset |
                                  MultInstAccess_VolatileAbsOffset | MultInstAccess_ClassicBitSize | MultInstAccess_RetainBitSize | MultInstAccess_VolatileBitSize,
      // Members the PLC languages name that this copy lacked (values follow the last one).
      ClassicAbsOffset = MultInstAccess_ClassicAbsOffset,
      ClassicBitSize = MultInstAccess_ClassicBitSize,
      MfbUDTRefId = MultInstAccess_MfbUDTRefId,
      RetainAbsOffset = MultInstAccess_RetainAbsOffset,
      RetainBitSize = MultInstAccess_RetainBitSize,
      VolatileAbsOffset = MultInstAccess_VolatileAbsOffset,
      VolatileBitSize = MultInstAccess_VolatileBitSize,
   }
}
