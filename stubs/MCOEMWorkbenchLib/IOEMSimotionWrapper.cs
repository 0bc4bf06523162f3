// Stands in for the workbench COM type library of the motion-control engineering host (MCOEMWorkbenchLib;
// no registry serves it): the host's wrapper around a snap-in's frame, whose displayed properties
// (item text, tab icon: DockableFramePropertieIds) a snap-in changes by their code.
namespace MCOEMWorkbenchLib
{
    public interface IOEMSimotionWrapper
    {
        void ChangeProperty(uint propertyId, object value);
    }
}
