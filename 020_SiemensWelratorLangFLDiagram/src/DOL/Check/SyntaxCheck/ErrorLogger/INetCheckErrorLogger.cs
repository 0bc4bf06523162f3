/*
 * Declares the logger that net syntax checks report through: it exposes the underlying
 * IErrorLogger, tells whether errors are present, adds parser messages and location navigators,
 * and raises errors from one ErrorInfo, a list of them, or a uid with an error number and any
 * count of extra parameters.
 */
using System.Collections.Generic;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Check.SyntaxCheck.ErrorLogger
{
    internal interface INetCheckErrorLogger
    {
        // Properties
        IErrorLogger ErrorLogger { get; }

        // Methods
        bool ErrorLogContainsError();
        IMessageCell GetErrorMessage(bool isOperandValid);
        void AddParserErrorMessage(IMessageCell message, int uid);
        void AddLocationNavigator(ICompileUnit compileUnit);
        void ClearMessageFromErrorLogger(int iStartIndex);
        void GenerateError(ErrorInfo errorInfo);
        void GenerateError(IList<ErrorInfo> errorInfoList);
        void GenerateError(int uid, BlockLogicError errNr, params object[] errParam);
        bool IsMessageAlreadyLogged(int uid, BlockLogicError messageNr, string helpId = null);
        bool CheckForUidErrorMessage(int uid);
    }
}
