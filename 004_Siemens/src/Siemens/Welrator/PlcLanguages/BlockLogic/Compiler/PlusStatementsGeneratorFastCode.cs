/*
 * Generates plus statements for a PLC operation without any debug support. CreatePlusStatements
 * returns only the statement built by the base class, or an empty list for the DbgShell operator,
 * and does no merging. AppendPendingDebugRequests and AddDebugResponseToOperand have empty bodies,
 * so pending debug requests and per-operand responses are dropped. AddCallInfoToPlusStatement only
 * attaches the call info.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.CommonServices.Library.Interfaces;
using Siemens.Welrator.Lang.BlockHandling.Interfaces;
using Siemens.Welrator.Lang.BlockInterface.Interfaces;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo;
using Siemens.Welrator.Lang.PLInterface;
using Siemens.Welrator.Lang.PLInternal;
using Siemens.Welrator.Lang.PLInternal.BlockIfc;
using Siemens.Welrator.Lang.PLInternal.MC7plus;
using Siemens.Welrator.Lang.PLInternal.Objects;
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
    internal class PlusStatementsGeneratorFastCode : PlusStatementsGeneratorBase
    {
        #region Cstor/Dstor

        public PlusStatementsGeneratorFastCode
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

        /// <summary>
        /// Empty override: the statement list is left unchanged and pendingDebugRequests are
        /// ignored.
        /// </summary>
        public override void AppendPendingDebugRequests
        (
            IList<IPlusStatement>                   plusStatements,
            IList<IReference>                          pendingDebugRequests
        )
        {            
        }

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

            // DbgShell produces no statement here, so callers get an empty list for it, unlike the
            // extended generator, which reads the first operand.
            if (operation == PlusOperator.DbgShell)
            {                
                return result;                
            }
            
            // The result always holds exactly this one statement, so no merge step is needed, and
            // nonUsedActualValuesInDebug is not used on this path.
            IPlusStatement plusStatement = CreatePlusStatement(operation, callInfo, condition, negatedFlag, condFlag, enoFlag, writeFlag, noInterruptFlag, types, operands);
            result.Add(plusStatement);

            return result;
        }

        protected override void AddCallInfoToPlusStatement(IPlusStatement plusStatement, ICallInfo callInfo)
        {
            // There is no loop over the actual parameters, because this generator registers no
            // debug responses.
            plusStatement.CallInfo = callInfo;            
        }

        /// <summary>
        /// Empty override, so any call that reaches it from shared code records no debug response
        /// for the operand.
        /// </summary>
        protected override void AddDebugResponseToOperand(int statementUid, IReference reference, int operandIndex)
        {            
        }

        #endregion
    }
}
