// Stands in for the host framework's Siemens.Automation.XRef.ExtensionContract.DataSource interface IXRefDataCollector, as the PLC languages name it (the DLC that collects the cross-reference data):
// references are added and removed by source object, whether a recreate of the data is running.
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.XRef.Data;

namespace Siemens.Automation.XRef.ExtensionContract.DataSource
{
    public interface IXRefDataCollector
    {
        /// <summary>Whether the cross-reference data is being recreated.</summary>
        bool RecreateInProgress { get; }

        void AddReference(IXRefHierarchyObject sourceObject, IXRefHierarchyObject referencedObject, ReferenceInfo referenceInfo);

        void RemoveReference(IXRefHierarchyObject sourceObject, IXRefHierarchyObject referencedObject, XRefRelationType relationType);

        void RemoveReferencesOfSourceObjectWithLocation(IXRefHierarchyObject sourceObject);

        void RemoveReferencesOfParentSourceObject(IBrowsable sourceObject);

        void RemoveObject(IXRefHierarchyObject sourceObject);

        void RemoveObject(IBrowsable sourceObject);
    }
}
