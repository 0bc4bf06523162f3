namespace Siemens.Welrator.Safety.Printing.VisualArtifacts
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Threading;
    using System.Xml;

    using Siemens.Automation.CommonServices.Printing.Content;
    using Siemens.Welrator.HwConfiguration.FHwcn.Safety.Printing;

    /// <summary>
    /// Internal data structure for the printer
    /// </summary>
    internal class PrinterData 
    {
        /// <summary>
        /// Property for the XML writer (stack)
        /// </summary>
        public XmlWriter XmlWriter { get; set; }
    }

    /// <summary>
    /// Printer implementation, transports the data into a xml printer container
    /// </summary>
    internal class Printer: IPrintVisitor<PrinterData>
    {
        /// <summary>
        /// Prints an artifact and its subartifacts to the print server provided
        /// </summary>
        /// <param name="printServer">the failsafe print server to print with</param>
        /// <param name="document"></param>
        /// <param name="prefix">prefix for the id of the xml element</param>
        /// <param name="container">container to print</param>
        public void Print(IFailsafePrintServer printServer, IClientContentDocument document, string prefix, IPrintContainer container)
        {
            if (container == null)
            {
                throw new ArgumentNullException(nameof(container));
            }
            // The static counter makes every element id unique across Printer instances and
            // threads; the first id is 2.
            long xId = Interlocked.Increment(ref s_PrinterId);
            // Example: prefix "Tbl" with counter value 5 gives "_Tbl_5".
            string xClientContentDocumentElementId = "_" + prefix + "_" + xId.ToString(CultureInfo.InvariantCulture);
            // The layout node and the data item must use the same id, which is why it is computed
            // once and passed to both.
            IPrintNode root = DefineLayout(printServer, xClientContentDocumentElementId);

            DefineData(document, xClientContentDocumentElementId, container);
            // The root is used for this single print and discarded afterwards, so it is never
            // reused.
            root.Discard();
        }

        /// <summary>
        /// The definition of the data that are transported to the OM printer: note that the XML structure needs
        /// to confirm to a certain format here!
        /// </summary>
        /// <param name="document">OM document to fill</param>
        /// <param name="elementId">ID of the element</param>
        /// <param name="container">container holding the artifacts to print</param>
        private void DefineData(IClientContentDocument document, string elementId, IPrintContainer container)
        {
            XmlWriter xw = document.CreateClientContentItem(elementId);
            PrinterData data = new PrinterData { XmlWriter = xw };

            container.Visit(this, data);

            // Adds the item once the whole container has been written, so the writer has to be
            // complete at this point.
            document.AddClientContentItem(xw);
        }

        /// <summary>
        /// The definition of the layout structure is needed: note that the safety core will try to fit
        /// the subsections also on the same page if there is no page break inbetween. This is the reason
        /// why we create a seema-like document on construction using the visual artifacts and only print
        /// what belongs to one subsection (therefore the root node must not be reused!)
        /// </summary>
        /// <param name="printServer">print server</param>
        /// <param name="elementId">this id has to ne unique!</param>
        /// <returns>overall structure (one root)</returns>
        private static IPrintNode DefineLayout(IFailsafePrintServer printServer, string elementId)
        {
            // Root node
            IPrintNode root = printServer.CreatePrintNode("Root", null);
            // Each print gets a fresh root so that its content stays in its own subsection.
            root.Add(printServer.CreatePrintElement(null, "Header", null));
            IPrintNode node = printServer.CreatePrintNode(elementId);
            root.AddPrintNode(node);

            return root;
        }

        #region IPrintVisitor<PrinterData> implementation

        /// <summary>
        /// Visits a container artifact
        /// </summary>
        /// <param name="container">the container</param>
        /// <param name="data">data to fill</param>
        void IPrintVisitor<PrinterData>.Accept(IPrintContainer container, PrinterData data)
        {
            if (container == null)
            {
                throw new ArgumentNullException(nameof(container));
            }
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }
            foreach (IPrintArtifact artifact in container)
            {
                artifact.Visit(this, data);
            }
        }

        /// <summary>
        /// Visits a header artifact
        /// </summary>
        /// <param name="header">the header</param>
        /// <param name="data">data to fill</param>
        void IPrintVisitor<PrinterData>.Accept(IPrintHeader header, PrinterData data)
        {
            if (header == null)
            {
                throw new ArgumentNullException(nameof(header));
            }
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }
            // A heading is written as an empty subsection element; the following artifacts are not
            // nested inside it.
            data.XmlWriter.WriteStartElement("ClientSubsection");
            data.XmlWriter.WriteAttributeString("Title", header.Text);
            data.XmlWriter.WriteAttributeString("Level", header.Depth.ToString(CultureInfo.InvariantCulture));
            data.XmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Visits a table artifact
        /// </summary>
        /// <param name="table">the table</param>
        /// <param name="data">data to fill</param>
        void IPrintVisitor<PrinterData>.Accept(IPrintTable table, PrinterData data)
        {
            if (table == null)
            {
                throw new ArgumentNullException(nameof(table));
            }
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }
            data.XmlWriter.WriteStartElement("SingleFragmentTable");

            // An empty or null title leaves out the Title attribute entirely.
            if (!string.IsNullOrEmpty(table.Title))
            {
                data.XmlWriter.WriteAttributeString("Title", table.Title);
            }
            data.XmlWriter.WriteAttributeString("IntendedLayout", IntendedLayout.Table.ToString());
            {
                data.XmlWriter.WriteStartElement("RootColumns");
                {
                    WriteTableHeader(data.XmlWriter, table);
                }

                data.XmlWriter.WriteEndElement();

                WriteTableData(data.XmlWriter, table);
            }

            data.XmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Writes a column header of a table
        /// </summary>
        /// <param name="tableWriter">xml writer</param>
        /// <param name="table">the table</param>
        private void WriteTableHeader(XmlWriter tableWriter, IPrintTable table)
        {
            foreach (PrintTableColumnDefinition column in table.Columns)
            {
                tableWriter.WriteStartElement("LeafColumnDescription");
                tableWriter.WriteAttributeString("Title", column.Title);
                tableWriter.WriteAttributeString("MinimumWidth", column.MinWidthInMillimeters.ToString(CultureInfo.InvariantCulture));
                tableWriter.WriteAttributeString("Alignment", column.Alignment);
                tableWriter.WriteAttributeString("Unit", column.Unit);
                tableWriter.WriteEndElement();
            }
        }

        /// <summary>
        /// Writes the data of a table
        /// </summary>
        /// <param name="tableWriter">xml writer</param>
        /// <param name="table">the table</param>
        private void WriteTableData(XmlWriter tableWriter, IPrintTable table)
        {
            // Each row's cells are written in column order; AddRow ensures the row length equals
            // the column count.
            foreach (var rowData in OrderRows(table))
            {
                tableWriter.WriteStartElement("LeafRow");
                foreach (string cellText in rowData)
                {
                    tableWriter.WriteStartElement("TextCell");
                    tableWriter.WriteStartElement("SimpleText");
                    tableWriter.WriteStartElement("SimpleTextLine");
                    tableWriter.WriteValue(cellText);
                    tableWriter.WriteEndElement();
                    tableWriter.WriteEndElement();
                    tableWriter.WriteEndElement();
                }

                tableWriter.WriteEndElement();
            }
        }

        /// <summary>
        /// Orders the rows of the print table according to the print order
        /// property of each column and the comparer of that column:
        /// 
        /// The sorting is defined by the list of columns where the list index
        /// also serves as the print order. Therefore only those columns are
        /// participating in the sorting that have the PrintOrder flag set.
        /// </summary>
        /// <param name="table"></param>
        /// <returns></returns>
        private IEnumerable<string[]> OrderRows(IPrintTable table)
        {
            // Without any column that has PrintOrder >= 0 the rows keep the order in which they
            // were added.
            IEnumerable<string[]> rows = table.Rows;

            IOrderedEnumerable<string[]> orderedRows = null;
            var naturalSortOrderComparer = s_NaturalSortOrderComparer;

            // Lower PrintOrder values take precedence; columns with equal values keep their
            // left-to-right order because OrderBy is stable.
            foreach (var columnDefinitionWithIndex in
                        table.Columns                                                                           // all columns
                        .Select((col, i) => new { Column = col, Index = i })                                    // including their index
                        .Where(x => x.Column.PrintOrder >= 0)                                                   // only those that need to be sorted
                        .OrderBy(x => x.Column.PrintOrder))                                                     // sorted by precedence of print order property
            {
                // The index is captured per iteration, so each key selector reads its own column.
                var selector = new Func<string[], string>(x => x[columnDefinitionWithIndex.Index]);             // create selector closure to capture this column's index
                if (orderedRows == null)
                {
                    // A column without its own comparer uses the natural sort order comparer.
                    orderedRows = rows.OrderBy(selector, columnDefinitionWithIndex.Column.OrderComparer ?? naturalSortOrderComparer);
                }
                else
                {
                    orderedRows = orderedRows.ThenBy(selector, columnDefinitionWithIndex.Column.OrderComparer ?? naturalSortOrderComparer);
                }
                rows = orderedRows;
            }

            return rows;
        }

        /// <summary>
        /// Visits a textline artifact
        /// </summary>
        /// <param name="text">the text</param>
        /// <param name="data">data to fill</param>
        void IPrintVisitor<PrinterData>.Accept(IPrintTextline text, PrinterData data)
        {
            if (text == null)
            {
                throw new ArgumentNullException(nameof(text));
            }
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }
            data.XmlWriter.WriteStartElement("SimpleText");
            data.XmlWriter.WriteStartElement("SimpleTextLine");
            data.XmlWriter.WriteValue(text.Text);
            data.XmlWriter.WriteEndElement();
            data.XmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Visits a comment
        /// </summary>
        /// <param name="text">the comment</param>
        /// <param name="data">data to fill</param>
        public void Accept(IPrintComment text, PrinterData data)
        {
            if (text == null)
            {
                throw new ArgumentNullException(nameof(text));
            }
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }
            // Comment text is written unchanged; XmlWriter throws if it contains "--" or ends in
            // "-".
            data.XmlWriter.WriteComment(text.CommentText);
        }

        /// <summary>
        /// Visit a print page break artifact
        /// </summary>
        /// <param name="printPageBreak">the print page break artifact</param>
        /// <param name="data">data to fill</param>
        public void Accept(PrintPageBreak printPageBreak, PrinterData data)
        {
            if (printPageBreak == null)
            {
                throw new ArgumentNullException(nameof(printPageBreak));
            }
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }
            // An empty PageBreak element; page breaks carry no data.
            data.XmlWriter.WriteStartElement("PageBreak");
            data.XmlWriter.WriteEndElement();
        }

        #endregion IPrintVisitor<PrinterData> implementation

        private static long s_PrinterId = 1;
        private static readonly IComparer<string> s_NaturalSortOrderComparer = new global::Siemens.Welrator.Safety.Common.FailsafeBlockTable.FailsafeObjectComparer.NaturalSortOrder();
    }
}
