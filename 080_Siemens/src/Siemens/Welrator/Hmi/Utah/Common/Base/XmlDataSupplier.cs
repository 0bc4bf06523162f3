using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;


namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// Reads the XML descriptions of snap-ins and the frame (menus, tool bars, commands, layouts).
	/// A description is read from the file of that name, or else from the resource of a loaded
	/// assembly whose name ends with it.
	/// </summary>
	public class XmlDataSupplier : IXmlDataSupplier
	{
		/// <summary>The culture the names in the description files are compared in.</summary>
		public static readonly System.Globalization.CultureInfo InvariantCultureInfo = System.Globalization.CultureInfo.InvariantCulture;

		public bool TooBarGeneratorRequired { get; private set; }

		public bool MenuGeneratorRequired { get; private set; }

		public bool GlobalCommandRequired { get; private set; }

		/// <summary>Whether the description of the type ("Name.xml") can be found.</summary>
		public bool CanReadXmlFile(Type type)
		{
			return Load(type.Name + ".xml") != null;
		}

		/// <summary>Notes which generators the description needs: tool bars, menus, commands.</summary>
		public void SetFlags(string fileName)
		{
			XmlDocument document = Load(fileName);
			this.TooBarGeneratorRequired = document != null && document.GetElementsByTagName("toolbar").Count > 0;
			this.MenuGeneratorRequired = document != null && document.GetElementsByTagName("menuitem").Count > 0;
			this.GlobalCommandRequired = document != null && document.GetElementsByTagName("command").Count > 0;
		}

		public XmlNodeList FilterNodes(string fileName, string tagName)
		{
			return this.GetNodesWithTagName(fileName, tagName);
		}

		public XmlNodeList GetNodesWithTagName(string fileName, string tagName)
		{
			return Load(fileName)?.GetElementsByTagName(tagName);
		}

		public XmlNodeList GetNodesWithTagNameFromString(string xml, string tagName)
		{
			if (string.IsNullOrEmpty(xml))
			{
				return null;
			}
			XmlDocument document = new XmlDocument();
			document.LoadXml(xml);
			return document.GetElementsByTagName(tagName);
		}

		/// <summary>The first child element of the node with the name.</summary>
		public XmlNode ExtractNodeFromNode(XmlNode node, string name)
		{
			return node?.ChildNodes.Cast<XmlNode>().FirstOrDefault(child => child.Name == name);
		}

		public string ExtractInnerTexFromNode(XmlNode node, string name)
		{
			return this.ExtractNodeFromNode(node, name)?.InnerText;
		}

		/// <summary>The first child whose element of the given name has the value.</summary>
		public XmlNode ExtractNodeContainingTagAndValue(XmlNode node, string tagName, string value)
		{
			return node?.ChildNodes.Cast<XmlNode>().FirstOrDefault(child => this.ExtractInnerTexFromNode(child, tagName) == value);
		}

		private static XmlDocument Load(string fileName)
		{
			if (string.IsNullOrEmpty(fileName))
			{
				return null;
			}
			XmlDocument document = new XmlDocument();
			if (File.Exists(fileName))
			{
				document.Load(fileName);
				return document;
			}
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic))
			{
				string resource = assembly.GetManifestResourceNames().FirstOrDefault(n => n.EndsWith(fileName, StringComparison.OrdinalIgnoreCase));
				if (resource != null)
				{
					using (Stream stream = assembly.GetManifestResourceStream(resource))
					{
						document.Load(stream);
						return document;
					}
				}
			}
			return null;
		}
	}
}
