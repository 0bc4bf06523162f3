using System;

namespace Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction
{
   [Flags]
   internal enum DbBlockAttributes : byte
   {
      None = 0x00,
      DBBlock_InterfaceModified = 0x01,
      DBBlock_ReadOnly = 0x02,
      DBBlock_UnLinked = 0x04,
      DBBlock_NonRetain = 0x08,

      /// <summary>
      /// 0x01 | 0x02 | 0x04 | 0x08 = 0x0F.
      /// </summary>
      DBBlock_Attributes = DBBlock_InterfaceModified | DBBlock_ReadOnly | DBBlock_UnLinked | DBBlock_NonRetain,
      // Members the PLC languages name that this copy lacked (values follow the last one; those the ident storage tests
      // as dirty flags have free bits of their own).
      DataKind = 16,
      InterfaceModified = DBBlock_InterfaceModified,
      InterfaceTRef = 0x20,
      NonRetain = DBBlock_NonRetain,
      OptimizedAccess = 0x40,
      ReadOnly = DBBlock_ReadOnly,
      SourceDbRefId = 0x80,
      Unlinked = DBBlock_UnLinked,
   }
}
