/*
 * Creates the debug info callback used when expanding a call parameter, passing the compile unit
 * id, both element ids, the reader, the creator and the action list straight to its constructor.
 */
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler;

namespace Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand
{
    using PlusGenerator = Siemens.Welrator.PlcLanguages.BlockLogic;

    internal static class CallParameterExpandDiCallbackFactory
    {
        /// <summary>
        /// A null reader or creator throws ArgumentNullException from the constructor; a null
        /// action list is accepted.
        /// </summary>
        public static IPlusExpandCallback CreateCallBack(
            Section parameterSection,
            int cuId,
            int formalElementId,
            int actualElementId,
            IDebugOperandReader debugOperandReader,
            PlusGenerator.DebugInfo.Plus.Compiler.IDebugInfoCreator debugInfoCreator,
            ICallExpandDiActionList callExpandDiActions)
        {
            return new CallParameterExpandDiCallback(
                cuId,
                formalElementId,
                actualElementId,
                debugOperandReader,
                debugInfoCreator,
                callExpandDiActions);
        }
    }
}
