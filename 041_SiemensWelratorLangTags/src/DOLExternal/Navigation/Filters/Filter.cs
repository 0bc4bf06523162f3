namespace Siemens.Welrator.Lang.Tags.DOLExternal.Navigation.Filters
{
    /// <summary>
    /// <para>Used to describe complex filters.</para>
    /// It itself wraps the leaf-<see cref="Filter"/>s (e.g. <see cref="NameFilter"/> into composition hierarchies (<see cref="OrFilter"/> or <see cref="AndFilter"/>).
    /// </summary>
    /// <example>
    /// Such a composition is constructed with the overloaded operators (<tt>|</tt> for <i>OR</i>-queries and <tt>&amp;</tt> for <i>AND</i>-queries).
    /// </example>
    public abstract class Filter
    {
        #region Public operators
        /// <summary>
        /// Create a new composition based on both <see cref="Filter"/>s available as operands (left-hand &amp; right-hand-side).
        /// The result is a <see cref="Filter"/> of type <see cref="OrFilter"/>.
        /// </summary>
        /// <param name="filter1">The left-hand filter</param>
        /// <param name="filter2">The right-hand filter</param>
        /// <returns>A new filter consisting of both filters combined by a new <see cref="OrFilter"/>.</returns>
        public static Filter operator |(Filter filter1, Filter filter2)
        {
            // A null left operand throws NullReferenceException here because Or is an instance
            // call; a null right operand throws ArgumentNullException in OrFilter.
            return filter1.Or(filter2);
        }

        /// <summary>
        /// Create a new composition based on both <see cref="Filter"/>s available as operands (left-hand &amp; right-hand-side).
        /// The result is a <see cref="Filter"/> of type <see cref="AndFilter"/>.
        /// </summary>
        /// <param name="filter1">The left-hand filter</param>
        /// <param name="filter2">The right-hand filter</param>
        /// <returns>A new filter consisting of both filters combined by an <see cref="AndFilter"/>.</returns>
        public static Filter operator &(Filter filter1, Filter filter2)
        {
            return filter1.And(filter2);
        }
        #endregion
        #region Public instance methods
        /// <summary>
        ///  Create a new composition based on both <see cref="Filter"/>s available as caller and parameter (this &amp; the parameter-side).
        /// The result is a <see cref="Filter"/> of type <see cref="OrFilter"/>.
        /// </summary>
        /// <param name="filter">The parameterized filter</param>
        /// <returns>A new filter consisting of both filters combined by an <see cref="OrFilter"/>.</returns>
        public Filter Or(Filter filter)
        {
            return new OrFilter(this, filter);
        }

        /// <summary>
        /// Create a new composition based on both <see cref="Filter"/>s available as caller and parameter (this &amp; the parameter-side).
        /// The result is a <see cref="Filter"/> of type <see cref="AndFilter"/>.
        /// </summary>
        /// <param name="filter">The parameterized filter</param>
        /// <returns>A new filter consisting of both filters combined by an <see cref="AndFilter"/>.</returns>
        public Filter And(Filter filter)
        {
            return new AndFilter(this, filter);
        }
        #endregion
        #region Internal methods
        /// <summary>
        /// The internal constructor keeps outside assemblies from deriving directly; CustomFilter
        /// is their only extension point.
        /// </summary>
        internal Filter()
        {
        }
        internal abstract void Accept(IFilterVisitor visitor);
        #endregion
    }
}
