namespace Siemens.Welrator.Lang.Tags.DOLExternal.Navigation.Filters
{
    /// <summary>
    /// Contains Filter for the TagTable's name.
    /// </summary>
    internal class TagTableNameFilter : Filter
    {
        /// <summary>
        /// Gets the name of the TagTable.
        /// </summary>
        internal string Name { get; private set; }

        /// <summary>
        /// Instantiates a <see cref="TagTableNameFilter"/>.
        /// </summary>
        public TagTableNameFilter(string name)
        {
            this.Name = name;
        }

        internal override void Accept(IFilterVisitor visitor)
        {
            visitor.Filter(this);
        }
    }
}
