/*
 * Dependency for updating V11 content: the ident manager plus a settable ContentHasBeenChanged
 * flag that steps can set when they alter content.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Dependency;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.UpdateV11Content.V12.Dependency
{
    internal interface IDependency : IBaseDependency
    {
        IIdentManager IdentManager { get; }
        bool ContentHasBeenChanged { get; set; }
    }
}
