// Stands in for the host framework's Siemens.Automation.OnlineAccess.OnlineInterface interface IPropertyOnlineAccess, as the PLC languages name it.
using Siemens.Automation.DomainServices;
namespace Siemens.Automation.OnlineAccess.OnlineInterface
{
    public interface IPropertyOnlineAccess
    {
        int ErrorCode { get; }
        int ErrorServiceID { get; }
        void AsyncGetAttribute();
        void EndGetAttribute(object cookie);
        OnlineErrorState GetAttribute(out object value);
        void Invalidate();
        AttributeOrigin Origin { get; }
        OnlineErrorState SetAttribute(object value);
        void StartGetAttribute(out object cookie);
        Siemens.Automation.DomainServices.OnlineErrorState ErrorState { get; }
    }
}
