// Stand-in for the host framework: a collection a grid is handed and only reads.
using System.Collections.Generic;

namespace Siemens.Automation.UI.Controls.Grid
{
    public interface IReadOnlyCollection<T> : IEnumerable<T>
    {
        int Count { get; }

        T this[int index] { get; }
    }
}
