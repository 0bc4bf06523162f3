using System.Collections.Generic;
using Siemens.Welrator.Lang.SwTarget.DOLExternal.SwTarget;

namespace Siemens.Welrator.Lang.SwTarget.DOLInternal.TargetService
{
    /// <summary>
    /// The sw target service, as its users call it: the software targets of the project, and the
    /// target of an id (null when none).
    /// </summary>
    public interface ISwTargetService
    {
        IEnumerable<ISwTarget> Targets { get; }

        ISwTarget TryGetTarget(ISwTargetId id);
    }
}
