/*
 * Writes its generated content into a caller-supplied XML writer.
 */
using System.Xml;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.IFRManagement
{
    public interface IIfrTagGenerator
    {
        void WriteContent(XmlWriter writer);
    }
}
