using System;

namespace Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction
{
   [Flags]
   internal enum GeneralIdentAttributes : byte
   {
      None = 0x00,
      General_LinkedChanged = 0x01,

      /// <summary>
      /// Equals 0x01.
      /// </summary>
      General_Attributes = General_LinkedChanged
   }
}
