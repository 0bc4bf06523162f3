// Stands in for the host framework's Siemens.Automation.ObjectFrame.Filter interface IResultReader: reads the rows of the
// result of an object-frame query one by one (Read), each with its values by index and what each value is.
using System;

namespace Siemens.Automation.ObjectFrame.Filter
{
    public interface IResultReader : IDisposable
    {
        bool Read();
        int ValueCount { get; }
        IResultInfo ValueInfo(int index);
        object this[int index] { get; }
    }
}
