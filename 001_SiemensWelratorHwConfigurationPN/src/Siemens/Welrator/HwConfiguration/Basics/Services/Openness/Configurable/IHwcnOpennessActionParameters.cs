using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.Basics.Services.Openness.Configurable
{
    /// <summary>What a call of an action of the public API hands the action: its object and the values of its parameters.</summary>
    public interface IHwcnOpennessActionParameters
    {
        /// <summary>The object the action is called on.</summary>
        ICoreObject CoreObject { get; }

        /// <summary>The value of the named parameter, or the default of T when the call gave none.</summary>
        T GetParameterValue<T>(string name);
    }
}
