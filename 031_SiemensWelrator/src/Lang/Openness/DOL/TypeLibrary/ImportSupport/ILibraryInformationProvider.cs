/*
 * Reads library type information from an XML node, and tests whether an input file is a block XML
 * file, giving back an XML node through the out parameter.
 */
using Siemens.Automation.Basics.Xml;
using Siemens.Welrator.Lang.Openness.DOL.TypeLibrary.ImportSupport;
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using BasicsMultilingualText = Siemens.Automation.Basics.MultilingualText;
namespace Siemens.Welrator.Lang.Openness.DOL.TypeLibrary.ImportSupport
{
    /// <summary>
    /// The library information provider, as its users call it.
    /// </summary>
    public interface ILibraryInformationProvider
    {
        LibraryTypeInfo GetLibInformation(XmlNode outerXmlNode);

        bool IsBlockXmlFile(string inputFile, out XmlNode xmlNode);
    }
}
