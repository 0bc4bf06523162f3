using System;

namespace Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction
{
   [Flags]
   internal enum InstructionAttributes : byte
   {
      None = 0x00,
      Usages = 0x01,
      GenericInterface = 0x02,
      SymbolInformation = 0x04,

      /// <summary>
      /// 0x01 | 0x02 | 0x04 = 0x07.
      /// </summary>
      Instruction_Attributes = Usages | GenericInterface | SymbolInformation,
      // Members the PLC languages name that this copy lacked (values follow the last one; those the ident storage tests
      // as dirty flags have free bits of their own).
      Address = 8,
      ComponentName = 0x10,
      HasGenericInformation = 10,
      HasStaticData = 11,
      HasXrefInformation = 12,
      InstructionNameModified = 0x40,
      InstructionUsageModified = Usages,
      LibParameterModified = 0x20,
   }
}
