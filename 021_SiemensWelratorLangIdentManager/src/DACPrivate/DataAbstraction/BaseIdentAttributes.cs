using System;

namespace Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction
{
   [Flags]
   internal enum BaseIdentAttributes : ushort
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
      // Members the PLC languages name that this copy lacked. Those the ident storage sets and tests as dirty flags
      // have free bits of their own.
      ANSIName = Ident_Name,
      Comment = 128,
      ExtendedAttributes = 0x100,
      FailSafe = Ident_FailSafe,
      Failsafe = Ident_FailSafe,
      HasNamespace = 0x200,
      IDENT_REF_LIST = 0x400,
      IdentDependencies = Ident_IdentDependencies,
      IdentDeps = Ident_IdentDependencies,
      IdentModificationDate = 0x800,
      IdentName = Ident_Name,
      IdentState = Ident_IdentState,
      Locations = XRefLocations,
      Name = Ident_Name,
      NamespaceChanged = 0x1000,
      Number = 0x2000,
      RId = Ident_RefId,
      RefId = Ident_RefId,
      Scope = Ident_Scope,
      State = Ident_IdentState,
      StoredCommentId = 0x4000,
      Text = 0x8000,
   }
}
