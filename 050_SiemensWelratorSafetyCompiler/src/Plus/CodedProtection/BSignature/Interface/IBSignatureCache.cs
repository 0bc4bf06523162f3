/*
 * Declares two XML contracts: one type turns itself into an XElement, and the other writes into
 * and reads from a System.Xml node for an offline block.
 */
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;
using System.Runtime.CompilerServices;
using System.Xml.Linq;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.IdentifierMapping.Library;
namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface
{
    interface IXmlPersist
    {
        XElement ObjectToXml();
    }


    interface IXmlSerializer
    {
        void ConvertToXml(IOfflineBlockBase block, System.Xml.XmlDocument libFile, System.Xml.XmlNode parentElem);
        /// <summary>
        /// Unlike ConvertToXml, this receives only the node to read, with no block or document.
        /// </summary>
        void ConvertFromXml(System.Xml.XmlNode node);
    }
}
