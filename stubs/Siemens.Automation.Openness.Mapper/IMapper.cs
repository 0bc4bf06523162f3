// Stands in for the host framework's Siemens.Automation.Openness.Mapper interface IMapper, as the PLC languages name it.
namespace Siemens.Automation.Openness.Mapper
{
    public interface IMapper
    {
    }
}
