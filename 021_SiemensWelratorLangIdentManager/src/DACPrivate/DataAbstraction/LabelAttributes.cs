using System;

namespace Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction
{
   [Flags]
   internal enum LabelAttributes : byte
   {
      None = 0x00,
      Label_Id = 0x01,

      /// <summary>
      /// Equals 0x01.
      /// </summary>
      Label_Attributes = Label_Id,
      // Members the PLC languages name that this copy lacked (values follow the last one).
      LabelId = Label_Id,
   }
}
