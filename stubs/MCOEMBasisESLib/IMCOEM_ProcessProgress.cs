// Stands in for the basic engineering COM type library of the controller engineering host (MCOEMBasisESLib;
// no registry serves it): the host's progress display of a running command.
namespace MCOEMBasisESLib
{
    public interface IMCOEM_ProcessProgress
    {
    }
}
