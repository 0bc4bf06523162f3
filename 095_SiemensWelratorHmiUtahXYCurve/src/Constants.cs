/*
 * Holds shared sort-expression strings that order by SortIndex, descending or ascending.
 */
namespace Siemens.Welrator.Hmi.Utah.XYCurve
{
    public class Constants
    {
        public const string SORTINDEX_DESC = "SortIndex DESC";
        public const string SORTINDEX_ASC = "SortIndex ASC";
    }
}
