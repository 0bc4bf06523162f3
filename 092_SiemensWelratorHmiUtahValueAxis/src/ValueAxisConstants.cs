namespace Siemens.Welrator.Hmi.Utah.ValueAxis
{
    /// <summary>
    /// Provides constant values for the ValueAxis namespace.
    /// </summary>
    public static class ValueAxisConstants
    {
        /// <summary>
        /// Sorting index in ascending order.
        /// </summary>
        public const string SORT_INDEX_ASC = "SortIndex ASC";

        /// <summary>
        /// Sorting index in descending order.
        /// </summary>
        public const string SORT_INDEX_DESC = "SortIndex DESC";

        /// <summary>
        /// Color code "Smart-soft-text".
        /// </summary>
        public const string COLOR_CODE_SMART_SOFT_TEXT = "Smart-soft-text";
    }
}
