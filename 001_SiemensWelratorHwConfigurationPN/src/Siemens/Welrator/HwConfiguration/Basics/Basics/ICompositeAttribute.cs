using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics
{
    /// <summary>A structured attribute of a device description: a value (as text) and child attributes.</summary>
    public interface ICompositeAttribute
    {
        /// <summary>The attribute's name (e.g. VALUE, DESCRIPTION).</summary>
        string Name { get; }

        string Value { get; }

        /// <summary>The child attribute at the index.</summary>
        ICompositeAttribute this[int index] { get; }

        IList<ICompositeAttribute> Children { get; }

        int Count { get; }

        bool GetValueAsByte(out byte value);

        bool GetValueAsInt32(out int value);

        bool GetValueAsInt64(out long value);

        bool GetValueAsString(out string value);

        bool GetValueAsMultiLanguageString(out Siemens.Automation.Basics.MultiLanguageString value);
    }
}
