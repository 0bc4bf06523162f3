// Stands in for the host framework's Siemens.Automation.FrameApplication interface IHierarchyFrame: a frame that
// holds child frames.
using System.Collections.Generic;

namespace Siemens.Automation.FrameApplication
{
    public interface IHierarchyFrame : IFrame
    {
        IEnumerable<T> GetChildFramesRecursive<T>();

        /// <summary>The frames of the type held directly by this one.</summary>
        IEnumerable<T> GetChildFrames<T>();
    }
}
