// Stands in for the host framework's Siemens.Automation.Basics.IDlcManager.
namespace Siemens.Automation.Basics
{
    public interface IDlcManager
    {
        IDlc Load(string serviceId, bool throwOnError = false);
        void Unload(object dlc);
    }
}
