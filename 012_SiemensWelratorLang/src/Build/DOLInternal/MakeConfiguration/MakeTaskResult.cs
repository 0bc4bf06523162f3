using System.Collections.Generic;

namespace Siemens.Welrator.Lang.Build.DOLInternal.MakeConfiguration
{
    /// <summary>
    /// What a make task's Run reports: the make nodes it found erroneous. The default result lists none,
    /// so a task that returns it reports no failure.
    /// </summary>
    public struct MakeTaskResult
    {
        public IEnumerable<IMakeTreeNode> ErroneousNodes { get; set; }
    }
}
