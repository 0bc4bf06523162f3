// Stands in for the host framework's Siemens.Automation.DomainModel class OnlineBackupData: the model class of an online
// backup of a device, which the safety object builders test core objects against.
namespace Siemens.Automation.DomainModel
{
    public static class OnlineBackupData
    {
    }
}
