/*
 * Describes the column layout of a variable table. Width, visibility and position are set per
 * column, keyed by column name. It also covers the sort order, the leftmost shown column and the
 * client-area row range.
 */
using System.Collections.Generic;
namespace Siemens.Welrator.PlcLanguages.VatService
{
    public interface IVarTableLayout
    {
        int LeftColumn { get; set; }
        long SetClientArea(int topRow, int bottomRow);
        int GetColumnWidth(string name);
        void SetColumnWidth(string name, int width);
        bool GetColumnVisibility(string name);
        void SetColumnVisibility(string name, bool visible);
        int GetColumnNumber(string name);
        void SetColumnNumber(string name, int number);
        /// <summary>
        /// Returns width, visibility and position in one call, the same three values the separate
        /// getters give.
        /// </summary>
        void GetColumnSettings(string name, out int width, out bool visible, out int columnNumber);
        void SetColumnSettings(string name, int width, bool visible, int columnNumber);
        void GetSortOrder(out string columnName, out string order);
        void SetSortOrder(string columnName, string order);
        void SetInitialColumnSettings(Dictionary<string, IVarTableColumnSettings> initalColumnSettings);
    }
}
