using Siemens.Automation.Basics;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics.Actions
{
    /// <summary>A value to choose from for a property, with the name shown for it.</summary>
    public class NamedValue
    {
        public NamedValue(MultiLanguageString name, object value)
        {
            Name = name;
            Value = value;
        }

        /// <summary>The name as the framework's text interface (a <see cref="MultiLanguageString"/>).</summary>
        public NamedValue(IMultiLanguageString name, object value)
            : this(name as MultiLanguageString, value)
        {
        }

        public MultiLanguageString Name { get; }

        public object Value { get; }

        public override string ToString() => Name?.ToString() ?? string.Empty;
    }
}
