// Stands in for the host framework's Siemens.Automation.ObjectFrame interface IInitializeParams, as the PLC languages name it.
namespace Siemens.Automation.ObjectFrame
{
    public interface IInitializeParams
    {
        /// <summary>The data the object's creator handed for it (<see cref="CreateParams.CustomInitializer"/>).</summary>
        object CustomInitializer { get; }

        /// <summary>The attribute values the creator handed for the object, by attribute name (null when none were handed).</summary>
        System.Collections.Generic.IDictionary<string, object> FlatInitializer { get; }
    }
}
