using System;

namespace Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction
{
   [Flags]
   internal enum CodeBlockOperandAttributes : byte
   {
      None = 0x00,
      CodeBlockOperand_ImplicitRegisterPassing = 0x01,
      CodeBlockOperand_SymbolInformationRequested = 0x02,
      CodeBlockOperand_SymbolInformationPathRequested = 0x04,
      CodeBlockOperand_ParameterModified = 0x08,

      /// <summary>
      /// 0x01 | 0x02 | 0x04 | 0x08 = 0x0F; four bits of the byte are left.
      /// </summary>
      CodeBlockOperand_Attributes = CodeBlockOperand_ImplicitRegisterPassing | CodeBlockOperand_SymbolInformationRequested |
                                     CodeBlockOperand_SymbolInformationPathRequested | CodeBlockOperand_ParameterModified,
      // Members the PLC languages name that this copy lacked (values follow the last one; those the ident storage tests
      // as dirty flags have free bits of their own).
      BlockFullQualification = 16,
      ImplictRegisterPassing = CodeBlockOperand_ImplicitRegisterPassing,
      IndirectBlockTrace = 0x20,
      LocalBlockReference = 0x40,
      NwInSrc = 0x80,
      ParameterModified = CodeBlockOperand_ParameterModified,
      SymbolInformationPathRequested = CodeBlockOperand_SymbolInformationPathRequested,
      SymbolInformationRequested = CodeBlockOperand_SymbolInformationRequested,
   }
}
