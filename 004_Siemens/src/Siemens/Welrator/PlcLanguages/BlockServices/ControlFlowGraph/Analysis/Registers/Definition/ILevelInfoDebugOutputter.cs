using Siemens.Welrator.PlcLanguages.BlockLogic.JumpsInOutBooleanExpressions.StatementLevelInfo.Debug;

namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Registers.Definition
{
    /// <summary>
    /// The level info debug outputter of the PLC languages (implemented by LevelInfoDebugOutputter).
    /// </summary>
    internal interface ILevelInfoDebugOutputter
    {
        void AddStatementStateInfo(LevelInfoStates levelInfoStates);
    }
}
