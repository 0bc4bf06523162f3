namespace Siemens.Welrator.Lang.Tags.DOLExternal.Navigation.Filters
{
    /// <summary>
    /// Filter for elements according to their system-defined state.
    /// </summary>
    internal class IsSystemDefinedFilter : Filter
    {
        #region Internal Properties
        /// <summary>
        /// Gets the system-defined state to filter for.
        /// </summary>
        internal bool IsSystemDefined { get; private set; }
        #endregion
        #region C'tor
        /// <summary>
        /// Instantiates a <see cref="IsSystemDefinedFilter"/>.
        /// </summary>
        /// <param name="isSystemDefined">
        /// The system-defined state to filter for.
        /// </param>
        public IsSystemDefinedFilter(bool isSystemDefined)
        {
            // False selects only user-defined elements; it does not disable the filter.
            this.IsSystemDefined = isSystemDefined;
        }

        internal override void Accept(IFilterVisitor visitor)
        {
            visitor.Filter(this);
        }
        #endregion
    }
}
