using System;

namespace Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction
{
   [Flags]
   internal enum BlockAttributes : byte
   {
      None = 0x00,
      BlockAccess_BlockIdentRefID = 0x01,

      /// <summary>
      /// Equals 0x01.
      /// </summary>
      BlockAccess_Attributes = BlockAccess_BlockIdentRefID,
      // Members the PLC languages name that this copy lacked (values follow the last one; those the ident storage tests
      // as dirty flags have free bits of their own).
      BlockIdentRefId = BlockAccess_BlockIdentRefID,
      Pragma = 0x2,
      TypeOperandRefId = 4,
   }
}
