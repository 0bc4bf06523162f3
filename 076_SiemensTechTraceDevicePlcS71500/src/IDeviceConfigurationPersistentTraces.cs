/*
 * Persistent trace settings as an XML-serializable property container; only EnableSaveToCard is
 * writable through this interface, while the measurement count and recording action are read-only.
 */
using Siemens.Automation.Basics.DataBinding;
using Siemens.TechTrace.Device.Plc.S71500.Configuration;
using System.Xml.Serialization;

namespace Siemens.TechTrace.Device.Plc.S71500
{
    internal interface IDeviceConfigurationPersistentTraces : IPropertyContainer, IXmlSerializable
    {
        bool ReadOnly { get; }
        bool EnableSaveToCard { get; set; }
        uint NumberOfMeasurements { get; }
        RecordingAction RecordingAction { get; }
    }
}
