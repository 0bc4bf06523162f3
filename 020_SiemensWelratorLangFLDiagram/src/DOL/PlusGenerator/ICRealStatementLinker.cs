/*
 * Links every debug operand to every real statement derived from the given plus statements,
 * skipping Return statements.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.DebugInfo;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator
{
    static class ICRealStatementLinker
    {
        public static void LinkStatements(
            IEnumerable<IConvertibleOperand> debugOperands, IEnumerable<IPlusStatement> plusStatements)
        {
            // Materialized once as an array, so each statement is converted a single time rather
            // than once per operand.
            IRealStatement[] realStatements = plusStatements
                .Where(s => s.Operation != PlusOperator.Return)
                .Select(s => s.ToRealStatement())
                .ToArray();
            foreach (var operand in debugOperands)
            {
                foreach (var realStatement in realStatements)
                {
                    operand.LinkOperandToRealStatement(realStatement);
                }
            }
        }
    }
}
