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
      Address_Attributes = Address_SimaticStorageRefId,
      // Members the PLC languages name that this copy lacked (values follow the last one).
      SSRID = Address_SimaticStorageRefId,
      WelratorStorageRefId = Address_SimaticStorageRefId,
   }
}
