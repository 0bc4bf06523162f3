/*
 * Base for the V14 adapters: it keeps the dependency object passed at construction, rejecting
 * null, and gives subclasses access to it through the Dependency property.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.From.V14.Dependency;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.From.V14.Impl
{
    class BaseFromV14
    {
        private IDependencyFromV14 m_Dependency;

        public BaseFromV14(IDependencyFromV14 dependency)
        {
            if(null == dependency)
            {
                throw new ArgumentNullException("dependency");
            }
            m_Dependency = dependency;
        }

        protected IDependencyFromV14 Dependency
        {
            get
            {
                return m_Dependency;
            }
        }
    }
}
