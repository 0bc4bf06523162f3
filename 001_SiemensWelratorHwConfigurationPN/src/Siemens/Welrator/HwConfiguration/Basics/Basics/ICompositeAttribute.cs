using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics
{
    /// <summary>A structured attribute of a device description: a value (as text) and child attributes.</summary>
    public interface ICompositeAttribute
    {
        string Value { get; }

        IList<ICompositeAttribute> Children { get; }

        int Count { get; }

        bool GetValueAsByte(out byte value);

        bool GetValueAsInt32(out int value);

        bool GetValueAsInt64(out long value);

        bool GetValueAsString(out string value);
    }
}
