/*
 * Settable layout for the channels grid: a grouping flag, row, child-row and column counts held as
 * bytes (0–255), separator positions and multi-column headers.
 */
using System.Collections.Generic;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ChannelsOverview.Interfaces
{
    internal interface IChannelsGridDetails
    {
        bool HasGrouping { get; set; }

        byte Rows { get; set; }

        byte ChildRows { get; set; }

        byte Columns { get; set; }

        IList<byte> ColumnSeparator { get; set; }

        IList<MultiLanguageString> MultiColumnHeaders { get; set; }
    }
}
