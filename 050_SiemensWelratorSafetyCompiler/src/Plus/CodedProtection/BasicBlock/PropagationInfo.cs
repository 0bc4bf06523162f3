/*
 * Pairs a macro instruction with one of its propagation macros as an immutable record. The
 * constructor requires both values, and they cannot be replaced afterwards because their setters
 * are private and only the constructor sets them.
 */
using System;
using Siemens.Welrator.Safety.Compiler.Interfaces.Compiler;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BasicBlock
{
    internal class PropagationInfo : IPropagationInfo
    {
        public PropagationInfo(IMacroInstruction macroInstruction, IPropagationMacro propagationMacro)
        {
            // These null checks keep both properties non-null for readers.
            if (macroInstruction == null)
            {
                throw new ArgumentNullException("macroInstruction");
            }
            if (propagationMacro == null)
            {
                throw new ArgumentNullException("propagationMacro");
            }

            MacroInstruction = macroInstruction;
            PropagationMacro = propagationMacro;
        }

        public IMacroInstruction MacroInstruction { get; private set; }

        public IPropagationMacro PropagationMacro { get; private set; }
    }
}
