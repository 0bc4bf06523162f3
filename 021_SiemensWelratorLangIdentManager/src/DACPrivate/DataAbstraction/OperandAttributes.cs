using System;

namespace Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction
{
   [Flags]
   internal enum OperandAttributes : ushort
   {
      None = 0x00,
      Operand_TypeName = 0x01,
      Operand_Type = 0x02,
      Operand_DataTypeReference = 0x04,
      Operand_BitSize = 0x08,


      /// <summary>
      /// 0x01 | 0x02 | 0x04 | 0x08 = 0x0F.
      /// </summary>
      Operand_Attributes = Operand_TypeName | Operand_Type | Operand_DataTypeReference | Operand_BitSize,
      // Members the PLC languages name that this copy lacked (values follow the last one; those the ident storage tests
      // as dirty flags have free bits of their own).
      BitSize = Operand_BitSize,
      DataTypeReference = Operand_DataTypeReference,
      ElementaryTypeValueReference = 0x40,
      ExternalOperandValue = 0x10,
      OperandType = Operand_Type,
      TrueStateLinkChanged = 0x80,
      TypeData = 0x100,
      TypeName = Operand_TypeName,
      TypeRId = 0x20,
   }
}
