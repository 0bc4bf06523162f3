// Stands in for the host framework's Siemens.Automation.XRef.ExtensionContract.XRefSupport class DefaultValue<T>:
// one value a cross-reference filter offers, with the text shown for it.
using Siemens.Automation.Basics;

namespace Siemens.Automation.XRef.ExtensionContract.XRefSupport
{
    public class DefaultValue<T>
    {
        public DefaultValue(T value, MultilingualText displayName)
        {
            Value = value;
            DisplayName = displayName;
        }

        public T Value { get; }

        public MultilingualText DisplayName { get; }
    }
}
