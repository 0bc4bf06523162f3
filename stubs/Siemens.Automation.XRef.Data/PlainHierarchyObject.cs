// Stand-in for the host framework: Siemens.Automation.XRef.Data.PlainHierarchyObject, a cross-reference hierarchy
// object that only holds what it was created with: its kind, its scope object, its primary object and three runs of
// data (the last one the location in the primary object).
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Utilities;

namespace Siemens.Automation.XRef.Data
{
    public class PlainHierarchyObject : IXRefHierarchyObject
    {
        public PlainHierarchyObject(XRefObjectType objectType, ICoreObject scopeObject, ICoreObject primaryObject, Binary primaryData, Binary secondaryData, Binary locationData)
        {
            ObjectType = objectType;
            ScopeObject = scopeObject;
            PrimaryObject = primaryObject;
            PrimaryData = primaryData;
            SecondaryData = secondaryData;
            LocationData = locationData;
        }

        /// <summary>An object with filter data (the array indexes of a member) after its other runs of data.</summary>
        public PlainHierarchyObject(XRefObjectType objectType, ICoreObject scopeObject, ICoreObject primaryObject, Binary primaryData, Binary secondaryData, Binary locationData, Binary filterData)
            : this(objectType, scopeObject, primaryObject, primaryData, secondaryData, locationData)
        {
            FilterData = filterData;
        }

        public XRefObjectType ObjectType { get; }

        public ICoreObject ScopeObject { get; }

        public ICoreObject PrimaryObject { get; }

        public Binary PrimaryData { get; }

        public Binary SecondaryData { get; }

        public Binary LocationData { get; }

        public Binary FilterData { get; } = Binary.Empty;

        public XRefObjectType GetXRefObjectType() => ObjectType;

        public ICoreObject GetScopeObject() => ScopeObject;

        public ICoreObject GetPrimaryObject() => PrimaryObject;

        public Binary GetSubObject() => PrimaryData;

        public Binary GetBindingObject() => SecondaryData;

        public Binary GetFilterData() => FilterData;

        public Binary GetLocation() => LocationData;
    }
}
