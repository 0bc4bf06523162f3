// Stands in for the host framework's Siemens.Automation.ObjectFrame.NameService.INameService.
namespace Siemens.Automation.ObjectFrame.NameService
{
    public interface INameService
    {
        NameServiceResult GetUniqueValue(Siemens.Automation.ObjectFrame.ICoreContext context, object scope, Siemens.Automation.ObjectFrame.Meta.IObjectTypeInfo objectType, object attributeInfo, string value, object reserved1 = null, object reserved2 = null);
        /// <summary>The same, with what to do where a textual reference takes the value.</summary>
        NameServiceResult GetUniqueValue(Siemens.Automation.ObjectFrame.ICoreContext context, object scope, Siemens.Automation.ObjectFrame.Meta.IObjectTypeInfo objectType, object attributeInfo, string value, object reserved1, object reserved2, TRefBehaviour trefBehaviour);
        /// <summary>A value for the attribute of the object that is free among its siblings (or in its whole scope): the value itself where it is free, else one made unique from it.</summary>
        NameServiceResult GetUniqueValue(Siemens.Automation.ObjectFrame.ICoreObject coreObject, object attributeInfo, string value, bool siblingsOnly, TRefBehaviour trefBehaviour = default(TRefBehaviour));
        /// <summary>Whether the value is free for the attribute of the object among its siblings (or in its whole scope).</summary>
        NameServiceResult IsUniqueValue(Siemens.Automation.ObjectFrame.ICoreObject coreObject, object attributeInfo, object value, bool siblingsOnly = true, TRefBehaviour trefBehaviour = default(TRefBehaviour));
        /// <summary>Whether the value is free for the attribute of objects of the type in the scope.</summary>
        NameServiceResult IsUniqueValue(Siemens.Automation.ObjectFrame.ICoreContext context, object scope, Siemens.Automation.ObjectFrame.Meta.IObjectTypeInfo objectType, object attributeInfo, string value, bool siblingsOnly, object reserved1, object reserved2, TRefBehaviour trefBehaviour);
        /// <summary>Gives the object's attribute the value, made unique where it is taken (null: the attribute's own value).</summary>
        NameServiceResult SetUniqueValue(Siemens.Automation.ObjectFrame.ICoreObject coreObject, object attributeInfo, string value, bool siblingsOnly = false);
        /// <summary>The objects of the scope whose attribute holds the value.</summary>
        Siemens.Automation.ObjectFrame.ICoreObject[] Lookup(Siemens.Automation.ObjectFrame.ICoreContext context, object scope, object attributeInfo, string value, params object[] filters);
        void ReleaseValue(Siemens.Automation.ObjectFrame.ICoreContext context, object scope, Siemens.Automation.ObjectFrame.Meta.IObjectTypeInfo objectType, object attributeInfo, object value, object reserved1 = null, object reserved2 = null);
    }
}
