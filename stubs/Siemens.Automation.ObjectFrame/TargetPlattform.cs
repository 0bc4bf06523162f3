// Stands in for the host framework's object frame: the platform a host description is made for.
namespace Siemens.Automation.ObjectFrame
{
    public enum TargetPlattform
    {
        Station
    }
}
