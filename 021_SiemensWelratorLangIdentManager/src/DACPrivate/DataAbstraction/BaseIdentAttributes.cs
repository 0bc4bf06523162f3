using System;

namespace Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction
{
   [Flags]
   internal enum BaseIdentAttributes : byte
   {
      None = 0x00,
      XRefLocations = 0x01,
      Ident_Name = 0x02,
      Ident_Scope = 0x04,
      Ident_RefId = 0x08,
      Ident_FailSafe = 0x10,
      Ident_IdentState = 0x20,
      Ident_IdentDependencies = 0x40,

      /// <summary>
      /// 0x7E, every bit except XRefLocations (0x01), so the composite leaves XRefLocations out.
      /// </summary>
      Ident_Attributes = Ident_Name | Ident_Scope | Ident_RefId | Ident_FailSafe | Ident_IdentState | Ident_IdentDependencies
   }
}
