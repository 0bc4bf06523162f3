namespace Siemens.Welrator.PlcLanguages.BlockLogic.BlockCompare
{
    /// <summary>
    /// Struct that contains the possible parameters for queries on the block compare.
    /// </summary>
    public struct QueryParams
    {
        /// <summary>
        /// The required type
        /// </summary>
        internal System.Type ExactType { get; set; }

        /// <summary>
        /// The required object type
        /// </summary>
        internal QueryObjectType ObjectType { get; set; }

        /// <summary>
        /// The required exclusion filter.
        /// </summary>
        internal QueryFilters Exclusion { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="QueryParams" /> struct.
        /// </summary>
        /// <param name="exactType">The required type</param>
        public QueryParams(System.Type exactType)
        {
            // All three properties are assigned because a struct constructor must set every
            // auto-property before it returns; ObjectType and Exclusion start at Undef and None,
            // so only the exact type constrains the query.
            this.ExactType = exactType;
            this.ObjectType = QueryObjectType.Undef;
            this.Exclusion = QueryFilters.None;
        }
    }
}
