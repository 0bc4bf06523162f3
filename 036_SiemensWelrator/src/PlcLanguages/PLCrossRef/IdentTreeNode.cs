/*
 * Looks up where an ident is used for the given cross-reference access kinds. It returns a result
 * telling whether the lookup succeeded, along with the containing IEC PL object and the location
 * within it.
 */
using Siemens.Automation.CommonServices.Library.Interfaces;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ProjectManager.ObjectTree;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DotNet;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.PLCrossRef
{
    public interface IXRefLookup
    {
        IXRefLookupResult FindUsage(IIdent ident, params CrossRefAccessKind[] accessKind);
    }

    public interface IXRefLookupResult
    {
        bool Success { get; }

        IIECPLObject Container { get; }

        CrossRefLocation Location { get; }
    }
}
