using System;

namespace Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction
{
   [Flags]
   internal enum StructuredTagAttributes : byte
   {
      None = 0x00,
      StructuredTagAccess_TypeIdentRefId = 0x01,

      /// <summary>
      /// Equals 0x01.
      /// </summary>
      StructuredTagAccess_Attributes = StructuredTagAccess_TypeIdentRefId,
      // Members the PLC languages name that this copy lacked (values follow the last one).
      TypeIdentRef = 2,
      TypeIdentRefIdChanged = StructuredTagAccess_TypeIdentRefId,
   }
}
