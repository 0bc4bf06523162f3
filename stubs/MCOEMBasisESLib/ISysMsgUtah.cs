// Stands in for the basic engineering COM type library of the controller engineering host (MCOEMBasisESLib;
// no registry serves it): the system messages of the controller, a face of the same handler.
namespace MCOEMBasisESLib
{
    public interface ISysMsgUtah
    {
    }
}
