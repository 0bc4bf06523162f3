// Stands in for the basic engineering COM type library of the controller engineering host (MCOEMBasisESLib;
// no registry serves it): the handler's binding to the host project, and its object descriptions by id.
namespace MCOEMBasisESLib
{
    public interface IInternalsUtah
    {
        void SetProjectPtr(object snapIn, object projectPtr);

        S7OD GetS7ODByID(System.Guid objID, object projectPtr);
    }
}
