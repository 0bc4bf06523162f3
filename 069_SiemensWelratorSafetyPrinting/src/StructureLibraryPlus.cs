/*
 * Builds and prints the "used libraries" chapter of the F-CPU document in two phases.
 * InitStructure first builds a print-node tree under RootNode: a header element, then one safety
 * library node, then one node per external library, each holding a content node with a
 * column-title element and one child node per library element. LayoutStructure later walks that
 * tree by path strings and turns each library into a two-column table. LayoutStructure depends on
 * the tree already being built, because it reads RootNode and every path from it. The numbers in
 * the paths follow the order in which nodes are added: position 0 is the safety library and later
 * positions are the external libraries.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.CommonServices.Printing.Content;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety.Printing;
using Siemens.Welrator.Safety.Compiler;
using Siemens.Welrator.Safety.Compiler.PrintData;
using Siemens.Welrator.Safety.Printing.FHwcn;
using Locale = Siemens.Welrator.Safety.Printing.Resources.Master;

namespace Siemens.Welrator.Safety.Printing
{
	/// <summary>
	/// Structure for the printing of the 'used libraries' part of the F-CPU printing document.
	/// </summary>
	class StructureLibraryPlus : StructureLibrary
	{
		#region protected methods

		protected override void InitStructure()
		{
			// The general print data is read after RootNode has been created, so the header is
			// present even when InitLibs returns early because there is no general data.
			var generalData = InitGeneralData();
			InitLibs(generalData);
		}

		private IFailsafePrintDataGeneral InitGeneralData()
		{
			var failsafePrintDataEngine = ComponentProvider.FailsafePrintDataEngine;
			// Replaces any earlier tree, so calling this again rebuilds the chapter from scratch.
			RootNode = CreatePrintNode("Root");
			RootNode.Add(CreatePrintElement(Header, Locale.Library_Header));

			return failsafePrintDataEngine.GeneralData;
		}

		private void InitSafetyLibs(List<IFailsafePrintDataLibrary> libraries)
		{
			var libs = GetAllSafetyLibraries(libraries);
			AddSafetyLib(libs);
		}

		private void InitLibs(IFailsafePrintDataGeneral initGeneralData)
		{
			// Without general data the tree holds only the header and no library nodes, so
			// LayoutStructure finds no library content to print.
			if (initGeneralData == null)
			{
				return;
			}

			List<IFailsafePrintDataLibrary> libraries = ComponentProvider.FailsafePrintDataFactory.CreatePrintDataLibraries(initGeneralData, ComponentProvider.FailsafeBlockTable);

			// An empty library list adds only a "no data" text element and does not return. The
			// safety library node is still added below, and the external loop runs zero times.
			if (libraries.Count == 0)
			{
				RootNode.Add(CreatePrintElement(AlternativeText, Locale.StandardDataUsage_NoDataPresent));
			}

			// Safety libraries are added before external ones so that the safety library takes
			// position 0 under RootNode. LayoutStructure relies on this when it reads "0 0" for
			// the safety table and starts the external loop at 1.
			InitSafetyLibs(libraries);
			InitExternalLibs(libraries);
		}

		private void InitExternalLibs(List<IFailsafePrintDataLibrary> libraries)
		{
			IEnumerable<IFailsafePrintDataLibrary> externalLibs = GetExternalLibs(libraries);
			AddExternalLibs(externalLibs);
		}





		/// <summary>
		/// Writes the chapter header, then either a "no usage" line or one table per library node
		/// under RootNode. Position 0 is always written as the safety library table. Positions 1 to
		/// count-1 are offered to the external library writer, which may skip some of them.
		/// </summary>
		protected override void LayoutStructure(IClientContentDocument clientContentDocument)
		{
			if (clientContentDocument == null)
			{
				return;
			}

			var chapterHeader = BasicPrintContent.GetHeader1(GetKey("0"));
			clientContentDocument.AddClientContentItem(chapterHeader);

			// printNodeCountLibrary is reused as the upper bound of the external library loop. For
			// example, a count of 3 gives the safety table plus the external positions 1 and 2.
			if (IsLibraryEmpty(clientContentDocument, out int printNodeCountLibrary))
			{
				return;
			}

			AddSafetyLibraryPrintingContent(clientContentDocument);
			for (int i = 1; i < printNodeCountLibrary; i++)
			{
				AddExternalLibraryPrintingContent(clientContentDocument, i);
			}
		}

		private bool IsLibraryEmpty(IClientContentDocument clientContentDocument, out int printNodeCountLibrary)
		{
			printNodeCountLibrary = GetNodeCount(RootNode);
			// Any count of zero or less is treated as "no libraries": one alternative text item is
			// written and the caller stops.
			if (printNodeCountLibrary <= 0)
			{
				var writer = clientContentDocument.CreateClientContentItem(GetContentItemId("TextAlternative"));
				BasicPrintContent.WriteSimpleTextLine(writer, Locale.Library_NoUsage);
				clientContentDocument.AddClientContentItem(writer);
				return true;
			}
			return false;
		}

		/// <summary>
		/// For indexLibrary = 2 the paths resolve to the library node "2", its content node "2 0"
		/// and the column-title data at "2 0 0 0" and "2 0 0 1". The strings are read before the
		/// null check below, so they come from the same paths whether or not the nodes exist.
		/// </summary>
		private void AddExternalLibraryPrintingContent(IClientContentDocument clientContentDocument, int indexLibrary)
		{
			IPrintNode printNode = GetNode($"{indexLibrary}");
			IPrintNode printNodeLibraryContent = GetNode($"{indexLibrary} 0");
			string value = GetValue($"{indexLibrary} 0");
			string title = GetStringData($"{indexLibrary} 0 0 0");
			string column1 = GetStringData($"{indexLibrary} 0 0 1");
			string contentItemIdName = GetContentItemId(GetContentItemId($"Library_{indexLibrary}"));

			// A missing library node, content node or Origin element makes the position print
			// nothing, and no exception is raised.
			if (printNode == null || printNodeLibraryContent == null || printNode[Origin] == null)
			{
				return;
			}

			// && binds tighter than ||. An Internal library is always printed, while an External
			// library is printed only when GetNodeCount reports a non-zero count for its content
			// node, so external libraries without used elements are left out.
			if (printNode[Origin].Value == Internal ||
				printNode[Origin].Value == External && GetNodeCount(printNodeLibraryContent) > 0)
			{
				AddPrintingClientContent(clientContentDocument, contentItemIdName, value, title, column1, printNodeLibraryContent);
			}
		}

		private void AddSafetyLibraryPrintingContent(IClientContentDocument clientContentDocument)
		{
			string title = GetValue("0 0");
			string column0 = GetStringData("0 0 0 0");
			string column1 = GetStringData("0 0 0 1");
			// The index 0 matches the safety library's position under RootNode.
			string contentItemIdName = GetContentItemId($"Library_{0}");
			IPrintNode printNodeLibraryContent = GetNode("0 0");

			AddPrintingClientContent(clientContentDocument, contentItemIdName, title, column0, column1, printNodeLibraryContent);
		}

		/// <summary>
		/// The table gets two leaf columns, each with the width value "50", followed by one row per
		/// child of the given content node.
		/// </summary>
		private void AddPrintingClientContent(IClientContentDocument clientContentDocument, string contentItemIdName, string title, string column0, string column1, IPrintNode safetyLibPrintNode)
		{
			var libSubItem = clientContentDocument.CreateClientContentItem(contentItemIdName);
			BasicPrintContent.WriteSingleFragmentTable(libSubItem, IntendedLayout.Table, title, 1);
			libSubItem.WriteStartElement("RootColumns");
			BasicPrintContent.WriteLeafColumnDescription(libSubItem, column0, "50");
			BasicPrintContent.WriteLeafColumnDescription(libSubItem, column1, "50");
			libSubItem.WriteEndElement();
			TableElementGetLeafRowContent(safetyLibPrintNode, libSubItem);
			// This second end call closes the element that WriteSingleFragmentTable leaves open,
			// so start and end calls must stay paired for the item to be well formed.
			libSubItem.WriteEndElement();

			clientContentDocument.AddClientContentItem(libSubItem);
		}


		/// <summary>
		/// Fails fast on null arguments. The node check matters for the safety library path, which
		/// passes GetNode("0 0") without checking it first.
		/// </summary>
		private void TableElementGetLeafRowContent(IPrintNode printNodeLibraryContent, System.Xml.XmlWriter xmlWriter)
		{
			if (printNodeLibraryContent == null)
			{
				throw new ArgumentNullException(nameof(printNodeLibraryContent));
			}

			if (xmlWriter == null)
			{
				throw new ArgumentNullException(nameof(xmlWriter));
			}

			int countNodeLibraryContent = GetNodeCount(printNodeLibraryContent);

			for (int i = 0; i < countNodeLibraryContent; i++)
			{
				WriteLibraryElementIndexToXml(printNodeLibraryContent, xmlWriter, i);
			}
		}

		private void WriteLibraryElementIndexToXml(IPrintNode printNodeLibraryContent, System.Xml.XmlWriter xmlWriter, int libraryElementIndex)
		{
			// The first list entry of each library element node holds its two cells, the name at
			// index 0 and the used version at index 1, as stored by CreatePrintElementWithObject.
			IPrintNode printNodeLibraryElement = printNodeLibraryContent.Children[libraryElementIndex];
			var printElementLibraryElement = printNodeLibraryElement.List[0] as PrintElement;
			int countNodeLibraryPart = GetNodeCount(printNodeLibraryElement);

			// An element with children becomes a HierarchyRow whose children are written as
			// LeafRows. Nesting stops at this one level, so grandchildren are never written. An
			// element without children becomes a single LeafRow.
			if (countNodeLibraryPart > 0)
			{
				WriteHierarchyRow(xmlWriter, printElementLibraryElement, countNodeLibraryPart, printNodeLibraryElement);
				return;
			}

			WriteLeafRow(xmlWriter, printElementLibraryElement);
		}

		private void WriteLeafRow(System.Xml.XmlWriter xmlWriter, PrintElement printElementLibraryElement)
		{
			xmlWriter.WriteStartElement("LeafRow");

			BasicPrintContent.WriteTextCellSimpleTextLine(xmlWriter, GetStringData(printElementLibraryElement, 0));
			BasicPrintContent.WriteTextCellSimpleTextLine(xmlWriter, GetStringData(printElementLibraryElement, 1));

			xmlWriter.WriteEndElement();
		}

		private void WriteHierarchyRow(System.Xml.XmlWriter xmlWriter, PrintElement printElementLibraryElement, int countNodeLibraryPart, IPrintNode printNodeLibraryElement)
		{
			xmlWriter.WriteStartElement("HierarchyRow");

			BasicPrintContent.WriteTextCellSimpleTextLine(xmlWriter, GetStringData(printElementLibraryElement, 0));
			BasicPrintContent.WriteTextCellSimpleTextLine(xmlWriter, GetStringData(printElementLibraryElement, 1));

			xmlWriter.WriteStartElement("ChildRows");
			WriteEachLibraryNodePartToPrintContent(xmlWriter, countNodeLibraryPart, printNodeLibraryElement);
			xmlWriter.WriteEndElement();

			xmlWriter.WriteEndElement();
		}

		private void WriteEachLibraryNodePartToPrintContent(System.Xml.XmlWriter xmlWriter, int countNodeLibraryPart, IPrintNode printNodeLibraryElement)
		{
			for (int j = 0; j < countNodeLibraryPart; j++)
			{
				var printElementLibraryElement = printNodeLibraryElement.Children[j].List[0] as PrintElement;
				WriteLeafRow(xmlWriter, printElementLibraryElement);
			}
		}





		private void AddSafetyLib(List<IFailsafePrintDataLibrary> safetyLib)
		{
			// The safety library node and its column titles are added before the null check, so a
			// null list still leaves a library at position 0 with no rows.
			IPrintNode printNodeLibraryContent = AddSafetyLibraryPrintNode(CreatePrintNode(Library, "SafetyLib"));

			if (safetyLib == null)
			{
				return;
			}

			List<IFailsafeLibraryElement> libraryElements = GetUsedLibElements(safetyLib);
			// Elements are sorted before nodes are created, so the printed rows follow the sorted
			// order.
			SortLexical(libraryElements);
			AddSafetyLibraryElementsToPrintNodeElements(libraryElements, printNodeLibraryContent);
		}

		private void AddSafetyLibraryElementsToPrintNodeElements(List<IFailsafeLibraryElement> libraryElements, IPrintNode printNodeLibraryContent)
		{
			foreach (var libraryElement in libraryElements)
			{
				var name = GetLibraryElementName(libraryElement);
				var usedVersion = GetLibraryElementUsedVersion(libraryElement);

				var printNodeLibraryElement = CreatePrintNode(LibraryElement, null);
				printNodeLibraryContent.AddPrintNode(printNodeLibraryElement);
				// The name and used version are stored as a two-value object, which WriteLeafRow
				// later reads back by index 0 and 1.
				printNodeLibraryElement.Add(CreatePrintElementWithObject(new[] { name, usedVersion }));
			}
		}

		private IPrintNode AddSafetyLibraryPrintNode(IPrintNode printNodeLibrary)
		{
			RootNode.AddPrintNode(printNodeLibrary);
			printNodeLibrary.Add(CreatePrintElement(LibraryCompleteName, LibraryCompleteName, Locale.Library_SafetyLibraryDescriptor));
			printNodeLibrary.Add(CreatePrintElement(Origin, Origin, Internal));
			// Marks the safety library with the string form of the combined list of safety library
			// GUIDs instead of a single library GUID.
			printNodeLibrary.Add(CreatePrintElement(Guid, Guid, SafetyLibGuids.AllSafetyLibGuidsList.ToString()));

			IPrintNode printNodeLibraryContent = CreatePrintNode(LibraryContent, null);
			printNodeLibrary.AddPrintNode(printNodeLibraryContent);
			// The column-title element has a null key and is added to the content node's element
			// list, not as a child node. Child nodes are only the library elements added later.
			printNodeLibraryContent.Add(CreatePrintElementWithKeyObject(null, new[] { Locale.Library_ElementName, Locale.Library_UsedVersion }));

			return printNodeLibraryContent;
		}

		private void AddExternalLibs(IEnumerable<IFailsafePrintDataLibrary> libraries)
		{
			foreach (IFailsafePrintDataLibrary printLib in libraries)
			{
				IPrintNode printNodeLibraryContent = AddPrintNodeLibraryContent(printLib);

				List<IFailsafeLibraryElement> libraryElements = printLib.UsedLibElements;
				// Sorts the list returned by UsedLibElements in place before the element nodes are
				// created.
				SortLexical(libraryElements);

				libraryElements.ForEach(libraryElement =>
				{
					AddLibraryElementToPrintNode(libraryElement, printNodeLibraryContent);
				});
			}
		}

		private void AddLibraryElementToPrintNode(IFailsafeLibraryElement libraryElement, IPrintNode printNodeLibraryContent)
		{
			var name = GetLibraryElementName(libraryElement);
			var usedVersion = GetLibraryElementUsedVersion(libraryElement);

			var printNodeLibraryElement = CreatePrintNode(LibraryElement, null);
			printNodeLibraryContent.AddPrintNode(printNodeLibraryElement);
			printNodeLibraryElement.Add(CreatePrintElementWithObject(new[] { name, usedVersion }));
		}

		private IPrintNode AddPrintNodeLibraryContent(IFailsafePrintDataLibrary printLib)
		{
			IPrintNode printNodeLibrary = CreatePrintNode(Library, "ExternalLibrary");
			RootNode.AddPrintNode(printNodeLibrary);
			// Every external library gets the same complete-name value. Libraries are told apart
			// by the GUID element added next.
			printNodeLibrary.Add(CreatePrintElement(LibraryCompleteName, LibraryCompleteName, ExternalLibraryCompleteNameValue));
			printNodeLibrary.Add(CreatePrintElement(Origin, Origin, External));
			printNodeLibrary.Add(CreatePrintElement(Guid, Guid, printLib.Guid.ToString()));
			IPrintNode printNodeLibraryContent = CreatePrintNode(LibraryContent, null);
			printNodeLibrary.AddPrintNode(printNodeLibraryContent);
			printNodeLibraryContent.Add(CreatePrintElementWithKeyObject(null, new[] { Locale.Library_ElementName, Locale.Library_UsedVersion }));

			return printNodeLibraryContent;
		}

		#endregion
	}
}
