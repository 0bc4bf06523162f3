// Stands in for the host framework's Siemens.Automation.XRef.Data interface IDetailedDisplayInformation: what the
// cross-reference shows of one reference (its location and where to go to, more detail, its state).
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;

namespace Siemens.Automation.XRef.Data
{
    public interface IDetailedDisplayInformation
    {
        MultilingualText GetDetailedLocationDescription();

        ILocationNavigator GetDetailedLocationProvider();

        MultilingualText GetMoreDetail();

        XRefObjectState GetState(IXRefHierarchyObject sourceObject, IXRefHierarchyObject referencedObject, ReferenceInfo referenceInfo);
    }
}
