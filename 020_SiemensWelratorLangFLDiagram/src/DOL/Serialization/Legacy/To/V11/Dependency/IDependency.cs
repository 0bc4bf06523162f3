/*
 * Services for the To V11 path beyond IBaseDependency: the ident manager and the FLD gate library;
 * unlike the From paths, there is no compile unit.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Dependency;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.To.V11.Dependency
{
    internal interface IDependency : IBaseDependency
    {
        IIdentManager IdentManager { get; }
        IFLDGateLib GateLib { get; }
    }
}
