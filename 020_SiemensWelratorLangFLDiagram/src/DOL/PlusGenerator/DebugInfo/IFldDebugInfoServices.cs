/*
 * Bundles the debug-info helpers for one net: the creator, two part-status calculators, the
 * operand source, the language-convert creator, the logic calculator and the call store. The
 * factory builds the bundle from a net, a statement compiler, a debug-info creator and an operand
 * reader. For fast code execution it builds the bundle from only the net and the debug-info
 * creator.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.DebugInfo
{
    internal interface IFldDebugInfoServices
    {
        IDebugInfoCreator DebugInfoCreator { get; }
        IPartStatusCalculator PartStatusCalculator { get; }
        IICPartStatusCalculator ICPartStatusCalculator { get; }
        IDebugOperandSource OperandSource { get; }
        ILanguageConvertDebugInfoCreator LangConvertDebugInfo { get; }
        ILogicCalculator LogicCalculator { get; }
        ICallStore CallStore { get; }
    }

    internal interface IFldDebugInfoServicesFactory
    {
        IFldDebugInfoServices Create(IFLDNet net, IPlusStatementCompiler statementListCompiler, IDebugInfoCreator debugInfoCreator, IDebugOperandReader debugOperandReader);
        IFldDebugInfoServices CreateForFastCodeExecution(IFLDNet net, IDebugInfoCreator debugInfoCreator);
    }
}
