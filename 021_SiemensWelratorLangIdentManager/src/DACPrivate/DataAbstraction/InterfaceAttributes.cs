using System;

namespace Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction
{
   [Flags]
   internal enum InterfaceAttributes : byte
   {
      None = 0x00,
      InterfaceAccess_RelOffset = 0x01,
      InterfaceAccess_ParaNum = 0x02,

      /// <summary>
      /// 0x01 | 0x02 = 0x03.
      /// </summary>
      InterfaceAccess_Attributes = InterfaceAccess_RelOffset | InterfaceAccess_ParaNum,
      // Members the PLC languages name that this copy lacked (values follow the last one).
      InterfaceAccessEntry = 4,
      ParaNum = InterfaceAccess_ParaNum,
      RelOffset = InterfaceAccess_RelOffset,
   }
}
