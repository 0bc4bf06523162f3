using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.DOLInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.XmlReader.V14.Impl
{
	/// <summary>
	/// Zugriff auf ein XmlReader-Objekt mit speziellen XML-Elementnamen und Attributnamen und -inhalten. Es werden nur die hier erwarteten Werteausprägungen unterstützt, nicht der 
	/// vollständige XML-Wertebereich
	/// </summary>
	internal class XmlReaderAccessV14
	{
		/// <summary>
		/// Handle auf den Reader für den Zugriff
		/// </summary>
		private System.Xml.XmlReader m_XmlReader;

		/// <summary>
		/// Hier werden alle in V14 bekannten Attribute vorgehalten, außerdem der URI namepace (wenn der Text fehlt wird er mit aufgeführt!) Alle bekannte Attribute in Kleinbuchstaben
		/// </summary>
		private IDictionary<string, string> m_KnownAttributes;

		/// <summary>
		/// Hier werden alle in V14 bekannten Knoten vorgehalten
		/// </summary>
		private IDictionary<string, string> m_KnownNodes;

		/// <summary>
		/// Konstruktor.
		/// </summary>
		/// <param name="xmlReader">XmlReader</param>
		public XmlReaderAccessV14(System.Xml.XmlReader xmlReader)
		{
			// The reader is rejected here because every member below reads through it without
			// checking for null.
			if (xmlReader == null)
			{
				throw new ArgumentNullException("xmlReader");
			}
			m_XmlReader = xmlReader;

			//Bekannte Attribute und Knoten merken
			InitKnownAttributesDict();
			InitKnownNodesDict();
		}

		/// <summary>
		/// Zugriff auf den XML-Reader
		/// </summary>
		private System.Xml.XmlReader XmlReader
		{
			get { return m_XmlReader; }
		}

		/// <summary>
		/// Value
		/// </summary>
		public string Value => XmlReader.Value;

		/// <summary>
		/// NodeType des Readers.
		/// </summary>
		public XmlNodeType NodeType
		{
			get { return XmlReader.NodeType; }
		}

		public bool IsEmptyElement { get => XmlReader.IsEmptyElement; }

		/// <summary>
		/// The current XmlReader read position is at the end of the reader, or not.
		/// </summary>
		public bool EOF { get => XmlReader.EOF; }
		#region Initialize dict for access to known attributes and nodes

		/// <summary>
		/// Baut das Verzeichnis der bekannten Attribute auf.
		/// </summary>
		private void InitKnownAttributesDict()
		{
			// Keys are stored in lower case and lookups lower-case the reader name. So "uid" or
			// "UID" both map back to the listed spelling "UId". The xmlns entry lets namespace
			// declarations pass GetAttributeName.
			m_KnownAttributes = GetNewKnownDict("Name", "Version", "Lang", "Routed", "UId", "Gate", "RefId", "DisplayName", "EN",
				"ENO", "DisableENO", "Start", "Height", "Width", "XPos", "YPos", "State", "DictId", "DictString", "xmlns");
		}

		/// <summary>
		/// Baut das Verzeichnis der bekannten Knoten auf.
		/// </summary>
		private void InitKnownNodesDict()
		{
			// Element names get the same case-insensitive mapping. Any name outside this list
			// makes GetNodeName throw.
			m_KnownNodes = GetNewKnownDict("FlgNet", "ORef", "Labels", "Parts", "Wires", "Part", "Negated", "Wire", "OCon", "PCon", "CCon", "LRef", "CRef",
				"Equation", "Powerrail", "Openbranch", "Instance", "CodeBlock", "AbsoluteReference", "TemplateValue", "AutomaticTyped");
		}

		/// <summary>
		/// Erzeugt ein Dictionary mit den Inhalten des Arrays in Kleinbuchstaben.
		/// </summary>
		/// <param name="items">Array</param>
		/// <returns>Dictionary</returns>
		private IDictionary<string, string> GetNewKnownDict(params string[] items)
		{
			// A null array gives an empty dictionary, so every later lookup throws. Two items that
			// differ only in case would make Add throw, because they lower-case to the same key.
			var ret = new Dictionary<string, string>(items == null ? 0 : items.Length);
			if (items != null)
			{
				foreach (var item in items)
				{
					ret.Add(item.ToLowerInvariant(), item);
				}
			}
			return ret;
		}

		/// <summary>
		/// Gibt die Zeilennummer der aktuell verarbeiteten Zeile im XML zurück
		/// </summary>
		public int? GetLineNumber()
		{
			// Null means the position is unknown for this reader type.
			int? lineNo = null;

			//Der Reader ist IXmlLineInfo fähig, wenn er als XmlTextReader implementiert ist. Dies ist im MTIA-Code der Fall. Die Eigenschaft HasLineInfo
			//gibt dies nicht korrekt wieder, weil für umgebende Reader From-/To-ByteArrayReader auch false kommt. 
			if (m_XmlReader is XmlTextReader xmlTextReader)
			{
				lineNo = xmlTextReader.LineNumber;
			}

			return lineNo;
		}

		/// <summary>
		/// Gibt die Zeilenposition der aktuell verarbeiteten Zeile im XML zurück
		/// </summary>
		public int? GetLinePosition()
		{
			int? linePosition = null;

			//Der Reader ist IXmlLineInfo fähig, wenn er als XmlTextReader implementiert ist. Dies ist im MTIA-Code der Fall. Die Eigenschaft HasLineInfo
			//gibt dies nicht korrekt wieder, weil für umgebende Reader From-/To-ByteArrayReader auch false kommt. 
			if (m_XmlReader is XmlTextReader xmlTextReader)
			{
				linePosition = xmlTextReader.LinePosition;
			}

			return linePosition;
		}

		#endregion

		#region Element handling: Knoten

		/// <summary>
		/// Gibt den aktuell gelesenen Knoten als String zurück in der Darstellung wie die Konstanten
		/// </summary>
		public string GetNodeName()
		{
			// This returns the listed spelling, not the document's spelling. For example "FLGNET"
			// returns "FlgNet". An unknown element stops reading with a NetException instead of
			// being skipped.
			if (!m_KnownNodes.TryGetValue(XmlReader.Name.ToLowerInvariant(), out var name))
			{
				throw new NetException(string.Format("unhandled node '{0}'", XmlReader.Name));
			}

			return name;
		}
		#endregion

		#region Attribute Handling

		/// <summary>
		/// Gibt den aktuellen Attributnamen zurück in der Schreibweise der bekannten Attribute
		/// </summary>
		public string GetAttributeName()
		{
			// An unknown attribute throws rather than being ignored, so a new attribute must be
			// added to the known list first.
			if (!m_KnownAttributes.TryGetValue(XmlReader.Name.ToLowerInvariant(), out var name))
			{
				throw new NetException(string.Format("unhandled attribute '{0}'", XmlReader.Name));
			}

			return name;
		}

		/// <summary>
		/// Gibt den Wert des Attributs zurück
		/// </summary>
		public string GetAttribute(string name)
		{
			return XmlReader.GetAttribute(name);
		}

		/// <summary>
		/// Bewegt den XmlReader zurück zum ersten bekannten Attribut
		/// </summary>
		public bool MoveToFirstAttribute()
		{
			return XmlReader.MoveToFirstAttribute();
		}

		/// <summary>
		/// Bewegt den XmlReader zum nächsten bekannten Attribut
		/// </summary>
		public bool MoveToNextAttribute()
		{
			return XmlReader.MoveToNextAttribute();
		}

		/// <summary>
		/// Bewegt den XmlReader zurück vom Attribut zum Element (wenn eins vorhanden ist welches Attribute haben kann)
		/// </summary>
		public bool MoveToElement()
		{
			return XmlReader.MoveToElement();
		}
		#endregion

		#region MoveToContent Methoden

		/// <summary>
		/// Überspringt den gelesenen richtigen Knoten und bewegt den XML-Reader im Anschluß zu dem nächsten Knoten, der keine Kommentare oder Leerzeichen am Anfang hat.
		/// </summary>
		/// <returns><c>true</c> - wenn der neue Knoten vorhanden ist. <c>false</c> sonst.</returns>
		public bool SkipAndMoveToContent()
		{
			//Dies ist normalerweise ein Element ohne Inhalt, wenn nicht, dann muss der Reader auf dem End-Element stehen.
			//Das Skip bewegt den Reader auf den Anfang des nächsten Knotens, wenn kein Skip nötig ist, kann man
			//Reader weiter normal verwenden (Read, MoveToContent )

			var ret = true;

			// On an element this moves past its whole subtree, so its children are never visited.
			// On other node types it moves past that single node.
			XmlReader.Skip();

			//neuen Knoten lokalisieren
			return ret && MoveToContent();
		}

		/// <summary>
		/// Bewegt den XML-Reader zu einem EndElement (muss dort stehen) und überführt die Anzeige in den nächsten Knoten, der keine Kommentare oder Leerzeilen am Anfang hat.
		/// </summary>
		/// <returns><c>true</c> - wenn der neue Knoten vorhanden ist. <c>false</c> sonst.</returns>
		public bool ReadEndElementAndMoveToContent()
		{
			//Soll die letzte bekannte Lage des Lese-Pointers beendet werden.
			var ret = true;

			// This throws an XmlException when the reader is not positioned on an end tag.
			XmlReader.ReadEndElement();

			//neuen Knoten lokalisieren
			return ret && MoveToContent();
		}

		/// <summary>
		/// Bewegt den XML-Reader zum nächsten Knoten und überführt die Anzeige in den nächsten Knoten, der keine Kommentare oder Leerzeilen am Anfang hat.
		/// </summary>
		/// <returns><c>true</c> - wenn der neue Knoten vorhanden ist. <c>false</c> sonst.</returns>
		public bool ReadAndMoveToContent()
		{
			// The non-short-circuit & means MoveToContent still runs when Read returns false at
			// the end of input. The result is then false.
			return XmlReader.Read() & MoveToContent();
		}

		/// <summary>
		/// Bewegt den Lesepointer der XML Datei zum nächsten Content-Knoten (keine Leerzeilen oder Kommentare am Anfang).
		/// </summary>
		/// <returns><c>true</c> - wenn der neue Knoten vorhanden ist. <c>false</c> sonst.</returns>
		public bool MoveToContent()
		{
			//Status der Operation.
			var ret = true;

			// Other node types, such as Text or EndElement, are left where they are. This method
			// always returns true, so the end of input has to be detected through EOF.
			switch (m_XmlReader.NodeType)
			{
				case XmlNodeType.None:
				case XmlNodeType.Comment:
				case XmlNodeType.Whitespace:
					//Alles was noch nicht Content ist, wird übersprungen.
					m_XmlReader.MoveToContent();
					break;

				case XmlNodeType.Element:
				case XmlNodeType.Attribute:
					//Im Falle eines schon erreichten Knotens, der Content ist oder ein Attribut, braucht man sich nicht mehr zu bewegen.
					break;
			}

			return ret;
		}
		#endregion

	}
}
