/*
 * Declares three small contracts for parameter conversion: a per-call callback collector, a
 * single-callback provider, and a sink for penalty bytes keyed by map id.
 */
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.DebugInfo;

namespace Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand
{
    internal interface ICallParameterConvertResultCollector
    {
        /// <summary>
        /// Takes the uid of an actual parameter, whereas IParameterConvertCallbackProvider creates
        /// its callback with no arguments.
        /// </summary>
        ConvertCallback CreateConvertCallback(int actualParameterUid);
        IEnumerable<IPlusStatement> FinalizeCall();
    }

    internal interface IParameterConvertCallbackProvider
    {
        ConvertCallback CreateConvertCallback();
        IDebugOperand FinalizeCall();
    }

    internal interface IPenaltyBytesManager
    {
        void AddPenaltyBytes(int mapId, int penaltyBytes);
    }
}
