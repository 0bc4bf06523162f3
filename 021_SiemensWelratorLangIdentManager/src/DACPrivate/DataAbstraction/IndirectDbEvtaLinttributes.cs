using System;

namespace Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction
{
   [Flags]
   internal enum IndirectDbEvtaLinttributes : byte
   {
      None = 0x00,
      /// <summary>
      /// Equals 0x01.
      /// </summary>
      IndirectDbAccess_InterfaceAccessRefID = 0x01,

      IndirectDbAccess_Attributes = IndirectDbAccess_InterfaceAccessRefID
   }
}
