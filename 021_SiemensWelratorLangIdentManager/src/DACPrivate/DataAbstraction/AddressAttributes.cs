using System;

namespace Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction
{
   [Flags]
   internal enum AddressAttributes : byte
   {
      None = 0x0,
      Address_SimaticStorageRefId = 0x01,

      /// <summary>
      /// Equals 0x01; only one attribute is tracked.
      /// </summary>
      Address_Attributes = Address_SimaticStorageRefId
   }
}
