using System;

namespace Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction
{
   [Flags]
   internal enum FbBlockAttributes : byte
   {
      None = 0x00,
      FBBlock_InterfaceModified = 0x01,

      /// <summary>
      /// Equals 0x01.
      /// </summary>
      FBBlock_Attributes = FBBlock_InterfaceModified,
      // Members the PLC languages name that this copy lacked (values follow the last one).
      InstanceReuse = 2,
      InterfaceModified = FBBlock_InterfaceModified,
      InterfaceTimeStamp = 4,
   }
}
