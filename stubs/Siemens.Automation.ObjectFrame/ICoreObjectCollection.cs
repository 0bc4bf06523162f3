// Stands in for the host framework's object frame: a list of objects of the model, released after use.
using System;
using System.Collections.Generic;

namespace Siemens.Automation.ObjectFrame
{
    public interface ICoreObjectCollection : IEnumerable<ICoreObject>, IDisposable
    {
        int Count { get; }

        ICoreObject this[int index] { get; }
    }
}
