using Siemens.Automation.CommonServices.Printing;
using Siemens.Automation.CommonServices.Printing.Content;
using System.Xml;

namespace Siemens.Welrator.Safety.Printing
{
	// Summary:
	//     Stellt Hilfsfunktionen zum Erstellen von Inhaltselementen bereit.
	public static class BasicPrintContent
	{
		// Summary:
		//     Schreibt die Beschreibung einer "blattebene Säule" in "XmlWriter".
		//
		// Parameters:
		//   xmlWriter:
		//     Eine Instanz des XmlWriter. Die Instanz der Säule wird geschrieben.
		//
		//   title:
		//     Der Title der Säule.
		//
		//   minimumWidth:
		//     Die Minimum-Breite der Säule.
		//
		//   alignment:
		//     Die Ausrichtung des Inhaltes der Säule.
		//
		//   unit:
		//     Einheit von der Hierarchiebereich der Säule.
		//
		//   isBigColumn:
		//     Nach "true" gesetzt, falls die Säule für die Hierarchie ist.
		public static void WriteLeafColumnDescription(XmlWriter xmlWriter, string title, string minimumWidth, string alignment, string unit, string isBigColumn)
		{
			// Every attribute is written, even a null one; the caller must pass the exact strings
			// the content model expects.
			xmlWriter.WriteStartElement("LeafColumnDescription");
			xmlWriter.WriteAttributeString("Title", title);
			xmlWriter.WriteAttributeString("MinimumWidth", minimumWidth);
			xmlWriter.WriteAttributeString("Alignment", alignment);
			xmlWriter.WriteAttributeString("Unit", unit);
			xmlWriter.WriteAttributeString("IsBigColumn", isBigColumn);
			xmlWriter.WriteEndElement();
		}

		// Summary:
		//     Schreibt die Beschreibung einer "blattebene Säule" in "XmlWriter".
		//
		// Parameters:
		//   xmlWriter:
		//     Eine Instanz des XmlWriter. Die Instanz der Säule wird geschrieben.
		//
		//   title:
		//     Der Title der Säule.
		//
		//   minimumWidth:
		//     Die Minimum-Breite der Säule.
		//
		//   alignment:
		//     Die Ausrichtung des Inhaltes der Säule.
		//
		//   unit:
		//     Einheit von der Hierarchiebereich der Säule.
		public static void WriteLeafColumnDescription(XmlWriter xmlWriter, string title, string minimumWidth, string alignment, string unit)
		{
			xmlWriter.WriteStartElement("LeafColumnDescription");
			xmlWriter.WriteAttributeString("Title", title);
			xmlWriter.WriteAttributeString("MinimumWidth", minimumWidth);
			xmlWriter.WriteAttributeString("Alignment", alignment);
			xmlWriter.WriteAttributeString("Unit", unit);
			xmlWriter.WriteEndElement();
		}

		// Summary:
		//     Schreibt die Beschreibung einer "blattebene Säule" in "XmlWriter".
		//
		// Parameters:
		//   xmlWriter:
		//     Eine Instanz des XmlWriter. Die Instanz der Säule wird geschrieben.
		//
		//   title:
		//     Der Title der Säule.
		//
		//   minimumWidth:
		//     Die Minimum-Breite der Säule.
		public static void WriteLeafColumnDescription(XmlWriter xmlWriter, string title, string minimumWidth)
		{
			// Defaults are left alignment, a unit of mm, and not a big column.
			WriteLeafColumnDescription(xmlWriter, title, minimumWidth, "left", "mm", "false");
		}

		// Summary:
		//     Schreibt die Beschreibung einer "Spaltengruppe" in "XmlWriter".
		//
		// Parameters:
		//   xmlWriter:
		//     Eine Instanz des XmlWriter. Die Instanz der Säule wird geschrieben.
		//
		//   title:
		//     Der Title der Säule.
		//
		//   isVisible:
		//     Nach "true" gesetzt, falls die Säule angezeigt wird.
		//
		//   hasVisibleSeparatorLines:
		//     Nach "true" gesetzt, falls die Spaltengruppe Trennlinie anzeigen kann.
		public static void WriteColumnGroupDescription(XmlWriter xmlWriter, string title, bool isVisible, bool hasVisibleSeparatorLines)
		{
			// The element is left open so the caller can write child columns. The caller must
			// close it with WriteEndElement.
			xmlWriter.WriteStartElement("ColumnGroupDescription");
			xmlWriter.WriteAttributeString("Title", title);
			xmlWriter.WriteAttributeString("IsVisible", isVisible ? "true" : "false");
			xmlWriter.WriteAttributeString("HasVisibleSeparatorLines", hasVisibleSeparatorLines ? "true" : "false");
		}

