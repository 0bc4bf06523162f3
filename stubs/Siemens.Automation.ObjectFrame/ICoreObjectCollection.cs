// Stands in for the host framework's object frame: a list of objects of the model.
using System.Collections.Generic;

namespace Siemens.Automation.ObjectFrame
{
    public interface ICoreObjectCollection : IEnumerable<ICoreObject>
    {
        int Count { get; }

        ICoreObject this[int index] { get; }
    }
}
