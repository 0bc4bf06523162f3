/*
 * Converts a block's persistence to an XDocument and writes such a document back into a block's
 * persistence.
 */
using System.Xml.Linq;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;

internal interface ISystemLibraryCodedProtection
{
    XDocument ConvertPersistenceToXml(IOfflineBlockBase block);
    void ConvertXmlToPersistence(IOfflineBlockBase block, XDocument libFile);
}
