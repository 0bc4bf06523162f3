using System;

namespace Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction
{
   [Flags]
   internal enum ReferenceOperandAttributes : byte
   {
      None = 0x00,
      ReferenceOperand_ReferenceRefID = 0x01,

      /// <summary>
      /// Equals 0x01.
      /// </summary>
      ReferenceOperand_Attributes = ReferenceOperand_ReferenceRefID,
      // Members the PLC languages name that this copy lacked (values follow the last one).
      ReferenceRefIdAttribute = 2,
   }
}
