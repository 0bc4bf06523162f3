using System;

namespace Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction
{
   [Flags]
   internal enum LocalConstantAttributes : byte
   {
      None = 0x00,
      LocalConstant_IdPath = 0x01,

      /// <summary>
      /// Equals 0x01.
      /// </summary>
      LocalConstant_Attributes = LocalConstant_IdPath
   }
}
