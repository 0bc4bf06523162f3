/*
 * Implements INetCheckErrorLogger with members that do nothing: each query returns false or null,
 * and each logging or clearing call discards its arguments. Code written against the interface can
 * therefore run its checks without recording or reporting any message.
 */
#region using

using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using Siemens.Welrator.PlcLanguages.PLInterface;
using System;
using System.Collections.Generic;

#endregion

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Check.SyntaxCheck.ErrorLogger
{
    internal class DummyErrorLogger : INetCheckErrorLogger
    {
        /// <summary>
        /// Returns null, so a caller that reads the underlying logger through this object gets no
        /// logger to write into.
        /// </summary>
        public IErrorLogger ErrorLogger => null;

        IErrorLogger INetCheckErrorLogger.ErrorLogger => ErrorLogger;
        public void AddLocationNavigator(ICompileUnit compileUnit)
        {
            
        }

        public void AddParserErrorMessage(Siemens.Automation.CommonServices.IMessageCell message, int uid)
        {
           
        }

        /// <summary>
        /// Returns false for any uid, error number and help id, so no message ever counts as
        /// already logged.
        /// </summary>
        public bool IsMessageAlreadyLogged(int uid, BlockLogicError messageNr, string helpId = null)
        {
            return false;
        }

        public bool CheckForUidErrorMessage(int uid)
        {
            return false;
        }

        public void ClearMessageFromErrorLogger(int iStartIndex)
        {

        }

        /// <summary>
        /// Returns false because none of the GenerateError overloads records anything.
        /// </summary>
        public bool ErrorLogContainsError()
        {
            return false;
        }

        public void GenerateError(IList<ErrorInfo> errorInfoList)
        {

        }

        public void GenerateError(ErrorInfo errorInfo)
        {

        }

        public void GenerateError(int uid, BlockLogicError errNr, params Object[] errParam)
        {

        }
        public Siemens.Automation.CommonServices.IMessageCell GetErrorMessage(bool isOperandValid)
        {
            return null;
        }
    }
}
