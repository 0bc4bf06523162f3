using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.Diagnostic.Online
{
    /// <summary>Reads online (diagnostic) attributes of the online objects of a device.</summary>
    public interface IOnlineAccess
    {
        OnlineAccessResult GetAttribute(ICoreObject onlineObject, string attributeName, out object value);
    }
}
