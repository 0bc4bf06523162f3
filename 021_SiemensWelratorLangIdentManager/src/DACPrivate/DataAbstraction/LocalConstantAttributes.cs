using System;

namespace Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction
{
   [Flags]
   internal enum LocalConstantAttributes : byte
   {
      None = 0x00,
      LocalConstant_IdPath = 0x01,

      /// <summary>
      /// Equals 0x01.
      /// </summary>
      LocalConstant_Attributes = LocalConstant_IdPath,
      // Members the PLC languages name that this copy lacked (values follow the last one; those the ident storage tests
      // as dirty flags have free bits of their own).
      IdPath = LocalConstant_IdPath,
      InitValue = 0x2,
   }
}
