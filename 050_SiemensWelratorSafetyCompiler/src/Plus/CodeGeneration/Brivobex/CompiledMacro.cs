/*
 * Holds a fixed list of macro operations and replays them in order into a StringBuilder, emitting
 * literal text as it is and operand names through a replacement map.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Siemens.Welrator.Safety.Compiler.Common;
using Siemens.Welrator.Safety.Interface.CodeGeneration;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Brivobex
{
    internal class CompiledMacro : ICompiledMacro
    {
        private readonly IList<MacroOperation> m_Operations;        
        
        public CompiledMacro(List<MacroOperation> operations)
        {
            if (operations == null)
            {
                throw new ArgumentNullException("operations");
            }
            // Kept as a read-only wrapper so that Print cannot alter the operation list.
            m_Operations = operations.AsReadOnly();
        }

        public void Print(StringBuilder stringBuilder, IDictionary<string, string> operandReplacements)
        {
            if (stringBuilder == null)
            {
                throw new ArgumentNullException("stringBuilder");
            }
            if (operandReplacements == null)
            {
                throw new ArgumentNullException("operandReplacements");
            }

            // For operations PrintText "x := " and PrintOperand "IN1" with the map {IN1: "#t"},
            // the output is "x := #t"; with an empty map it is "x := IN1".
            foreach (var operation in m_Operations)
            {
                switch (operation.Type)
                {
                    case MacroOperationType.PrintText:
                        stringBuilder.Append(operation.Operand);
                        break;
                    case MacroOperationType.PrintOperand:
                        string replacement;
                        if (!operandReplacements.TryGetValue(operation.Operand, out replacement))
                        {
                            // An operand missing from the map is printed under its own name
                            // instead of failing.
                            replacement = operation.Operand;
                        }
                        stringBuilder.Append(replacement);
                        break;
                    default:
                        // Text from the operations before the undefined one has already been
                        // appended to the builder when this throws.
                        throw new FCompilerException(
                            string.Format("Operation {0} with operand {1} not defined.", operation.Type, operation.Operand));
                }
            }
        }
    }
}