		// Summary:
		//     Schreibt die Beschreibung einer "Spaltengruppe" in "XmlWriter".
		//
		// Parameters:
		//   xmlWriter:
		//     Eine Instanz des XmlWriter. Die Instanz der Säule wird geschrieben.
		//
		//   title:
		//     Der Title der Säule.
		//
		//   isVisible:
		//     Nach "true" gesetzt, falls die Säule angezeigt wird.
		//
		//   hasVisibleSeparatorLines:
		//     Nach "true" gesetzt, falls die Spaltengruppe Trennlinie anzeigen kann.
		//
		//   isCollapsible:
		//     Nach "true" gesetzt, falls die Spaltengruppe minimierbar ist.
		public static void WriteColumnGroupDescription(XmlWriter xmlWriter, string title, bool isVisible, bool hasVisibleSeparatorLines, bool isCollapsible)
		{
			// The element stays open; the caller must close it.
			xmlWriter.WriteStartElement("ColumnGroupDescription");
			xmlWriter.WriteAttributeString("Title", title);
			xmlWriter.WriteAttributeString("IsVisible", isVisible ? "true" : "false");
			xmlWriter.WriteAttributeString("HasVisibleSeparatorLines", hasVisibleSeparatorLines ? "true" : "false");
			xmlWriter.WriteAttributeString("IsCollapsible", isCollapsible ? "true" : "false");
		}

		// Summary:
		//     Schreibt die Beschreibung einer "Spaltengruppe" in "XmlWriter".
		//
		// Parameters:
		//   xmlWriter:
		//     Eine Instanz des XmlWriter. Die Instanz der Säule wird geschrieben.
		//
		//   title:
		//     Der Title der Säule.
		public static void WriteColumnGroupDescription(XmlWriter xmlWriter, string title)
		{
			// Only the title is written, and the element stays open for the caller to close.
			xmlWriter.WriteStartElement("ColumnGroupDescription");
			xmlWriter.WriteAttributeString("Title", title);
		}

		// Summary:
		//     Schreibt die Beschreibung einer "Zelle" vom Typ von einer einfachen Textzeile von   //     XML, in "XmlWriter".
		//
		// Parameters:
		//   xmlWriter:
		//     Eine Instanz des XmlWriter. Die Instanz des Textes wird geschrieben.
		//
		//   value:
		//     Der Text des einfachen Textzeile.
		public static void WriteTextCellSimpleTextLine(XmlWriter xmlWriter, string value)
		{
			xmlWriter.WriteStartElement("TextCell");
			xmlWriter.WriteStartElement("SimpleText");
			xmlWriter.WriteStartElement("SimpleTextLine");
			// WriteValue escapes the text, so markup characters are printed as text.
			xmlWriter.WriteValue(value);
			xmlWriter.WriteEndElement();
			xmlWriter.WriteEndElement();
			xmlWriter.WriteEndElement();
		}

		// Summary:
		//     Schreibt die Beschreibung einer "Zelle" vom Typ von mehrere Zeilen von XML, in "XmlWriter".
		//
		// Parameters:
		//   xmlWriter:
		//     Eine Instanz des XmlWriter. Die Instanz des Textes wird geschrieben.
		//
		//   values:
		//     ein Text Array für mehrere Zeilen.
		public static void WriteTextCellSimpleTextLine(XmlWriter xmlWriter, string[] values)
		{
			xmlWriter.WriteStartElement("TextCell");
			xmlWriter.WriteStartElement("SimpleText");
			foreach (string text in values)
			{
				// Entries that are exactly "--" are skipped, so a cell built only from "--" values
				// comes out empty.
				if (!(text == "--"))
				{
					xmlWriter.WriteStartElement("SimpleTextLine");
					xmlWriter.WriteValue(text);
					xmlWriter.WriteEndElement();
				}
			}
			xmlWriter.WriteEndElement();
			xmlWriter.WriteEndElement();
		}

		// Summary:
		//     Schreibt die Beschreibung einer einfachen "Textzeile" von XML, in "XmlWriter".
		//
		// Parameters:
		//   xmlWriter:
		//     Eine Instanz des XmlWriter. Die Instanz des Textes wird geschrieben.
		//
		//   value:
		//     Der Text des einfachen Textzeile.
		public static void WriteSimpleTextLine(XmlWriter xmlWriter, string value)
		{
			xmlWriter.WriteStartElement("SimpleText");
			xmlWriter.WriteStartElement("SimpleTextLine");
			xmlWriter.WriteValue(value);
			xmlWriter.WriteEndElement();
			xmlWriter.WriteEndElement();
		}

		// Summary:
		//     Schreibt die Beschreibung von "DataTable vom Content Model" von XML, in "XmlWriter".
		//
		// Parameters:
		//   xmlWriter:
		//     Eine Instanz des XmlWriter. Das Layout der Tabelle wird geschrieben.
		//
		//   intendedLayout:
		//     Das Layout der Tabelle.
		public static void WriteSingleFragmentTable(XmlWriter xmlWriter, IntendedLayout intendedLayout)
		{
			// The table element stays open, so the caller can add attributes, columns and rows and
			// then close it.
			xmlWriter.WriteStartElement("SingleFragmentTable");
			xmlWriter.WriteAttributeString("IntendedLayout", intendedLayout.ToString());
		}

