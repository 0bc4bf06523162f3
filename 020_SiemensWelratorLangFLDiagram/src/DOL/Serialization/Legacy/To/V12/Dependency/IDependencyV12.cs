/*
 * Services for the To V12 path beyond IBaseDependency: ident manager, FLD gate library, compile
 * unit and an operand type string converter, which no other dependency shown here offers.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Dependency;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.To.V12.Dependency
{
    internal interface IDependencyV12 : IBaseDependency
    {
        IIdentManager IdentManager { get; }
        IFLDGateLib GateLib { get; }
        ICompileUnit CompileUnit { get; }
        IOperandTypeStringConverter OperandTypeStringConverter { get; }
    }
}
