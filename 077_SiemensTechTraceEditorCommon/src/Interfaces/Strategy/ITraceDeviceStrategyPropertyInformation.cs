namespace Siemens.TechTrace.Editor.Interfaces.Strategy
{
    /// <summary>The path in the property view under which a property of a browsable is shown.</summary>
    public interface ITraceDeviceStrategyPropertyInformation
    {
        System.Collections.Generic.IEnumerable<string> GetPropertyPath(Siemens.Automation.Basics.Browsing.IBrowsable browsable, string propertyName);
    }
}
