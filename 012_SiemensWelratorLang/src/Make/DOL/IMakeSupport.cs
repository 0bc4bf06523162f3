/*
 * Per-block make helpers keyed by ICoreObject: compilable and generator lookup, interface and body
 * building that each return a bool, and body ident adaptation that returns nothing.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.PLInterface.Blocks;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.Build.DOLExternal;
using static Siemens.Welrator.Lang.Make.DOL.MakeContext;

namespace Siemens.Welrator.Lang.Make.DOL
{
    public interface IMakeSupport
    {
        Compilable GetCompilable(ICoreObject iecplObject);
        ICompilableGenerator GetGenerator(CompilableGenerator generatorId);

        bool BuildBlockInterface(ICoreObject iecplObject);

        void CheckAndAdaptBodyIdents(ICoreObject iecplObject);

        bool BuildBlockBody(ICoreObject iecplObject);
    }
}
