using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities
{
    /// <summary>The links a change of the model added or removed, as a link handler is told of them.</summary>
    public interface IChangedLinks : IEnumerable<IChangedLink>
    {
        /// <summary>The changed link at the position (in the order the links changed).</summary>
        IChangedLink this[int index] { get; }

        /// <summary>How many links changed.</summary>
        int Count { get; }
    }
}
