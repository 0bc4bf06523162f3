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

        /// <summary>The filter the related objects pass; the default filter until one is set (null lets everything through).</summary>
        public ILogicalExpression Filter
        {
            get { return m_FilterSet ? m_Filter : DefaultFilter; }
            set
            {
                m_Filter = value;
                m_FilterSet = true;
            }
        }

        protected abstract ILogicalExpression DefaultFilter { get; }

        /// <summary>The related objects that pass the filter.</summary>
        public abstract IEnumerable<ICoreObject> DefaultRelatedObjects();
    }
}
