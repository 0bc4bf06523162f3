// Stand-in for the host framework: Siemens.Automation.DomainModel.BaseDeviceData, the type name of the base of
// devices (stations).
namespace Siemens.Automation.DomainModel
{
    public static class BaseDeviceData
    {
        public const string FullName = "Siemens.Automation.DomainModel.BaseDeviceData";
    }
}
