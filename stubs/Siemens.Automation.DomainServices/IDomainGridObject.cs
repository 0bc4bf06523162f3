// Stands in for the host framework's Siemens.Automation.DomainServices interface IDomainGridObject, as the PLC languages name it.
using System;
using System.Collections;
namespace Siemens.Automation.DomainServices
{
    public interface IDomainGridObject
    {
        bool IsRoot { get; }
        long ErrorState { get; }
        bool IsReadOnly { get; }
        bool IsStructured { get; }
        bool IsStructureReadOnly { get; }
        bool IsCategory { get; }
        object Id { get; }
        IDomainGridObject ParentItem { get; }
        bool IsEmptyRow { get; }
        void Delete();
        IDomainGridObjectCollection GetChildren(string policy, IDomainGridObjectCollectionContext domainGridContext);
        bool IsAttributeSupported(string attributeId);
        bool IsAttributeReadOnly(string attributeId);
        void SetAttribute(string attributeId, object value);
        object GetAttribute(string attributeId);
        void SetStringAttribute(string attributeId, string value);
        string GetStringAttribute(string attributeId);
        void SetAttributeState(string attributeId, long state);
        long GetAttributeState(string attributeId);
        Type GetAttributeType(string attributeId);
        IList GetSupportedAttributeValues(string attributeId);
        void SetTooltip(string attributeId, string tooltipText);
        string GetTooltip(string attributeId);
        string GetCascadedTooltip(string attributeId);
    }
}
