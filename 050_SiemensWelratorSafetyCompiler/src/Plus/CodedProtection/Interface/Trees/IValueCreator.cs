/*
 * Creates values for one macro instruction and returns nothing, so its effect shows only in the
 * state it changes.
 */
using Siemens.Welrator.Safety.Compiler.Interfaces.Compiler;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees {
  internal interface IValueCreator {
    void CreateValues(IMacroInstruction macroInstruction);
  }
}
