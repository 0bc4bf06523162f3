using System;

namespace Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction
{
   [Flags]
   internal enum ConstantAttributes : ushort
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
      Constant_Attributes = Constant_Format | Constant_Value | Constant_ComplexValue | Constant_FormatFlags | Constant_StringValue,
      // Members the PLC languages name that this copy lacked (values follow the last one; those the ident storage tests
      // as dirty flags have free bits of their own).
      // Format, FormatFlags, StringValue and Value name the flags above; ValueLong, set when the 64-bit value changes, is Value.
      Format = Constant_Format,
      FormatFlags = Constant_FormatFlags,
      IdentInitInfo = 0x80,
      InitInfo = 0x100,
      OperandValue = 0x20,
      SourceRId = 0x40,
      StringValue = Constant_StringValue,
      Value = Constant_Value,
      ValueLong = Constant_Value,
   }
}
