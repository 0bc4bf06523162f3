/*
 * Collects per-parameter convert providers for one call and, when the call is finished, works out
 * the call's RLO debug value and attaches it to the call's uid in the compile unit. Each
 * CreateConvertCallback asks the factory for a provider keyed by the actual parameter uid and
 * keeps it, and FinalizeCall later asks those providers for their own RLO operands. All parameter
 * callbacks must therefore be created before FinalizeCall runs. The optional action list decides
 * whether ENO or EN is disabled, which changes the value computed or skips it.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Interface;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.DebugInfo;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Calc;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler;
using Siemens.Welrator.PlcLanguages.PLInterface;


namespace Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand
{
    internal class CallParameterConvertResultDiCollector : ICallParameterConvertResultCollector
    {
        private readonly int m_CompileUnitId;
        private readonly ICallInfo m_CallInfo;
        private readonly IDebugInfoCreator m_DebugInfoCreator;
        private readonly IDebugOperandReader m_DebugOperandReader;
        private readonly IDebugOperand m_RloBeforeCall;
        private readonly System.Func<int, IParameterConvertCallbackProvider> m_ProviderFactory;
        /// <summary>
        /// This list may be null, and FinalizeCall then treats the call as having neither ENO nor
        /// EN disabled.
        /// </summary>
        private readonly ICallExpandDiActionList m_CallDiExpandDiActions;
        private readonly IList<IParameterConvertCallbackProvider> m_ParameterConverts = new List<IParameterConvertCallbackProvider>();

        public CallParameterConvertResultDiCollector(int compileUnitId, ICallInfo callInfo, 
            IDebugInfoCreator debugInfoCreator, 
            IDebugOperandReader debugOperandReader, IDebugOperand rloBeforeCall, 
            System.Func<int, IParameterConvertCallbackProvider> providerFactory,
            ICallExpandDiActionList callDiExpandDiActions)
        {
            if (debugInfoCreator == null)
            {
                throw new System.ArgumentNullException("debugInfoCreator");
            }
            if (debugOperandReader == null)
            {
                throw new System.ArgumentNullException("debugOperandReader");
            }
            if (rloBeforeCall == null)
            {
                throw new System.ArgumentNullException("rloBeforeCall");
            }
            if (providerFactory == null)
            {
                throw new System.ArgumentNullException("providerFactory");
            }

            m_CompileUnitId = compileUnitId;
            m_CallInfo = callInfo;
            m_DebugInfoCreator = debugInfoCreator;
            m_DebugOperandReader = debugOperandReader;
            m_RloBeforeCall = rloBeforeCall;
            m_ProviderFactory = providerFactory;
            m_CallDiExpandDiActions = callDiExpandDiActions;
        }

        public ConvertCallback CreateConvertCallback(int actualParameterUid)
        {
            IParameterConvertCallbackProvider paramConvert = m_ProviderFactory(actualParameterUid);
            // Providers are kept in creation order, and FinalizeCall reads every stored provider,
            // so a provider created after finalizing would be ignored.
            m_ParameterConverts.Add(paramConvert);
            return paramConvert.CreateConvertCallback();
        }

        public IEnumerable<IPlusStatement> FinalizeCall()
        {
            IEnumerable<IPlusStatement> newPStatements = Enumerable.Empty<IPlusStatement>();

            // The null-conditional with == true turns a missing action list into false rather than
            // null.
            bool isDisabled = m_CallDiExpandDiActions?.HasDisabledEno(m_CompileUnitId, m_CallInfo.UId) == true;
            bool isSetRloOn = m_CallInfo.ENConnected;

            IDebugValue debugValue;
            // When ENO is disabled and EN is not connected, the result is a constant true bit
            // built with the pre-call RLO value, and no statements are emitted.
            if (isDisabled && !isSetRloOn)
            {
                debugValue = m_DebugInfoCreator.Get<IConstant>().GetBit(true, m_RloBeforeCall.DebugValue);
            }
            else if (isDisabled)
            {
                // Leave old debug values for false path
                debugValue = m_RloBeforeCall.DebugValue;
            }
            else
            {
                // When EN is disabled, the method returns without attaching any debug value, so
                // the call gets no RLO entry.
                bool isRemoved = m_CallDiExpandDiActions?.HasDisabledEn(m_CompileUnitId, m_CallInfo.UId) == true;
                if (isRemoved)
                {
                    return newPStatements;
                }

                List<IPlusStatement> newPStatementList = new List<IPlusStatement>();

                ReadDebugOperand<IDebugValue> readRlo = m_DebugOperandReader.ReadRlo();
                newPStatementList.AddRange(readRlo.PlusStatements);
                IDebugValue calledRlo = readRlo.Value;
                // Providers whose FinalizeCall returns null are dropped, so the parameter array
                // may be shorter than the number of callbacks created.
                IDebugOperand[] paramRlos = m_ParameterConverts.Select(pc => pc.FinalizeCall()).Where(dv => dv != null).ToArray();
                IDebugValue[] callParameters = paramRlos.Select(paramRlo => paramRlo.DebugValue).ToArray();
                // The new RLO comes from the RLO before the call, the RLO read after it and the
                // remaining parameter RLOs; the read statements are returned so that they are
                // emitted for the call.
                debugValue = m_DebugInfoCreator.Get<ICall>().CalculateRlo(m_RloBeforeCall.DebugValue, calledRlo, callParameters);
                newPStatements = newPStatementList;
            }

            // Every path except the EN-disabled return reaches this line, and the value is
            // attached as a Bool under this call's uid.
            debugValue.Attach(m_CompileUnitId, m_CallInfo.UId, Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.Bool);
            return newPStatements;
        }
    }
}