		// Summary:
		//     Schreibt die Beschreibung von "DataTable vom Content Model" von XML, in "XmlWriter".
		//
		// Parameters:
		//   xmlWriter:
		//     Eine Instanz des XmlWriter. Das Layout der Tabelle wird geschrieben.
		//
		//   intendedLayout:
		//     Das Layout der Tabelle.
		//
		//   title:
		//     Der Title der Tabelle.
		public static void WriteSingleFragmentTable(XmlWriter xmlWriter, IntendedLayout intendedLayout, string title)
		{
			// The Title attribute must be written before any child content, while the start tag is
			// still open.
			WriteSingleFragmentTable(xmlWriter, intendedLayout);
			xmlWriter.WriteAttributeString("Title", title);
		}

		// Summary:
		//     Schreibt die Beschreibung von "DataTable vom Content Model" von XML, in "XmlWriter".
		//
		// Parameters:
		//   xmlWriter:
		//     Eine Instanz des XmlWriter. Das Layout der Tabelle wird geschrieben.
		//
		//   intendedLayout:
		//     Das Layout der Tabelle.
		//
		//   hierarchyColumn:
		//     Die Index der Hierarchiebereich.
		public static void WriteSingleFragmentTable(XmlWriter xmlWriter, IntendedLayout intendedLayout, int hierarchyColumn)
		{
			WriteSingleFragmentTable(xmlWriter, intendedLayout);
			// The index is formatted with the current culture.
			xmlWriter.WriteAttributeString("HierarchyColumn", string.Format("{0}", hierarchyColumn));
		}

		// Summary:
		//     Schreibt die Beschreibung von "DataTable vom Content Model" von XML, in "XmlWriter".
		//
		// Parameters:
		//   xmlWriter:
		//     Eine Instanz des XmlWriter.
		//
		//   intendedLayout:
		//     Das Layout der Tabelle wird geschrieben.
		//
		//   title:
		//     Der Title der Tabelle.
		//
		//   hierarchyColumn:
		//     Die Index der Hierarchiebereich.
		public static void WriteSingleFragmentTable(XmlWriter xmlWriter, IntendedLayout intendedLayout, string title, int hierarchyColumn)
		{
			xmlWriter.WriteStartElement("SingleFragmentTable");
			xmlWriter.WriteAttributeString("IntendedLayout", intendedLayout.ToString());
			xmlWriter.WriteAttributeString("Title", title);
			xmlWriter.WriteAttributeString("HierarchyColumn", string.Format("{0}", hierarchyColumn));
		}

		// Summary:
		//     Schreibt die Bereichsangabe von XML, in "XmlWriter".
		//
		// Parameters:
		//   xmlWriter:
		//     Eine Instanz des XmlWriter. Die Instanz der Seite wird geschrieben.
		public static void WritePageNumbers(XmlWriter xmlWriter)
		{
			xmlWriter.WriteStartElement("TextCell");
			xmlWriter.WriteStartElement("SimpleText");
			xmlWriter.WriteStartElement("SimpleTextLine");
			// The page range is written as "From " first page " to " last page. This English text
			// is fixed and not localized.
			xmlWriter.WriteValue("From ");
			xmlWriter.WriteStartElement("FirstPageNumberOfFragment");
			xmlWriter.WriteEndElement();
			xmlWriter.WriteValue(" to ");
			xmlWriter.WriteStartElement("LastPageNumberOfFragment");
			xmlWriter.WriteEndElement();
			xmlWriter.WriteEndElement();
			xmlWriter.WriteEndElement();
			xmlWriter.WriteEndElement();
		}

		// Summary:
		//     Fügt Seitenumbruch vom Content Model hinzu, in "XmlWriter".
		//
		// Parameters:
		//   xmlWriter:
		//     Der Writer.
		public static void WritePageBreak(XmlWriter xmlWriter)
		{
			xmlWriter.WriteStartElement("PageBreak");
			xmlWriter.WriteEndElement();
		}

		// Summary:
		//     Erstellt die Überschrift von Typ "1" - die Klasse "ClientSubsection".
		//
		// Parameters:
		//   text:
		//     Der Text für die Überschrift.
		//
		// Returns:
		//     Die entsprechende ClientContentItem-Instanz.
		public static ClientContentItem GetHeader1(string text)
		{
			return new ClientSubsection(text, 1);
		}

		// Summary:
		//     Erstellt die Überschrift von Typ "2" - die Klasse "ClientSubsection".
		//
		// Parameters:
		//   text:
		//     Der Text für die Überschrift.
		//
		// Returns:
		//     Die entsprechende ClientContentItem-Instanz.
		public static ClientContentItem GetHeader2(string text)
		{
			return new ClientSubsection(text, 2);
		}
	}
}
