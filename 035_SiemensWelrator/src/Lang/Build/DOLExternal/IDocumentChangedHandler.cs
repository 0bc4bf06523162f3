/*
 * Declares a handler whose one method receives the project's ISplSwTarget targets when the project
 * opens.
 */
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.Lang.SwTarget.DOLExternal;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.Build.DOLExternal
{
    [PublicUse]
    public interface IDocumentChangedHandler
    {
        void OnProjectOpen(IEnumerable<ISplSwTarget> targets);
    }
}
