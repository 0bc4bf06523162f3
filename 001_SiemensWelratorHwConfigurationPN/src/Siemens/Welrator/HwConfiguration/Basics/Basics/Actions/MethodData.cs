using System;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics.Actions
{
    /// <summary>A call of a method of a configuration object: its name, the object, the arguments by name and the value it returns.</summary>
    public class MethodData : IMethodData
    {
        public string Name { get; set; }

        public IConfigObject ConfigObject { get; set; }

        public NameObjectCollection Arguments { get; } = new NameObjectCollection();

        public object ReturnValue { get; set; }

        public T GetParameter<T>(string name)
        {
            return GetParameter(name, default(T));
        }

        /// <summary>The argument of the name as <typeparamref name="T"/>; <paramref name="defaultValue"/> where there is none or it is of another type.</summary>
        public T GetParameter<T>(string name, T defaultValue)
        {
            object value = Arguments[name];
            if (value is T typed)
            {
                return typed;
            }
            if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T)))
            {
                try
                {
                    return (T)Convert.ChangeType(value, Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T), System.Globalization.CultureInfo.InvariantCulture);
                }
                catch (Exception e) when (e is InvalidCastException || e is FormatException || e is OverflowException)
                {
                }
            }
            return defaultValue;
        }
    }
}
