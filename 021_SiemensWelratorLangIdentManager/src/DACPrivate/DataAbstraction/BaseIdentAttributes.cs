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
      Ident_Attributes = Ident_Name | Ident_Scope | Ident_RefId | Ident_FailSafe | Ident_IdentState | Ident_IdentDependencies,
      // Members the PLC languages name that this copy lacked (values follow the last one).
      ANSIName = 127,
      Comment = 128,
      ExtendedAttributes = 129,
      FailSafe = 130,
      Failsafe = 131,
      HasNamespace = 132,
      IDENT_REF_LIST = 133,
      IdentDependencies = 134,
      IdentDeps = 135,
      IdentModificationDate = 136,
      IdentName = Ident_Name,
      IdentState = 138,
      Locations = 139,
      Name = 140,
      NamespaceChanged = 141,
      Number = 142,
      RId = 143,
      RefId = 144,
      Scope = 145,
      State = 146,
      StoredCommentId = 147,
      Text = 148,
   }
}
