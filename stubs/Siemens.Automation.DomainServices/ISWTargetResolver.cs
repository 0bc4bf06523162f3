// Stands in for the host framework's Siemens.Automation.DomainServices.ISWTargetResolver.
namespace Siemens.Automation.DomainServices
{
    public interface ISWTargetResolver
    {
        Siemens.Automation.ObjectFrame.ICoreObject GetSWTarget(Siemens.Automation.ObjectFrame.ICoreObject target);
    }
}
