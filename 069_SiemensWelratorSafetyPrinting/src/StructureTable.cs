/*
 * Generic base for a chapter that prints one table of elements of type T. Subclasses supply the
 * column descriptions, the elements, and one text per column for each element, and the base caches
 * columns and elements on first use. InitStructure stores the header resource id at position 0 of
 * RootNode. LayoutStructure then prints a header and a table with one column definition per column
 * and one row per element. When there are no elements, it prints a chapter with only the header
 * and a no-elements line instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Siemens.Automation.CommonServices.Printing.Content;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety.Printing;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Printing.VisualArtifacts;

namespace Siemens.Welrator.Safety.Printing
{
    /// <summary>
    /// Represents a table with its corresponding elements whereby each table is represented by a chapter (-> chapter number comprehends chapter and table number)
    /// </summary>
    /// <typeparam name="T">Type of elements that should be put into the table</typeparam>
    internal abstract class StructureTable<T> : Structure
    {
        protected abstract string TableId { get; }

        protected abstract string TableHeaderResourceId { get; }

        protected abstract string TableNoElementsResourceId { get; }

        protected abstract string MinimumWidth { get; }

        protected abstract string ChapterNumber { get; }

        protected abstract IEnumerable<TableColumnDescription> GetColumns();

        protected abstract IEnumerable<T> GetElements();

        protected abstract IEnumerable<string> GetColumnValues(T element);

        private IEnumerable<TableColumnDescription> m_Columns;

        private IEnumerable<T> m_Elements;

        /// <summary>
        /// A new object is created from the controller target on every access.
        /// </summary>
        protected IFCpu FCpu => FailsafeObjectFactory.Create<IFCpu>(ComponentProvider.ControllerTarget);

        protected virtual string Alignment => "left";

        protected virtual string Unit => "mm";

        #region Overrides of Structure
        protected override string GetContentPrefix()
        {
            // This runs during Init, so ChapterNumber and TableId must be ready by then. For
            // example, "3" and "Tbl" give the prefix "_3_Tbl" and the table item id "_3_Tbl_Tbl".
            return "_" + ChapterNumber + "_" + TableId;
        }

        private IEnumerable<TableColumnDescription> Columns
        {
            get
            {
                // A null result throws and is not cached. The sequence object itself is cached, so
                // a deferred sequence is enumerated again on each use.
                if (m_Columns == null)
                {
                    m_Columns = GetColumns();
                    if (m_Columns == null)
                    {
                        throw new System.InvalidOperationException("Cannot determine columns for construction of Table.");
                    }
                }
                return m_Columns;
            }
        }

        private IEnumerable<T> Elements
        {
            get
            {
                if (m_Elements == null)
                {
                    // Same caching as Columns. An empty sequence is valid and leads to the
                    // empty-chapter output; only null throws.
                    m_Elements = GetElements();
                    if (m_Elements == null)
                    {
                        throw new InvalidOperationException("Cannot determine elements for construction of Table.");
                    }
                }

                return m_Elements;
            }
        }

        private bool HasElementsToPrint
        {
            get
            {
                return Elements.Any();
            }
        }

        protected override void InitStructure()
        {
            // With no elements, RootNode is left unchanged. That is fine, because LayoutStructure
            // then prints the empty chapter without reading it.
            if (!HasElementsToPrint)
            {
                return;
            }

            // Create a new node object which contains all data within its slots
            RootNode = CreatePrintNode("Root");

            // Add the headline
            RootNode.Add(CreatePrintElementWithKey(TableHeaderResourceId));

            // Add Container for Attributes and Values
            var attributeListNode = CreatePrintNode(TableId);

            // Add Attributes
            RootNode.AddPrintNode(attributeListNode);
        }

        protected override void LayoutStructure(IClientContentDocument clientContentDocument)
        {
            if (clientContentDocument == null)
            {
                return;
            }

            if (!HasElementsToPrint)
            {
                PrintEmptyChapter(ComponentProvider.FailsafePrintServer, clientContentDocument);
                return;
            }

            AddHeader(clientContentDocument);
            AddContent(clientContentDocument);
        }

        private void AddHeader(IClientContentDocument clientContentDocument)
        {
            // GetKey("0") returns the key of the element added first in InitStructure, which is
            // TableHeaderResourceId.
            var chapterHeader = BasicPrintContent.GetHeader1(GetKey("0")); // This will print the headline of the chapter
            clientContentDocument.AddClientContentItem(chapterHeader);
        }

        private void AddContent(IClientContentDocument clientContentDocument)
        {
            var tableWriter = clientContentDocument.CreateClientContentItem(GetContentItemId(TableId));
            AddTableDefinition(tableWriter);
            AddElementsToTable(tableWriter);
            // RootColumns and every LeafRow are closed where they are opened. This call therefore
            // closes the element that was already open before the columns were written.
            tableWriter.WriteEndElement();
            clientContentDocument.AddClientContentItem(tableWriter);
        }

        private void AddTableDefinition(XmlWriter tableWriter)
        {
            BasicPrintContent.WriteSingleFragmentTable(tableWriter, IntendedLayout.Table, 1);
            tableWriter.WriteStartElement("RootColumns");
            foreach (var column in Columns)
            {
                // Every column shares MinimumWidth, Alignment (default "left") and Unit (default
                // "mm"). Only the title resource id differs.
                BasicPrintContent.WriteLeafColumnDescription(tableWriter, column.TitleResourceId, MinimumWidth, Alignment, Unit);
            }
            tableWriter.WriteEndElement(); //RootColumns
        }

        private void AddElementsToTable(XmlWriter tableWriter)
        {
            foreach (var element in Elements)
            {
                AddElement(tableWriter, element);
            }
        }

        private void AddElement(XmlWriter tableWriter, T element)
        {
            tableWriter.WriteStartElement("LeafRow");
            // The count is checked per row, after the LeafRow start element has been written. With
            // three columns and two values, this throws with "Expected: 3, Actual: 2".
            var columnValues = GetColumnValues(element);
            // The number of columns and values need to fit.
            if (columnValues.Count() != Columns.Count())
            {
                throw new System.InvalidOperationException(string.Format("Number of values does not match the required number of columns (Expected: {0}, Actual: {1}).", Columns.Count(), columnValues.Count()));
            }
            foreach (var column in columnValues)
            {
                BasicPrintContent.WriteTextCellSimpleTextLine(tableWriter, column);
            }

            tableWriter.WriteEndElement(); //LeafRow
        }

        private void PrintEmptyChapter(IFailsafePrintServer printServer, IClientContentDocument clientContentDocument)
        {
            var emptyContainer = new PrintContainer
            {
                new PrintHeader(TableHeaderResourceId, 1),
                new PrintTextline(TableNoElementsResourceId)
            };

            var printer = new Printer();
            // The empty chapter's item id is ChapterNumber, an underscore and the runtime class
            // name. It is not built by GetContentItemId.
            printer.Print(printServer, clientContentDocument, ChapterNumber + "_" + GetType().Name, emptyContainer);
        }
        #endregion
    }
}
