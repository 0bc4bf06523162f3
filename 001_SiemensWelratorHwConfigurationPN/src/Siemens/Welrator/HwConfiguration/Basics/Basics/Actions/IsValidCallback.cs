using System.ComponentModel;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics.Actions
{
    /// <summary>Whether the adapter's current value is valid; a failing check tells why through the error info.</summary>
    public delegate bool IsValidCallback(ITypeDescriptorContext typeContext, IErrorInfo errorInfo);
}
