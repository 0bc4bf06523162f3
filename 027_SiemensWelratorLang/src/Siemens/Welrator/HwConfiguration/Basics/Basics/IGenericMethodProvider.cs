using Siemens.Automation.Basics;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics
{
    /// <summary>
    /// The hardware configuration's diagnostic service that runs a method named by a string on the arguments given by
    /// name (the PLC languages load it as "Siemens.Welrator.HwConfiguration.Diagnostic.GenericMethodProvider", e.g. to
    /// ask whether a controller's OPC UA server is active).
    /// </summary>
    public interface IGenericMethodProvider
    {
        /// <summary>Runs the method; false where the provider knows no such method or it failed.</summary>
        bool CallMethod(string methodName, NameObjectCollection arguments, out object returnValue);
    }
}
