using System;

namespace Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction
{
   [Flags]
   internal enum ExpressionAttributes : byte
   {
      None = 0x00,
      Expression_SCLUID = 0x01,
      Expression_ConstantValue = 0x02,

      /// <summary>
      /// 0x01 | 0x02 = 0x03.
      /// </summary>
      Expression_Attributes = Expression_SCLUID | Expression_ConstantValue,
      // Members the PLC languages name that this copy lacked (values follow the last one).
      BRIVOBEX_UID = 4,
      ConstantValue = Expression_ConstantValue,
   }
}
