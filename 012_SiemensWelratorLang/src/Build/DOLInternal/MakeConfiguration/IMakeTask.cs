/*
 * Describes one step of a make: its id, its place among the tasks, the node order it requires, the
 * make item kinds it answers for, and whether it depends on the compile scope. Run reports the
 * nodes it found erroneous.
 */
namespace Siemens.Welrator.Lang.Build.DOLInternal.MakeConfiguration
{
    using System.Collections.Generic;
    using Siemens.Welrator.Lang.Build.DOLInternal.Logging;
    using Siemens.Welrator.Lang.SwTarget.DOLExternal.SwTarget;

    /// <summary>
    /// The make task, as its users call it.
    /// </summary>
    public interface IMakeTask
    {
        string Id { get; }

        int Order { get; }

        MakeNodeOrdering RequiredMakeNodeOrder { get; }

        HashSet<string> Responsible4Kind { get; }

        MakeTaskResult Run(IEnumerable<IMakeTreeNode> makeNodes, ISwTarget swTarget, ILoggerProvider makeLoggerProvider);

        bool IsScopeDependent { get; }
    }
}
