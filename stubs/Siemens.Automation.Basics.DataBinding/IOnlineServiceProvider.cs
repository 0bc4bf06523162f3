// Stands in for the host framework's Siemens.Automation.Basics.DataBinding interface IOnlineServiceProvider: tells
// a property's editor whether the value it shows comes from the device (online).
using System.ComponentModel;

namespace Siemens.Automation.Basics.DataBinding
{
    public interface IOnlineServiceProvider
    {
        bool IsOnline(ITypeDescriptorContext typeDescriptorContext);
    }
}
