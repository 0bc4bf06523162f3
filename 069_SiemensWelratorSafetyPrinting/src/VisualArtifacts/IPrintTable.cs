/*
 * A titled table artifact with column definitions and rows held as string arrays. Rows are added
 * one at a time through AddRow.
 */
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Printing.VisualArtifacts
{
    internal interface IPrintTable : IPrintArtifact
    {
        String Title { get; }

        IEnumerable<PrintTableColumnDefinition> Columns { get; }

        IEnumerable<string[]> Rows { get; }

        void AddRow(params string[] rowData);
    }
}
