// Stands in for the host framework's Siemens.Automation.ObjectFrame.NameService.INameService.
namespace Siemens.Automation.ObjectFrame.NameService
{
    public interface INameService
    {
        NameServiceResult GetUniqueValue(Siemens.Automation.ObjectFrame.ICoreContext context, object scope, Siemens.Automation.ObjectFrame.Meta.IObjectTypeInfo objectType, object attributeInfo, string value, object reserved1, object reserved2);
        void ReleaseValue(Siemens.Automation.ObjectFrame.ICoreContext context, object scope, Siemens.Automation.ObjectFrame.Meta.IObjectTypeInfo objectType, object attributeInfo, object value, object reserved1, object reserved2);
    }
}
