/*
 * Hands out AND, OR, XOR and nested logic operations and holds the current RLO. It also saves and
 * retrieves an RLO per tab wire uid.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.DebugInfo
{
    internal interface ILogicCalculator
    {
        ILogicOperation And();
        ILogicOperation Or();
        ILogicOperation NestedOr();
        ILogicOperation NestedAnd();
        ILogicOperation Xor();

        IDebugOperand Rlo { get; set; }
        IDebugOperand LadLogicRloWithouPowerFlowIn { get; set; }

        void SaveRloAtTab(int tabWireUid);
        IDebugOperand GetRloAtTab(int tabWireUid);
    }
}
