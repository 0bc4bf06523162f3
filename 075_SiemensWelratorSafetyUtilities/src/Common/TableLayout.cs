using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Siemens.Welrator.Safety.Utilities.Common
{
    /// <summary>
    /// Class that writes a nice 2d-string-array into a tabular format.
    /// </summary>
    public class TableLayout
    {
        /// <summary>
        /// Prints the <paramref name="table"/> into the specified <paramref name="violationTable"/>
        /// </summary>
        /// <param name="violationTable">The StringBuilder that will contain the output</param>
        /// <param name="table">The string[] containing the data to print</param>
        /// <param name="hasHeader">Set to true in case the first entry in the string array has a header</param>
        public void PrintTable(StringBuilder violationTable, List<List<string>> table, bool hasHeader)
        {
            // The StringWriter appends to the caller's StringBuilder; disposing it leaves the
            // builder's contents in place.
            using (TextWriter writer = new StringWriter(violationTable))
            {
                PrintTable(writer, table, hasHeader);
            }
        }

        /// <summary>
        /// Prints the <paramref name="table"/> using the specified <paramref name="writer"/>.
        /// </summary>
        /// <param name="writer">The <see cref="TextWriter"/> to print to.</param>
        /// <param name="table">The string[] containing the data to print</param>
        /// <param name="hasHeader">Set to true in case the first entry in the string array has a header</param>
        private void PrintTable(TextWriter writer, string[][] table, bool hasHeader)
        {
            if (table.Length == 0)
            {
                return;
            }

            // Rows may differ in length, so the column count comes from the longest row; an empty
            // row list returns above because Max would throw on it.
            int noColumns = table.Max(x => x.Length);

            // Each column is as wide as its longest cell but never narrower than 10 characters; a
            // row too short to reach a column adds 0 there.
            int[] colWidths = Enumerable.Range(0, noColumns)
                .Select(col => table.Max(x => Math.Max(10, col >= x.Length ? 0 : x[col].Length))).ToArray();

            // Each cell adds " | " (3 chars) and the row starts with "| " (2 chars), minus the
            // trailing space. Two columns of width 10 give 2 + 20 + 6 - 1 = 27.
            int totalTableWidth = 2 + colWidths.Sum() + 3 * colWidths.Count() - 1;

            writer.WriteLine(new string('-', totalTableWidth));

            foreach (string[] line in table)
            {
                // Cells are right-aligned by left-padding. A cell longer than its column cannot
                // occur, because widths were taken from the longest cell.
                writer.WriteLine(line.Select((x, col) => new {Number = col, Data = x})
                    .Aggregate("| ", (old, column) =>
                        old + new string(' ', colWidths[column.Number] - column.Data.Length) + column.Data +
                        " | "));
                // Only the first row is the header, so the separator after it is drawn once and
                // the flag is cleared.
                if (hasHeader)
                {
                    writer.WriteLine(new string('-', totalTableWidth));
                    hasHeader = false;
                }
            }

            writer.WriteLine(new string('-', totalTableWidth));
        }

        private void PrintTable(TextWriter writer, List<List<string>> table, bool hasHeader)
        {
            PrintTable(writer, table.Select(t => t.ToArray()).ToArray(), hasHeader);
        }
    }
}
