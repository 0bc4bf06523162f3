/*
 * Builds and prints the library-usage section of a failsafe printout in two stages. InitStructure
 * reads the general print data, asks the factory for the library list and fills a print-node tree
 * under RootNode. The tree holds one area for the safety libraries, one for the SafeSys library
 * and one per external library, each with a content node whose child nodes are used library
 * elements and, below those, their parts. LayoutStructure needs that tree to exist; it reaches the
 * areas through space-separated index paths and writes a header plus one XML table per printable
 * area into the client content document. The private getters turn missing part data into
 * placeholder text.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Siemens.Automation.CommonServices.Printing.Content;
using Siemens.Welrator.Safety.Compiler.PrintData;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety.Printing;
using Siemens.Welrator.Safety.Printing.FHwcn;
using Siemens.Welrator.Safety.Printing.Resources;
using Siemens.Welrator.Safety.Utilities;

namespace Siemens.Welrator.Safety.Printing
{
    /// <summary>
    /// Overrides only the two hooks of StructureLibrary, tree building and layout, and keeps
    /// everything else in private helpers that fill or read the tree.
    /// </summary>
    internal class StructureLibraryClassic : StructureLibrary
    {
        /// <summary>
        /// Builds the whole tree in a fixed order: header, then the safety area, the SafeSys area
        /// and the external areas, so later index-based reads in LayoutStructure find the areas in
        /// that order.
        /// </summary>
        protected override void InitStructure()
        {
            IFailsafePrintDataEngine printDataEngine = this.ComponentProvider.FailsafePrintDataEngine;
            // RootNode is reassigned here, so each call starts from a new tree instead of
            // appending to an earlier one.
            this.RootNode = this.CreatePrintNode("Root");

            // The header element is added before either early return, so the tree always carries
            // it even when no library data can be read.
            this.RootNode.Add(this.CreatePrintElement(Header, Master.Library_Header));

            IFailsafePrintDataGeneral printDataGeneral = printDataEngine.GeneralData;
            if (printDataGeneral == null)
            {
                // Without general data the tree holds only the root and the header, with no
                // library areas.
                return;
            }

            //all libraries
            List<IFailsafePrintDataLibrary> printDataLibraries =
                this.ComponentProvider.FailsafePrintDataFactory.CreatePrintDataLibraries(printDataGeneral, this.ComponentProvider.FailsafeBlockTable);

            // A null list stops the build as well, with no areas added.
            if (printDataLibraries == null)
            {
                return;
            }

            // An empty list adds the "no data present" text but does not return, so the safety and
            // SafeSys areas below are still added, without any elements.
            if (printDataLibraries.Count == 0)
            {
                this.RootNode.Add(this.CreatePrintElement(AlternativeText, Master.StandardDataUsage_NoDataPresent));
            }

            // safety libraries
            List<IFailsafePrintDataLibrary> safetyLib = this.GetAllSafetyLibraries(printDataLibraries);
            // Called even when no safety library was found; AddSafetyLib then still creates its
            // area with only the heading row.
            this.AddSafetyLib(safetyLib);

            // safesys
            IFailsafePrintDataLibrary safesysLib = this.GetSpecificLib(printDataLibraries, SafetyLibGuids.SafeSysLibGuid);
            // GetSpecificLib may yield null; AddSafeSysLib handles that by building an area with
            // no elements.
            this.AddSafeSysLib(safesysLib);

            // non safety libraries
            IEnumerable<IFailsafePrintDataLibrary> externalLibs = this.GetExternalLibs(printDataLibraries);
            // Each external library becomes its own area after the two internal ones.
            this.AddExternalLibs(externalLibs);
        }

        /// <summary>
        /// Turns the tree into client content items: the header first, then either a single "no
        /// usage" text or one table per printable library area.
        /// </summary>
        protected override void LayoutStructure(IClientContentDocument clientContentDocument)
        {
            if (clientContentDocument == null)
            {
                return;
            }

            // header
            ClientContentItem header = BasicPrintContent.GetHeader1(this.GetKey("0"));
            clientContentDocument.AddClientContentItem(header);

            // usage
            int count = this.GetNodeCount(RootNode);

            // With no library areas there is nothing to tabulate, so one alternative text item is
            // written and the method returns before the table loop.
            if (count <= 0)
            {
                // no list
                XmlWriter xw0 = clientContentDocument.CreateClientContentItem(this.GetContentItemId("TextAlternative"));
                BasicPrintContent.WriteSimpleTextLine(xw0, Master.Library_NoUsage);
                clientContentDocument.AddClientContentItem(xw0);
                return;
            }

            for (int i = 0; i < count; i++)
            {
                bool isPrintable = false;

                // Path "i" is the library area at index i and "i 0" is its content node; deeper
                // paths such as "i 0 0 1" address values below that content node.
                IPrintNode usageNode = this.GetNode(string.Format("{0}", i));
                IPrintNode nodeWithUsedLibraryElements = this.GetNode(string.Format("{0} 0", i));

                // Both nodes and the Origin element must exist before the area is considered;
                // otherwise it is silently skipped.
                if ((usageNode != null) && (nodeWithUsedLibraryElements != null) && (usageNode[Origin] != null))
                {
                    // Internal areas (safety and SafeSys) always print, even when their content
                    // node has no element children, which yields a table with column captions and
                    // no rows.
                    if (usageNode[Origin].Value == Internal)
                    {
                        isPrintable = true;
                    }
                    else if ((usageNode[Origin].Value == External) &&
                            (this.GetNodeCount(nodeWithUsedLibraryElements) > 0))
                    {
                        // for external libraries only print them if some things are used
                        isPrintable = true;
                    }
                }

                if (isPrintable)
                {
                    // The caption is the value stored at the content node path.
                    string caption = this.GetValue(string.Format("{0} 0", i));
                    // The four column captions are read by path below the content node; their
                    // order matches the four headings passed to CreatePrintElementWithKeyObject in
                    // the Add methods: name, used version, checksum, initial value checksum.
                    string libraryElementName = this.GetStringData(string.Format("{0} 0 0 0", i));
                    string usedVersion = this.GetStringData(string.Format("{0} 0 0 1", i));
                    string checksum = this.GetStringData(string.Format("{0} 0 0 2", i));
                    string initChecksum = this.GetStringData(string.Format("{0} 0 0 3", i));

                    // The item id carries the area index, for example "Library_2" for the third
                    // area, so each table gets its own id.
                    XmlWriter xw1 = clientContentDocument.CreateClientContentItem(
                                                            this.GetContentItemId(string.Format("Library_{0}", i)));

                    BasicPrintContent.WriteSingleFragmentTable(xw1,
                                    IntendedLayout.Table, caption, 1);

                    // root columns
                    xw1.WriteStartElement("RootColumns");
                    // The four widths 40, 20, 20 and 20 add up to 100; changing one means
                    // adjusting the others to keep that total.
                    BasicPrintContent.WriteLeafColumnDescription(xw1, libraryElementName, "40");
                    BasicPrintContent.WriteLeafColumnDescription(xw1, usedVersion, "20");
                    BasicPrintContent.WriteLeafColumnDescription(xw1, checksum, "20");
                    BasicPrintContent.WriteLeafColumnDescription(xw1, initChecksum, "20");
                    xw1.WriteEndElement();

                    // Writes one row per used library element below the column description.
                    this.TableElementGetLeafRowContent(this.GetNode(string.Format("{0} 0", i)), xw1);

                    // RootColumns and the rows are balanced on their own, so this end tag closes
                    // the element that WriteSingleFragmentTable left open.
                    xw1.WriteEndElement();
                    clientContentDocument.AddClientContentItem(xw1);
                }
            }
        }

        /// <summary>
        /// Writes one row per child node of the content node; an element with parts becomes a
        /// HierarchyRow with a ChildRows block holding one LeafRow per part, an element without
        /// parts becomes a plain LeafRow.
        /// </summary>
        private void TableElementGetLeafRowContent(IPrintNode printNodeLibraryContent, XmlWriter xw)
        {
            int count = GetNodeCount(printNodeLibraryContent);

            for (int i = 0; i < count; i++)
            {
                IPrintNode usedLibraryElement = printNodeLibraryContent.Children[i];
                // List[0] is the four-value element that the Add methods attach first to each
                // element node: name and used version, with the two checksum values left empty.
                PrintElement libraryElement = usedLibraryElement.List[0] as PrintElement;
                // The number of part nodes decides the row kind, so an element whose Parts list
                // was null, and which got no part nodes, prints as a LeafRow.
                int countParts = GetNodeCount(usedLibraryElement);

                if (countParts > 0)
                {
                    xw.WriteStartElement("HierarchyRow");
                }
                else
                {
                    xw.WriteStartElement("LeafRow");
                }

                // Always four cells, in the same order as the four root columns; reordering here
                // without reordering the columns would misalign the table.
                BasicPrintContent.WriteTextCellSimpleTextLine(xw, GetStringData(libraryElement, 0));
                BasicPrintContent.WriteTextCellSimpleTextLine(xw, GetStringData(libraryElement, 1));
                BasicPrintContent.WriteTextCellSimpleTextLine(xw, GetStringData(libraryElement, 2));
                BasicPrintContent.WriteTextCellSimpleTextLine(xw, GetStringData(libraryElement, 3));

                if (countParts > 0)
                {
                    xw.WriteStartElement("ChildRows");

                    for (int j = 0; j < countParts; j++)
                    {
                        // Each part node's List[0] holds name, an empty version, the checksum
                        // signature and the initial value signature.
                        PrintElement libraryPart = usedLibraryElement.Children[j].List[0] as PrintElement;
                        xw.WriteStartElement("LeafRow");

                        BasicPrintContent.WriteTextCellSimpleTextLine(xw, GetStringData(libraryPart, 0));
                        BasicPrintContent.WriteTextCellSimpleTextLine(xw, GetStringData(libraryPart, 1));
                        BasicPrintContent.WriteTextCellSimpleTextLine(xw, GetStringData(libraryPart, 2));
                        BasicPrintContent.WriteTextCellSimpleTextLine(xw, GetStringData(libraryPart, 3));

                        xw.WriteEndElement();
                    }

                    // Closes ChildRows before the enclosing row is closed below.
                    xw.WriteEndElement();
                }

                // Closes the HierarchyRow or LeafRow opened above; both branches open exactly one
                // element, so the writer stays balanced.
                xw.WriteEndElement();
            }
        }

        /// <summary>
        /// Returns the part name, or "??" when the part is null or its name is null or empty.
        /// </summary>
        private string GetLibraryPartName(IFailsafeLibraryPart libraryPart)
        {
            if (libraryPart == null)
            {
                return "??";
            }

            string libraryPartName = libraryPart.Name;

            if (String.IsNullOrEmpty(libraryPartName))
            {
                return "??";
            }

            return libraryPartName;
        }

        /// <summary>
        /// Returns "??" for a null part and "--" for a part without checksum; otherwise the
        /// checksum converted by Converter.GetPrintSignatureFromString.
        /// </summary>
        private string GetLibraryPartSignature(IFailsafeLibraryPart libraryPart)
        {
            if (libraryPart == null)
            {
                return "??";
            }

            string libraryPartCheckSum = libraryPart.Checksum;

            if (String.IsNullOrEmpty(libraryPartCheckSum))
            {
                return "--";
            }

            // Only non-empty checksums reach the converter; the placeholders above are never
            // converted.
            libraryPartCheckSum = Converter.GetPrintSignatureFromString(libraryPartCheckSum);

            return libraryPartCheckSum;
        }

        /// <summary>
        /// Same placeholder rules as the checksum getter: "??" for a null part, "--" for a missing
        /// value.
        /// </summary>
        private string GetLibraryPartInitialValueSignature(IFailsafeLibraryPart libraryPart)
        {
            if (libraryPart == null)
            {
                return "??";
            }

            string libraryPartInitialValueSignature = libraryPart.InitialValueChecksum;

            if (String.IsNullOrEmpty(libraryPartInitialValueSignature))
            {
                return "--";
            }

            // Unlike the checksum, this value is returned as stored, without going through
            // Converter.
            return libraryPartInitialValueSignature;
        }

        /// <summary>
        /// Adds the single area that groups all safety libraries, marked Internal so
        /// LayoutStructure prints it even when empty.
        /// </summary>
        private void AddSafetyLib(List<IFailsafePrintDataLibrary> safetyLib)
        {
            // The area node is attached to RootNode before its content is filled, so it exists
            // even if the method returns early below.
            IPrintNode printNodeLibArea = this.CreatePrintNode(Library, "SafetyLib");
            this.RootNode.AddPrintNode(printNodeLibArea);

            printNodeLibArea.Add(this.CreatePrintElement(LibraryCompleteName, LibraryCompleteName, Master.Library_SafetyLibraryDescriptor));
            printNodeLibArea.Add(this.CreatePrintElement(Origin,             Origin,             Internal));
            // The Guid value is the string form of the whole safety GUID list, not a single
            // library GUID.
            printNodeLibArea.Add(this.CreatePrintElement(Guid,               Guid,               SafetyLibGuids.AllSafetyLibGuidsList.ToString()));

            List<IFailsafeLibraryElement> usedLibElements;

            IPrintNode printNodeLibContent =
                this.CreatePrintNode(LibraryContent, null);
            printNodeLibArea.AddPrintNode(printNodeLibContent);

            // The key element with a null key carries the four column headings and is added with
            // Add, not AddPrintNode, so it is not one of the element nodes counted and iterated
            // during layout.
            printNodeLibContent.Add(this.CreatePrintElementWithKeyObject
                                                    (
                                                        null,
                                                        Master.Library_ElementName,
                                                        Master.Library_UsedVersion,
                                                        Master.Library_Checksum,
                                                        Master.Library_InitialValueChecksum
                                                    ));

            if (safetyLib == null)
            {
                // A null list leaves the area with only its heading element; because its origin is
                // Internal it still prints as an empty table.
                return;
            }

            // GetUsedLibElements turns the list of safety libraries into one list of used
            // elements, so all of them land in this single area.
            usedLibElements = this.GetUsedLibElements(safetyLib);

            // Sorting here fixes the printed row order instead of leaving it to the order the data
            // source delivers.
            this.SortLexical(usedLibElements);

            foreach (IFailsafeLibraryElement libraryElement in usedLibElements)
            {
                string libraryElementName = this.GetLibraryElementName(libraryElement);
                string libraryElementUsedVersion = this.GetLibraryElementUsedVersion(libraryElement);

                IPrintNode printNodeLibElement = this.CreatePrintNode(LibraryElement, null);
                printNodeLibContent.AddPrintNode(printNodeLibElement);

                // Element rows carry name and used version only; the two checksum columns stay
                // empty because checksums are printed per part.
                printNodeLibElement.Add(this.CreatePrintElementWithObject
                                                   (
                                                       libraryElementName,
                                                       libraryElementUsedVersion,
                                                       string.Empty,
                                                       string.Empty
                                                   ));

                List<IFailsafeLibraryPart> libraryParts = libraryElement.Parts;

                if (libraryParts == null)
                {
                    // An element without a parts list gets no part nodes and prints as a LeafRow.
                    continue;
                }

                // Parts are sorted too, so the child rows under each element have a stable order.
                this.SortLexical(libraryParts);
                foreach (IFailsafeLibraryPart part in libraryParts)
                {
                    string libraryPartName = this.GetLibraryPartName(part);
                    string libraryPartSignature = this.GetLibraryPartSignature(part);
                    string libraryPartInitialValueSignature = this.GetLibraryPartInitialValueSignature(part);

                    IPrintNode printNodeLibPart =
                        this.CreatePrintNode(LibraryPart, null);

                    printNodeLibElement.AddPrintNode(printNodeLibPart);

                    // Part rows leave the version column empty and fill the two signature columns,
                    // the reverse of element rows.
                    printNodeLibPart.Add(this.CreatePrintElementWithObject
                                                    (
                                                        libraryPartName,
                                                        string.Empty,
                                                        libraryPartSignature,
                                                        libraryPartInitialValueSignature
                                                    ));
                }
            }
        }

        /// <summary>
        /// Builds the SafeSys area with the same layout as the safety area, but from a single
        /// library whose used elements are taken directly from it.
        /// </summary>
        private void AddSafeSysLib(IFailsafePrintDataLibrary safesysLib)
        {
            IPrintNode printNodeLibArea = this.CreatePrintNode(Library, "SafeSysLibrary");
            this.RootNode.AddPrintNode(printNodeLibArea);

            printNodeLibArea.Add(this.CreatePrintElement(LibraryCompleteName, LibraryCompleteName, Master.Library_SafeSysLibraryDescriptor));
            printNodeLibArea.Add(this.CreatePrintElement(Origin, Origin, Internal));
            // The Guid value here is the single SafeSys library GUID.
            printNodeLibArea.Add(this.CreatePrintElement(Guid, Guid, SafetyLibGuids.SafeSysLibGuid.ToString()));

            List<IFailsafeLibraryElement> usedLibElements;

            IPrintNode printNodeLibContent =
                this.CreatePrintNode(LibraryContent, null);
            printNodeLibArea.AddPrintNode(printNodeLibContent);

            printNodeLibContent.Add(this.CreatePrintElementWithKeyObject
                                                    (
                                                        null,
                                                        Master.Library_ElementName,
                                                        Master.Library_UsedVersion,
                                                        Master.Library_Checksum,
                                                        Master.Library_InitialValueChecksum
                                                    ));
            // A null library falls back to an empty list, so the loop below is skipped and the
            // area keeps only its heading row; it still prints because its origin is Internal.
            if (safesysLib != null)
            {
                usedLibElements = safesysLib.UsedLibElements;
                this.SortLexical(usedLibElements);
            }
            else
            {
                usedLibElements = new List<IFailsafeLibraryElement>();
            }

            foreach (IFailsafeLibraryElement libraryElement in usedLibElements)
            {
                string libraryElementName = this.GetLibraryElementName(libraryElement);
                string libraryElementUsedVersion = this.GetLibraryElementUsedVersion(libraryElement);

                IPrintNode printNodeLibElement = this.CreatePrintNode(LibraryElement, null);
                printNodeLibContent.AddPrintNode(printNodeLibElement);

                printNodeLibElement.Add(this.CreatePrintElementWithObject
                                                   (
                                                       libraryElementName,
                                                       libraryElementUsedVersion,
                                                       string.Empty,
                                                       string.Empty
                                                   ));

                List<IFailsafeLibraryPart> libraryParts = libraryElement.Parts;

                if (libraryParts == null)
                {
                    continue;
                }

                this.SortLexical(libraryParts);
                foreach (IFailsafeLibraryPart part in libraryParts)
                {
                    string libraryPartName = this.GetLibraryPartName(part);
                    string libraryPartSignature = this.GetLibraryPartSignature(part);
                    string libraryPartInitialValueSignature = this.GetLibraryPartInitialValueSignature(part);

                    IPrintNode printNodeLibPart =
                        this.CreatePrintNode(LibraryPart, null);

                    printNodeLibElement.AddPrintNode(printNodeLibPart);

                    printNodeLibPart.Add(this.CreatePrintElementWithObject
                                                    (
                                                        libraryPartName,
                                                        string.Empty,
                                                        libraryPartSignature,
                                                        libraryPartInitialValueSignature
                                                    ));
                }
            }
        }

        /// <summary>
        /// Adds one area per external library; a null sequence adds nothing.
        /// </summary>
        private void AddExternalLibs(IEnumerable<IFailsafePrintDataLibrary> libs)
        {
            if (libs != null)
            {
                foreach (IFailsafePrintDataLibrary lib in libs)
                {
                    // Every external area shares the name "ExternalLibrary"; LayoutStructure tells
                    // them apart only by their index under RootNode.
                    IPrintNode printNodeLibArea = this.CreatePrintNode(Library, "ExternalLibrary");
                    this.RootNode.AddPrintNode(printNodeLibArea);

                    printNodeLibArea.Add(this.CreatePrintElement(LibraryCompleteName, LibraryCompleteName, ExternalLibraryCompleteNameValue));
                    // Origin External means LayoutStructure prints this area only when its content
                    // node ends up with at least one element node.
                    printNodeLibArea.Add(this.CreatePrintElement(Origin, Origin, External));
                    printNodeLibArea.Add(this.CreatePrintElement(Guid, Guid, lib.Guid.ToString()));

                    IPrintNode printNodeLibContent =
                        this.CreatePrintNode(LibraryContent, null);
                    printNodeLibArea.AddPrintNode(printNodeLibContent);

                    printNodeLibContent.Add(this.CreatePrintElementWithKeyObject
                                                            (
                                                                null,
                                                                Master.Library_ElementName,
                                                                Master.Library_UsedVersion,
                                                                Master.Library_Checksum,
                                                                Master.Library_InitialValueChecksum
                                                            ));

                    List<IFailsafeLibraryElement> usedLibElements = lib.UsedLibElements;
                    // The used elements are sorted before the loop, as in the internal areas, so
                    // rows appear in a stable order.
                    this.SortLexical(usedLibElements);

                    foreach (IFailsafeLibraryElement libraryElement in usedLibElements)
                    {
                        string libraryElementName = this.GetLibraryElementName(libraryElement);
                        string libraryElementUsedVersion = this.GetLibraryElementUsedVersion(libraryElement);

                        IPrintNode printNodeLibElement = this.CreatePrintNode(LibraryElement, null);
                        printNodeLibContent.AddPrintNode(printNodeLibElement);

                        printNodeLibElement.Add(this.CreatePrintElementWithObject
                                                           (
                                                               libraryElementName,
                                                               libraryElementUsedVersion,
                                                               string.Empty,
                                                               string.Empty
                                                           ));

                        List<IFailsafeLibraryPart> libraryParts = libraryElement.Parts;

                        if (libraryParts == null)
                        {
                            continue;
                        }

                        // The parts are sorted too, giving each element's child rows a stable
                        // order.
                        this.SortLexical(libraryParts);
                        foreach (IFailsafeLibraryPart part in libraryParts)
                        {
                            string libraryPartName = this.GetLibraryPartName(part);
                            string libraryPartSignature = this.GetLibraryPartSignature(part);
                            string libraryPartInitialValueSignature = this.GetLibraryPartInitialValueSignature(part);

                            IPrintNode printNodeLibPart =
                                this.CreatePrintNode(LibraryPart, null);

                            printNodeLibElement.AddPrintNode(printNodeLibPart);

                            // Same column split as the internal areas: the part name and both
                            // signatures, with the version left empty.
                            printNodeLibPart.Add(this.CreatePrintElementWithObject
                                                            (
                                                                libraryPartName,
                                                                string.Empty,
                                                                libraryPartSignature,
                                                                libraryPartInitialValueSignature
                                                            ));
                        }
                    }
                }
            }
        }
    }

}
