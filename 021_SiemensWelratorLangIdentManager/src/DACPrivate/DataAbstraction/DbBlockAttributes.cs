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
      // Members the PLC languages name that this copy lacked (values follow the last one).
      DataKind = 16,
      InterfaceModified = DBBlock_InterfaceModified,
      InterfaceTRef = 18,
      NonRetain = DBBlock_NonRetain,
      OptimizedAccess = 20,
      ReadOnly = DBBlock_ReadOnly,
      SourceDbRefId = 22,
      Unlinked = DBBlock_UnLinked,
   }
}
