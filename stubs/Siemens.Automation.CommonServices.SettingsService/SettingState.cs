// Stand-in for the host framework: Siemens.Automation.CommonServices.SettingsService class SettingState, the state (value)
// of a setting, e.g. the new one a change reports.
using System;

namespace Siemens.Automation.CommonServices.SettingsService
{
    public class SettingState
    {
        public SettingState(object value)
        {
            Value = value;
        }

        public object Value { get; }

        /// <summary>The value as the type asked for (converted where it is stored as another type, e.g. an enum's number).</summary>
        public T GetValue<T>()
        {
            if (Value is T value)
            {
                return value;
            }
            return (T)Convert.ChangeType(Value, typeof(T), System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
