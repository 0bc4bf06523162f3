// Stands in for the basic engineering COM type library of the controller engineering host (MCOEMBasisESLib;
// no registry serves it): the cross references of the HMI tags, written into the host project.
namespace MCOEMBasisESLib
{
    public interface ICrossRefUtah
    {
        bool CreateHmiReferences(object[] references, string projectPath, System.Guid scope);
    }
}
