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
      Instruction_Attributes = Usages | GenericInterface | SymbolInformation
   }
}
