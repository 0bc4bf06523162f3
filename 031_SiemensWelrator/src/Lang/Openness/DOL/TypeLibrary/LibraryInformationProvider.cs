/*
 * Reads library type metadata out of exported block XML. IsBlockXmlFile loads a file and hands
 * back its single block node under the Document root, throwing otherwise. GetLibInformation
 * deserializes a node into LibraryTypeInfo, then fills in the block kind and instance name from
 * the block element in the same document. Deserialize wraps any failure in
 * DocumentHandlerException.
 */
using Siemens.Automation.Basics.Xml;
using Siemens.Welrator.Lang.Openness.DOL.TypeLibrary.ImportSupport;
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using BasicsMultilingualText = Siemens.Automation.Basics.MultilingualText;

namespace Siemens.Welrator.Lang.Openness.DOL.TypeLibrary
{
	internal class LibraryInformationProvider : ILibraryInformationProvider
	{
		private const string blockFBNode = "SW.Blocks.FB";
		private const string blockFCNode = "SW.Blocks.FC";
		private const string blockUDTNode = "SW.Types.PlcStruct";
		public LibraryTypeInfo GetLibInformation(XmlNode outerXmlNode)
		{
			LibraryTypeInfo libraryTypeInfo = Deserialize<LibraryTypeInfo>(outerXmlNode);
			// The leading // searches the whole owning document, not just outerXmlNode; the first
			// FB, FC or PlcStruct in document order is used.
			XmlNode blockNode = outerXmlNode.SelectSingleNode("//SW.Blocks.FB | //SW.Blocks.FC | //SW.Types.PlcStruct");

			if (blockNode != null)
			{
				// PlcStruct maps to UDT, while FB and FC both map to FBOrFC; with no block node,
				// both fields stay unset.
				libraryTypeInfo.LibBlockType = blockNode.Name == blockUDTNode ? LibBlockType.UDT : LibBlockType.FBOrFC;
				InstanceObjectInfo instanceObjectInfo = Deserialize<InstanceObjectInfo>(blockNode);
				libraryTypeInfo.InstanceName = instanceObjectInfo.InstanceObjectAttributes.FullyQualifiedName;
			}

			return libraryTypeInfo;
		}

		private T Deserialize<T>(XmlNode xmlNode)
		{
			try
			{
				// The root name is taken from the node itself, so the same type can be read from
				// differently named elements.
				var deserializer = new XmlSerializer(typeof(T), new XmlRootAttribute
				{
					ElementName = xmlNode.Name
				});

				using (StringReader reader = new StringReader(xmlNode.OuterXml))
				{
					XmlReader xmlreader = XmlReader.Create(reader, SecureXmlReaderSettings.CreateXmlReaderSettings());
					return (T)deserializer.Deserialize(xmlreader);
				}
			}
			catch (Exception e)
			{
				// The caught exception's inner exception is passed on; for XmlSerializer that is
				// usually the actual parse error.
				throw new DocumentHandlerException(e.InnerException, "FeedbackOpenness", "Openness_FeedBack_InvalidXMLWithInfo", (BasicsMultilingualText)e.Message);
			}
		}

		public bool IsBlockXmlFile(string inputFile, out XmlNode xmlNode)
		{
			try
			{
				var xmlDocument = new SecureXmlDocument();
				xmlDocument.Load(inputFile);
				string documentNodePath = "/Document";
				var blockNodesContainingInputXML = xmlDocument.SelectNodes("//SW.Blocks.FB | //SW.Blocks.FC | //SW.Types.PlcStruct");
				// Block elements are counted anywhere in the file, so a second block, even a
				// nested one, is rejected before the Document child check.
				if (blockNodesContainingInputXML != null && blockNodesContainingInputXML.Count > 1)
				{
					throw new DocumentHandlerException("FeedbackOpenness", "Openness_FeedBack_InvalidXMLWithInfo", (BasicsMultilingualText)"Input file contains multiple blocks to import.");
				}
				xmlNode = xmlDocument.SelectSingleNode(documentNodePath + "/SW.Blocks.FB | " + documentNodePath + "/SW.Blocks.FC | " + documentNodePath + "/SW.Types.PlcStruct");
				if (xmlNode == null)
				{
					throw new DocumentHandlerException("FeedbackOpenness", "Openness_FeedBack_InvalidXMLWithInfo", (BasicsMultilingualText)"Input file is invalid.");
				}
				// The method either returns true or throws; it never returns false.
				return true;
			}
			catch (XmlException ex)
			{

				throw new DocumentHandlerException(ex.InnerException, "FeedbackOpenness", "Openness_FeedBack_InvalidXMLWithInfo", (BasicsMultilingualText)ex.Message);
			}
		}
	}
}
