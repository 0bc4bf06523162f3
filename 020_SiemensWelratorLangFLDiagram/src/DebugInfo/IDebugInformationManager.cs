/*
 * Declares how debug information elements are loaded from and saved to XML. They are read from an
 * XmlReader or a string into a dictionary keyed by DIInfoPair, and written back from a collection
 * of elements. Each save form has overloads taking no version, a version string or an
 * XmlVersionWrapper. Queries return the current version string and the version found in given XML.
 */
using System.Collections.Generic;
using System.Xml;
namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo
{
    internal interface IDebugInformationManager
    {
        Siemens.Welrator.PlcLanguages.BlockLogic.ICompileUnit CompileUnit { get; }

        /// <summary>
        /// Returns a bool; the caller supplies the dictionary, keyed by DIInfoPair, that goes with
        /// the XML being read.
        /// </summary>
        bool LoadDI(XmlReader xmlReader, IDictionary<DIInfoPair, IDebugInformationCollectionKeyProvider> diElements);

        bool LoadDIXmlString(string diXml, IDictionary<DIInfoPair, IDebugInformationCollectionKeyProvider> diElements);

        void SaveDI(ICollection<IDebugInformationCollectionKeyProvider> diElements);

        void SaveDI(ICollection<IDebugInformationCollectionKeyProvider> diElements, string xmlVersion);

        void SaveDI(ICollection<IDebugInformationCollectionKeyProvider> diElements, XmlVersionWrapper xmlVersionWrapper);

        string SaveDIXmlString(ICollection<IDebugInformationCollectionKeyProvider> diElements);

        string SaveDIXmlString(ICollection<IDebugInformationCollectionKeyProvider> diElements, string xmlVersion);

        string SaveDIXmlString(ICollection<IDebugInformationCollectionKeyProvider> diElements, XmlVersionWrapper xmlVersionWrapper);

        string GetCurrentVersionString();

        string GetXmlVersionString(string diXml);

        string GetXmlVersionString(XmlReader diXmlReader);

        XmlVersionWrapper GetXmlVersionWrapper(string diXml);

        XmlVersionWrapper GetXmlVersionWrapper(XmlReader diXmlReader);
    }
}
