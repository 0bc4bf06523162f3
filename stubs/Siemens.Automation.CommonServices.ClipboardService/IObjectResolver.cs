// Stands in for the host framework's Siemens.Automation.CommonServices.ClipboardService interface IObjectResolver, as the PLC languages name it.
using Siemens.Automation.Basics;
using System.Xml;
namespace Siemens.Automation.CommonServices.ClipboardService
{
    public interface IObjectResolver
    {
        object ResolveObject(IWorkingContext workingContext, XmlReader objectDescription, IClipboardTypeDescriptor clipboardType);
        object ResolveObject(IWorkingContext workingContext, IClipboardFormattable sourceObject, IClipboardTypeDescriptor clipboardType);
    }
}
