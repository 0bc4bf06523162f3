/*
 * Dependency for updating V12 content: like the V11 content update, it offers the ident manager
 * and a settable change flag, and it adds the FLD gate library.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Dependency;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.UpdateV12Content.V12.Dependency
{
    internal interface IDependency : IBaseDependency
    {
        IIdentManager IdentManager { get; }
        bool ContentHasBeenChanged { get; set; }
        IFLDGateLib GateLib { get; }
    }
}
