/*
 * Declares the contract shared by every logic object a device strategy creates: property access,
 * error texts, property validators, and writing its device data as XML.
 */
namespace Siemens.TechTrace.Editor.Interfaces.Strategy
{
    /// <summary>A logic object a trace device strategy creates: its properties, errors and device data.</summary>
    public interface ITraceDeviceLogic : Siemens.Automation.Basics.DataBinding.IPropertyContainer, Siemens.Automation.Basics.IWorkingContextProvider, IDataVersionInformation
    {
        event System.EventHandler DeviceDataChanged;
        System.Collections.Generic.IEnumerable<Siemens.Automation.Basics.MultiLanguageString> ErrorDescriptions { get; }
        Siemens.Automation.Basics.DataBinding.IPropertyValidateValue GetPropertyValidator(string propertyName);
        /// <summary>
        /// The reason is passed along with the XmlWriter, so one logic can write different device
        /// data depending on why it is saved.
        /// </summary>
        void WriteDeviceData(System.Xml.XmlWriter xmlWriter, Siemens.TechTrace.Editor.Interfaces.TraceManagement.WriteDeviceDataReason reason);
        void UpdateStart();
        void UpdateFinish();
    }
}
