using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.LogicalExpression
{
    /// <summary>
    /// The objects related to an element in some context (e.g. the submodules of a module), passed through a
    /// filter: the subclass's default filter unless another is set.
    /// </summary>
    public abstract class ContextRelatedObjectsBase
    {
        private ILogicalExpression m_Filter;
        private bool m_FilterSet;

        protected ContextRelatedObjectsBase(ICoreObject element)
        {
            Element = element;
        }

        /// <summary>The object whose related objects are wanted.</summary>
        public ICoreObject Element { get; }

        private readonly List<ILogicalExpression> m_CustomFilters = new List<ILogicalExpression>();

        /// <summary>
        /// The filter the related objects pass; the default filter until one is set (null lets everything through),
        /// together with each custom filter added.
        /// </summary>
        public ILogicalExpression Filter
        {
            get
            {
                ILogicalExpression filter = m_FilterSet ? m_Filter : DefaultFilter;
                return m_CustomFilters.Count == 0 ? filter : new AllOf(filter, m_CustomFilters);
            }
            set
            {
                m_Filter = value;
                m_FilterSet = true;
            }
        }

        protected abstract ILogicalExpression DefaultFilter { get; }

        /// <summary>Adds a filter the related objects must pass as well; null adds none.</summary>
        public void AddCustomRelatedObjectsFilter(ILogicalExpression filter)
        {
            if (filter != null)
            {
                m_CustomFilters.Add(filter);
            }
        }

        /// <summary>Lets an object through when the filter (if any) and every custom filter let it through.</summary>
        private sealed class AllOf : ILogicalExpression
        {
            private readonly ILogicalExpression m_Filter;
            private readonly List<ILogicalExpression> m_CustomFilters;

            internal AllOf(ILogicalExpression filter, List<ILogicalExpression> customFilters)
            {
                m_Filter = filter;
                m_CustomFilters = customFilters;
            }

            public bool LetsThrough(ICoreObject coreObject)
            {
                return (m_Filter == null || m_Filter.LetsThrough(coreObject)) && m_CustomFilters.TrueForAll(f => f.LetsThrough(coreObject));
            }
        }

        /// <summary>The related objects that pass the filter.</summary>
        public abstract IEnumerable<ICoreObject> DefaultRelatedObjects();
    }
}
