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

        public MultiLanguageString Name { get; }

        public object Value { get; }

        public override string ToString() => Name?.ToString() ?? string.Empty;
    }
}
