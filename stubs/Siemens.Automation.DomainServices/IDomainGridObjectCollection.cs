// Stands in for the host framework's Siemens.Automation.DomainServices interface IDomainGridObjectCollection, as the PLC languages name it.
using System;
using System.Collections;
namespace Siemens.Automation.DomainServices
{
    public interface IDomainGridObjectCollection : IList
    {
        object Context { get; set; }
        object Filter { get; set; }
        object SortCondition { get; set; }
        bool Contains(IDomainGridObject value);
        void CopyTo(IDomainGridObject[] array, int index);
        IDomainGridObject CreateNewItem(int index);
        void ExecuteQuery();
        int FindDeep(object value);
        IList GetSupportedAttributeValues4NewItem(int index, string attributeId);
        int IndexOf(IDomainGridObject value);
        bool IsAttributeReadOnly4NewItem(int index, string attributeId);
        bool IsAttributeSupported4NewItem(int index, string attributeId);
        IDomainGridObject Lookup(object id);
        void Remove(IDomainGridObject value);
        IDomainGridObject CreateNewItem(int index, string attributeId, object value);
        Type GetAttributeType4NewItem(int index, string attributeId);
        new IDomainGridObject this[int index] { get; }
    }
}
