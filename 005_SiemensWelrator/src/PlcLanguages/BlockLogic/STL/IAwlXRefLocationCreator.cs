using System.Collections.Generic;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.STL
{
    /// <summary>
    /// The UIDs and ref ids passed in identify the location inside the compile unit; they are not
    /// checked here.
    /// </summary>
    public interface IAwlXRefLocationCreator
    {
        /// <summary>
        /// Method to get the CrossRefLocation for an AWL Operation
        /// </summary>
        /// <param name="operation"></param>
        /// <param name="unitRefId"></param>
        /// <param name="uID"></param>
        /// <returns></returns>
        CrossRefLocation GetOperandXRefLocation(AwlOperator operation, int unitRefId, int uID);

        /// <summary>
        /// Method to get the CrossRefLocation for an AWL Operation
        /// </summary>
        /// <param name="operation"></param>
        /// <param name="unitRefId"></param>
        /// <param name="uID"></param>
        /// <returns></returns>
        CrossRefLocation GetOperandXRefLocation(AwlOperator operation, CrossRefAccessKind accessKind, int unitRefId, int uID);

        /// <summary>
        /// Calculates the current usage of a specified operand of an AWL statement.
        /// Depending on the statement type and the operand's number within the statement the usage might be either read, write, read/write.
        /// </summary>
        /// <param name="operation">The AWL operator for which the usage should be obtained.</param>
        CrossRefAccessKind Usage(AwlOperator operation, int operandNumber);

        /// <summary>
        /// Method to get the CrossRefLocation of a call info
        /// </summary>
        /// <param name="uid"></param>
        /// <param name="netID"></param>
        /// <returns></returns>
        CrossRefLocation GetCallInfoXRefLocation(int uid, int netID);

        /// <summary>
        /// Method to get a dictionary containing a collection of the LocationTokenTypes for all operands of the given AWL statement
        /// </summary>
        /// <param name="statement">statement for which the expected LocationTokenTypes should be returned</param>
        /// <returns>returns a dictionary containing all token types for the given AWL statement</returns>
        IDictionary<int, IList<CrossRefLocation>> GetExpectedLocationsForStatement(IAwlStatement statement, ICompileUnit compileUnit);

        /// <summary>
        /// Method to get an STLLocationContentCheck which can validate location content for the SubLocationsExplorer of a ReferenceCountCheckContext
        /// </summary>
        /// <param name="awlStatementListCompiler"></param>
        /// <param name="compileUnit"></param>
        /// <param name="parent"></param>
        /// <param name="identManager"></param>
        /// <returns></returns>
        /// <seealso cref="ISTLLocationContentCheck"/>
        ISTLLocationContentCheck CreateSTLLocationContentCheck(IAwlStatementCompilerInternal awlStatementListCompiler, ICompileUnit compileUnit, IBlock parent, Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow.IIdentManager identManager, int compileUnitRefId);
    }
}
