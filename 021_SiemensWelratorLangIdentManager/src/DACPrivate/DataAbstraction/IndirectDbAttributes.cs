using System;

namespace Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction
{
   [Flags]
   internal enum IndirectDbAttributes : byte
   {
      None = 0x00,
      /// <summary>
      /// Equals 0x01.
      /// </summary>
      IndirectDbAccess_InterfaceAccessRefID = 0x01,

      IndirectDbAccess_Attributes = IndirectDbAccess_InterfaceAccessRefID,
      // Members the PLC languages name that this copy lacked (values follow the last one).
      InForm = 2,
      InterfaceAcesssRefId = IndirectDbAccess_InterfaceAccessRefID,
      RawStorage = 4,
   }
}
