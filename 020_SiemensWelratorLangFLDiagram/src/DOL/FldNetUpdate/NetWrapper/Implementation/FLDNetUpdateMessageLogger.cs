/*
 * Reports the messages of a net update for one FLD net. Part-related errors go through the net's
 * NetCheck with the uid of the part or instance. The summary of updated calls goes directly to the
 * error logger. Each logged message is followed by a location navigator that points at the parent
 * block and compile unit. The logger, parent and compile unit are read through net.Dependency on
 * every access rather than cached.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.NetWrapper.Interface;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.NetWrapper.Implementation
{
    internal class FLDNetUpdateMessageLogger : IFLDNetUpdateMessageLogger
    {
        private IFLDNet m_Net;

        public FLDNetUpdateMessageLogger(IFLDNet net)
        {
            if (net == null)
            {
                throw new ArgumentNullException("net");
            }
            m_Net = net;
        }

        private IFLDNet Net
        {
            get { return m_Net; }
        }

        private IErrorLogger ErrorLogger
        {
            get { return Net.Dependency.ErrorLogger; }
        }

        private IBlock Parent
        {
            get { return Net.Dependency.Parent; }
        }

        private int CompileUnitRefID
        {
            get { return CompileUnit.RefID; }
        }

        private ICompileUnit CompileUnit
        {
            get { return Net.Dependency.CompileUnit; }
        }

        private void GenerateError(BlockLogicError errNr, int uid, params object[] errParam)
        {
            // The error is generated first and the navigator is attached afterwards, so the
            // navigator follows the message it belongs to.
            Net.NetCheck.GenerateError(uid, errNr, errParam);
            AddLocationNavigator();
        }

        private void AddLocationNavigator()
        {
            ErrorLogger.AddLocationNavigator(Parent, CompileUnitRefID);
        }

        private string GetCompileUnitTitle()
        {
            return Net.Dependency.CompileUnit.Title;
        }

        #region IFLDNetUpdateMessageLogger

        public void LogMessageForCallsUpdated(int count)
        {
            // A count of zero or less logs nothing, so updates that changed no calls add no
            // message.
            if (count > 0)
            {
                // This message is logged with uid 0 instead of a part uid. It carries the count
                // and the compile unit title as its parameters.
                ErrorLogger.LogError(0, BlockLogicError.BE_LOGIC_M_NET_UPDATE_CALL, count, GetCompileUnitTitle());
                AddLocationNavigator();
            }
        }

        public void LogErrorForUpdateCallFailedForInstance(int uIdOfInstance)
        {
            // This uses the same error code as LogErrorForUpdateCallFailedForPart; the two differ
            // only in where the uid comes from.
            GenerateError(BlockLogicError.BE_LOGIC_W_UPDATECALL_FAILED, uIdOfInstance);
        }

        public void LogErrorForUpdateCallFailedForPart(int uIdOfpart)
        {
            GenerateError(BlockLogicError.BE_LOGIC_W_UPDATECALL_FAILED, uIdOfpart);
        }

        public void LogErrorForUpdateCallFailedForInstructionPart(int uIdOfpart)
        {
            // Instruction parts get their own error code, unlike the generic part and instance
            // failures.
            GenerateError(BlockLogicError.BE_LOGIC_E_UPDATECALL_INSTRUCTION_FAILED,
                            uIdOfpart);
        }

        public void LogErrorForDupplicatedPinNamesInExpandedGenericInterface(int instructionPartUId, string parameterName)
        {
            /* DUP_PIN_NAME_IN_EXPANDED_GENERIC_INTERFACE */
            GenerateError(BlockLogicError.BE_LOGIC_E_UPDATECALL_INSTRUCTION_WITH_DUP_EXPANDED_GENERIC_INTERFACE,
                          instructionPartUId, parameterName);
        }

        public IEnumerable<LanguageEventArgs> GetAlreadyLoggedErrorMessages()
        {
            // If either the logger or its message collection is null, an empty array is returned,
            // so callers can always enumerate the result.
            return ErrorLogger?.ErrorMessages ?? new LanguageEventArgs[0];
        }

        #endregion
    }
}
