// Stands in for the host framework's Siemens.Automation.CommonServices.ClipboardService interface IClipboardFormattable, as the PLC languages name it.
using System;
using System.Xml;
namespace Siemens.Automation.CommonServices.ClipboardService
{
    public interface IClipboardFormattable
    {
        string ObjectResolver { get; }
        string Type { get; }
        void Render(XmlWriter clipboardXmlWriter);
    }
}
