using System;

namespace Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction
{
   [Flags]
   internal enum ConstantAttributes : byte
   {
      None = 0x00,
      Constant_Format = 0x01,
      Constant_Value = 0x02,
      Constant_ComplexValue = 0x04,
      Constant_FormatFlags = 0x08,
      Constant_StringValue = 0x10,

      /// <summary>
      /// 0x01 through 0x10 together give 0x1F.
      /// </summary>
      Constant_Attributes = Constant_Format | Constant_Value | Constant_ComplexValue | Constant_FormatFlags | Constant_StringValue
   }
}
