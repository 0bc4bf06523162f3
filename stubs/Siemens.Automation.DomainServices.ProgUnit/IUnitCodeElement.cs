// Stands in for the host framework's Siemens.Automation.DomainServices.ProgUnit interface IUnitCodeElement: a code element (block, type, tag table) that belongs to a software unit.
namespace Siemens.Automation.DomainServices.ProgUnit
{
    public interface IUnitCodeElement
    {
    }
}
