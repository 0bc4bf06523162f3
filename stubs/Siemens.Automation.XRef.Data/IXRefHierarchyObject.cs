// Stands in for the host framework's Siemens.Automation.XRef.Data interface IXRefHierarchyObject, as the PLC languages name it:
// an object of the cross-reference - its kind, the scope it was found in, its primary object and the runs of data that
// tell the sub-object (a member path), the filter data (array indexes) and the location in the primary object.
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Utilities;

namespace Siemens.Automation.XRef.Data
{
    public interface IXRefHierarchyObject
    {
        XRefObjectType GetXRefObjectType();

        ICoreObject GetScopeObject();

        ICoreObject GetPrimaryObject();

        Binary GetSubObject();

        /// <summary>The run of data after the sub-object (what the reference is bound to).</summary>
        Binary GetBindingObject();

        Binary GetFilterData();

        Binary GetLocation();
    }
}
