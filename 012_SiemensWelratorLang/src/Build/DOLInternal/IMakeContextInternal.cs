/*
 * Internal make context that joins the public context with the action and compile-context
 * contracts and adds only a Check4Compile property.
 */
using static Siemens.Welrator.Lang.Make.DOL.MakeContext;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.Lang.Build.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Build.DOLInternal
{
    internal interface IMakeContextInternal : IMakeContext, IActionContext, IMakeCompileContextBase
    {
        Check4NeedsCompile Check4Compile { get; }
    }
}
