// Stands in for the host framework's Siemens.Automation.DomainServices delegate CheckAgain, as the PLC languages name it: asks again whether a load message still holds when the user acts on it.
namespace Siemens.Automation.DomainServices
{
    public delegate bool CheckAgain(ILoadMessage message);
}
