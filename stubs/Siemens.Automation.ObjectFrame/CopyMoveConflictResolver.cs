// Stand-in for the host framework: Siemens.Automation.ObjectFrame class CopyMoveConflictResolver, which resolves the name
// conflicts of a copy or move into a context in the way given.
using System;

namespace Siemens.Automation.ObjectFrame
{
    public class CopyMoveConflictResolver
    {
        public CopyMoveConflictResolver(ICoreContext targetContext, ConflictResolution resolution)
        {
            TargetContext = targetContext ?? throw new ArgumentNullException(nameof(targetContext));
            Resolution = resolution;
        }

        public ICoreContext TargetContext { get; }

        public ConflictResolution Resolution { get; }
    }
}
