/*
 * Serializes an LTT configuration container to and from device XML by passing the container, ident
 * flag, version and subtype unchanged to the shared base serializer.
 */
using Siemens.TechTrace.Editor.Common;
using Siemens.TechTrace.Editor.Common._Helper;
using Siemens.TechTrace.Editor.Interfaces.TraceManagement;

namespace Siemens.TechTrace.Device.Plc.S71500.Configuration.Ltt
{
  internal class LttDeviceXmlSerializer : BaseDeviceXmlSerializer
  {
    public LttDeviceXmlSerializer(LttConfigurationContainer lttConfigurationContainer, IdentManagerXmlFlag flag, string version, string subType)
      : base(lttConfigurationContainer, flag, version, subType) { }
  }
}
