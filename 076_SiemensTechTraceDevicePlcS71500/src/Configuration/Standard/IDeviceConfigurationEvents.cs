/*
 * Event settings as an XML-serializable property container, with a read-only flag and a switch for
 * technology object events.
 */
using System.Xml.Serialization;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.TechTrace.Device.Plc.S71500.Configuration.Standard
{
    internal interface IDeviceConfigurationEvents : IPropertyContainer, IXmlSerializable
    {
        bool ReadOnly { get; set; }

        bool IncludeTechnologyObjectEvents { get; set; }
    }
}
