using System;

namespace Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction
{
   [Flags]
   internal enum DirectTypeAttributes : byte
   {
      None = 0x00,
      DirectType_TypeRId = 0x01,

      /// <summary>
      /// Equals 0x01.
      /// </summary>
      DirectType_Attributes = DirectType_TypeRId,
      // Members the PLC languages name that this copy lacked (values follow the last one).
      DirectTypeRId = 2,
   }
}
