/*
 * Services the From V11 path has beyond IBaseDependency: the ident manager, the FLD gate library
 * and the compile unit.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Dependency;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.From.V11.Dependency
{
	internal interface IDependency : IBaseDependency
	{
		IIdentManager IdentManager { get; }
		IFLDGateLib GateLib { get; }
        ICompileUnit CompileUnit { get; }
    }
}
