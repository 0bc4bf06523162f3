/*
 * Holds one device-description attribute as fixed text plus a list of child attributes, and
 * converts the text on request. Each GetValueAs method returns false rather than throwing when the
 * text is null or does not fit the target type, and numbers are parsed with the invariant culture.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics
{
    /// <summary>A structured attribute of a device description (as an object's "Xdd:…" attributes hold it): a name, a value
    /// (as text) and child attributes.</summary>
    public class CompositeAttribute : ICompositeAttribute
    {
        public CompositeAttribute(string name, string value, IEnumerable<ICompositeAttribute> children)
        {
            Name = name;
            Value = value;
            // A null child sequence becomes an empty list, so Count and the indexer never meet
            // null; the list is built here from the given children.
            Children = (children ?? Enumerable.Empty<ICompositeAttribute>()).ToList();
        }

        public string Name { get; }

        public string Value { get; }

        public ICompositeAttribute this[int index] => Children[index];

        public IList<ICompositeAttribute> Children { get; }

        public int Count => Children.Count;

        public bool GetValueAsByte(out byte value)
        {
            // NumberStyles.Integer allows surrounding white space and a leading sign, so " 200 "
            // parses while "300" or "-1" fail the byte range 0 to 255 and leave value at 0.
            return byte.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
        }

        public bool GetValueAsInt32(out int value)
        {
            return int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
        }

        public bool GetValueAsInt64(out long value)
        {
            return long.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
        }

        public bool GetValueAsString(out string value)
        {
            value = Value;
            return value != null;
        }

        public bool GetValueAsMultiLanguageString(out Siemens.Automation.Basics.MultiLanguageString value)
        {
            // A null text gives no string and false; any other text, the empty one included, is
            // wrapped and reported as present.
            value = Value == null ? null : new Siemens.Automation.Basics.MultiLanguageString(Value);
            return value != null;
        }
    }
}
