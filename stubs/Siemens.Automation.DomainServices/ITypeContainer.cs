// Stand-in for the host framework: Siemens.Automation.DomainServices.ITypeContainer, offered by the type id provider of
// an imported type: the key of the type in its container.
namespace Siemens.Automation.DomainServices
{
    public interface ITypeContainer
    {
        uint TypeKey { get; }
    }
}
