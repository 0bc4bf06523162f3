// Stand-in for the host framework: Siemens.Automation.Basics.Browsing class GenericFilter, the base of a browsing filter
// written in code: a derived filter says which browsables match, may give an expression tree for the filter, and clones
// itself.
namespace Siemens.Automation.Basics.Browsing
{
    public abstract class GenericFilter : IBrowsingFilter
    {
        protected abstract bool MatchesFilter(IBrowsable browsable);

        protected abstract object GetExpressionTree(IExpressionTreeGenerator treeGenerator);

        protected abstract IBrowsingFilter Clone();

        /// <summary>The expression tree of the filter from the generator (null: the filter has none and is applied in code).</summary>
        public object CreateExpressionTree(IExpressionTreeGenerator treeGenerator)
        {
            return GetExpressionTree(treeGenerator);
        }

        bool IBrowsingFilter.MatchesFilter(IBrowsable browsable)
        {
            return MatchesFilter(browsable);
        }

        IBrowsingFilter IBrowsingFilter.Clone()
        {
            return Clone();
        }
    }
}
