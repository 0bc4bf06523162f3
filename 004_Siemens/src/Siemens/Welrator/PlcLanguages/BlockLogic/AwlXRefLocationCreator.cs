using System.Collections.Generic;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Awl;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.STLCallInfo;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.STLXRef;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Gives the parts outside the STL code the statement list's cross-reference locations: it hands each
    /// question to the STL classes that answer it for the statement list itself (OperandGenerator, AwlTables,
    /// CallInfo, STLXRefUpdate, STLLocationContentCheck).
    /// </summary>
    internal class AwlXRefLocationCreator : IAwlXRefLocationCreator
    {
        public CrossRefLocation GetOperandXRefLocation(AwlOperator operation, int unitRefId, int uID)
        {
            return OperandGenerator.GetOperandXRefLocation(operation, unitRefId, uID);
        }

        public CrossRefLocation GetOperandXRefLocation(AwlOperator operation, CrossRefAccessKind accessKind, int unitRefId, int uID)
        {
            return OperandGenerator.GetOperandXRefLocation(operation, accessKind, unitRefId, uID);
        }

        public CrossRefAccessKind Usage(AwlOperator operation, int operandNumber)
        {
            return AwlTables.Usage(operation, operandNumber);
        }

        public CrossRefLocation GetCallInfoXRefLocation(int uid, int netID)
        {
            return CallInfo.GetXRefLocation(uid, netID);
        }

        /// <summary>
        /// The compile unit's ref id is the network id of the locations, as for the STL cross-reference owner.
        /// </summary>
        public IDictionary<int, IList<CrossRefLocation>> GetExpectedLocationsForStatement(IAwlStatement statement, ICompileUnit compileUnit)
        {
            return new STLXRefUpdate(statement, compileUnit, compileUnit.RefID).GetExpectedLocations();
        }

        public ISTLLocationContentCheck CreateSTLLocationContentCheck(IAwlStatementCompilerInternal awlStatementListCompiler, ICompileUnit compileUnit, IBlock parent, Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow.IIdentManager identManager, int compileUnitRefId)
        {
            return new STLLocationContentCheck(awlStatementListCompiler, compileUnit, parent, identManager, compileUnitRefId);
        }
    }
}
