// Stand-in for the host framework: Siemens.Automation.Openness.Mapper interface IMapperInstance, the service of a working
// context that hands out its Openness mapper (the mapping between Openness objects and the core objects).
namespace Siemens.Automation.Openness.Mapper
{
    public interface IMapperInstance
    {
        IMapper GetMapper();
    }
}
