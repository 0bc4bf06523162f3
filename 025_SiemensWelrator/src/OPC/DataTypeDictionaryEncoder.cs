/*
 * Builds an OPC binary schema TypeDictionary from every structured type in
 * OpcUAKnownNodes.DataTypeDictionary and returns its UTF-8 text as a Base64 string. The root
 * element, with its namespace declarations and standard Import, is built first. Each type is then
 * exported into it as a StructuredTypeNode, and only after that is the root added to the document.
 */
using System.Collections.Generic;
using System.Text;
using System.Xml.Linq;
using Siemens.Automation.DomainServices.StructureProvider;
using System;

namespace Siemens.Welrator.OPC
{
	internal static class DataTypeDictionaryEncoder
	{
		public static string GetEncodedValue(this List<IStructureItem> dataTypeDictionary)
		{
			XDocument myXmlDocument = Export();

			// XDocument.ToString leaves out the declaration, so one is prepended by hand.
			// DisableFormatting keeps the text free of indentation and line breaks.
			string xml = "<?xml version=\"1.0\" encoding=\"utf-8\"?>" +
				myXmlDocument.ToString(SaveOptions.DisableFormatting);
			byte[] encodingResult = Encoding.UTF8.GetBytes(xml);

			return Convert.ToBase64String(encodingResult);
		}

		private static XDocument Export()
		{
			XDocument xmlDocument = new XDocument();
			xmlDocument.Declaration = new XDeclaration("1.0", "utf-8", "yes");

			var nodeTypeDictionary = OnExportBegin();
			ExportData(nodeTypeDictionary);
			OnExportEnd(xmlDocument, nodeTypeDictionary);
			return xmlDocument;
		}

		private static XElement OnExportBegin()
		{
			XElement result = new XElement(OpcConstants.OpcBinarySchema.opc + "TypeDictionary");
			result.SetAttributeValue("DefaultByteOrder", "LittleEndian");
			result.SetAttributeValue("TargetNamespace", "http://automation.example/s7-opcua");
			result.SetAttributeValue(XNamespace.Xmlns + "xsi", "http://www.w3.org/2001/XMLSchema-instance");
			result.SetAttributeValue(XNamespace.Xmlns + "opc", "http://opcfoundation.org/BinarySchema/");
			result.SetAttributeValue(XNamespace.Xmlns + "ua", "http://opcfoundation.org/UA/");
			result.SetAttributeValue(XNamespace.Xmlns + "tns", "http://automation.example/s7-opcua");

			XElement importNode = new XElement(OpcConstants.OpcBinarySchema.opc + "Import");
			importNode.SetAttributeValue("Namespace", "http://opcfoundation.org/UA/");
			importNode.SetAttributeValue("Location", "Opc.Ua.BinarySchema.bsd");
			result.Add(importNode);

			return result;
		}

		private static void ExportData(XContainer nodeTypeDictionary)
		{

			// Each type gets a fresh node in ToBeExported state, so every type is exported in this
			// call.
			foreach (IStructureItem structuredType in OpcUAKnownNodes.DataTypeDictionary)
			{
				StructuredTypeNode childNode = new StructuredTypeNode(structuredType);

				childNode.Export(nodeTypeDictionary);
			}
		}

		private static void OnExportEnd(XDocument xmlDocument, XContainer nodeTypeDictionary)
		{
			xmlDocument.Add(nodeTypeDictionary);
		}
	}
}
