using Siemens.Automation.Basics;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics.Actions
{
    /// <summary>A call of a named method of a configuration object: its arguments in, its return value out.</summary>
    public interface IMethodData
    {
        string Name { get; set; }

        /// <summary>The object the method is called on.</summary>
        IConfigObject ConfigObject { get; set; }

        NameObjectCollection Arguments { get; }

        object ReturnValue { get; set; }

        /// <summary>The argument of the name as <typeparamref name="T"/>; default when it is missing.</summary>
        T GetParameter<T>(string name);

        T GetParameter<T>(string name, T defaultValue);
    }
}
