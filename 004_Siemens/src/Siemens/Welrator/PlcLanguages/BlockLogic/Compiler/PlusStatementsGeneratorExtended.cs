/*
 * Turns one PLC operation into a list of plus statements with debug operand reads placed around
 * the generated statement. CreatePlusStatements builds the list: for most operators, reads flagged
 * OperationRead come first, then the statement from the base class, then reads flagged
 * OperationWrite, and the list is passed to MergePlusStatements. The DbgShell operator instead
 * yields only a read of its first operand. AddCallInfoToPlusStatement attaches the call info and
 * registers a debug response for each actual parameter that is present, under the statement's UId.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Model;
using Siemens.Automation.Model.Interfaces;
using Siemens.Automation.Model.Utilities;
using Siemens.Welrator.Lang.BlockHandling.Interfaces;
using Siemens.Welrator.Lang.BlockInterface.Interfaces;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo;
using Siemens.Welrator.Lang.PLInterface;
using Siemens.Welrator.Lang.PLInternal;
using Siemens.Welrator.Lang.PLInternal.BlockIfc;
using Siemens.Welrator.Lang.PLInternal.MC7plus;
using Siemens.Welrator.Lang.PLInternal.Objects;
using Siemens.Welrator.Lang.ProDiagSv.Interfaces;
using Siemens.Welrator.Lang.ProDiagSv.Interfaces.NamedValue;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Block.Compiler.SmartCCValidationService;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Internal;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler;
using Siemens.Welrator.PlcLanguages.BlockLogic.InventionInterfaces.PLRegEx.Projection;
using Siemens.Welrator.PlcLanguages.BlockLogic.Plus;
using Siemens.Welrator.PlcLanguages.BlockLogic.Plus.DebugOps;
using Siemens.Welrator.PlcLanguages.Compiler;
using Siemens.Welrator.PlcLanguages.FastCodeDomain;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler
{
    /// <summary>
    /// Keeps debug support, whereas PlusStatementsGeneratorFastCode overrides the same hooks and
    /// produces no debug output.
    /// </summary>
    internal class PlusStatementsGeneratorExtended : PlusStatementsGeneratorBase
    {
        #region Cstor/Dstor

        public PlusStatementsGeneratorExtended
        (
            ICompileUnit                            compileUnit,
            IPlusStatementFactory                   plusStatementFactory,
            IDebugInfoCreator                       debugInfoCreator,
            IDebugOperandReader                     debugOperandReader
        ) : base(compileUnit, plusStatementFactory, debugInfoCreator, debugOperandReader)
        {            
        }

        #endregion

        #region Methods

        protected override List<IPlusStatement> CreatePlusStatements
        (
            PlusOperator                            operation,
            ICallInfo                               callInfo,
            Condition                               condition,
            bool                                    negatedFlag,
            bool                                    condFlag,
            bool                                    enoFlag,
            bool                                    writeFlag,
            bool                                    noInterruptFlag,
            TypeClass[]                             types,
            IList<IReference>                          operands,
            IList<IReference>                          nonUsedActualValuesInDebug
        )
        {
            List<IPlusStatement> result = new List<IPlusStatement>();

            if (operation == PlusOperator.DbgShell)
            {
                // DbgShell needs at least one operand, because only operands[0] is read. It uses
                // that operand's own DebugRequest flags rather than a fixed read or write flag,
                // and no statement is created for it.
                ReadOperand(result, nonUsedActualValuesInDebug, operands[0], operands[0].DebugRequest);
                return result;                
            }

            // add debug reads
            ReadOperands(result, operands, nonUsedActualValuesInDebug, DebugRequestFlags.OperationRead);
            // Sits between the two ReadOperands passes, so before merging, the entries from the
            // OperationRead pass come before this statement and the entries from the
            // OperationWrite pass come after it.
            IPlusStatement plusStatement = CreatePlusStatement(operation, callInfo, condition, negatedFlag, condFlag, enoFlag, writeFlag, noInterruptFlag, types, operands);
            result.Add(plusStatement);
            // add debug writes
            ReadOperands(result, operands, nonUsedActualValuesInDebug, DebugRequestFlags.OperationWrite);

            // Runs only on the non-DbgShell path and only after every entry is in place, so
            // merging sees the whole read, statement, write sequence.
            MergePlusStatements(result);
            return result;
        }
        
        protected override void AddCallInfoToPlusStatement(IPlusStatement plusStatement, ICallInfo callInfo)
        {
            plusStatement.CallInfo = callInfo;

            // Actual parameters are numbered from 1 but operand indexes from 0. With ParaNum 3,
            // parameters 1, 2 and 3 map to operand indexes 0, 1 and 2.
            for (int i = 1; i <= callInfo.ParaNum; i++)
            {
                IReference actualParameter = callInfo.GetActPara(i);
                // A missing parameter is skipped without shifting the rest, so if parameter 2 is
                // null, only indexes 0 and 2 get a debug response.
                if (actualParameter != null) 
                {
                    AddDebugResponseToOperand(plusStatement.UId, actualParameter, i - 1);
                }
            }
        }

        #endregion        
    }
}
