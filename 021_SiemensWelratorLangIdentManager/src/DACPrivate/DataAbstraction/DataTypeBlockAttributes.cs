using System;

namespace Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction
{
   [Flags]
   internal enum DataTypeBlockAttributes : byte
   {
      None = 0x00,
      DataTypeBlock_InterfaceModified = 0x01,

      /// <summary>
      /// Equals 0x01.
      /// </summary>
      DataTypeBlock_Attributes = DataTypeBlock_InterfaceModified,
      // Members the PLC languages name that this copy lacked (values follow the last one; those the ident storage tests
      // as dirty flags have free bits of their own).
      InterfaceModified = DataTypeBlock_InterfaceModified,
      InterfaceType = 0x2,
   }
}
