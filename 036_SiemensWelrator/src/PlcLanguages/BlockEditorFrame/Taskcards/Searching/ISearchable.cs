/*
 * A searchable finds the next match of a text in a given direction and mode, and a factory creates
 * a searchable for a view identifier.
 */
using System;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Searching
{
    public enum SearchDirection
    {
        Down,
        Up
    }


    public enum SearchMode
    {
        /// <summary>
        /// SearchMode has no Flags attribute and its values run on sequentially, so each value is a
        /// separate choice: FromSelection | FromEnd gives 3, which equals All.
        /// </summary>
        FromStart       = 0x00,
        FromSelection   = 0x01,
        FromEnd         = 0x02,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        All = 3,
        AllReverse = 4,
        IncludeCurrentFocus = 5,
        IncludeFirstFocus = 6,
        IncludeLastFocus = 7,
        Selection = 8,
    }


    public interface ISearchable
    {
        SearchResult SearchNext( String searchText, SearchDirection direction, SearchMode mode );				
    }

    public interface ISearchableFactory
    {
        ISearchable CreateSearchable( String viewId );
    }
}
