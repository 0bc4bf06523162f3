/*
 * Dependency for the current net writer: the FLD net to write into, plus the ident manager and the
 * FLD gate library.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Dependency;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.NetWriter.Current.Dependency
{
    internal interface IDependency : IBaseDependency
    {
        IFLDNet Net { get; }
        IIdentManager IdentManager { get; }
        IFLDGateLib GateLib { get; }
    }
}
