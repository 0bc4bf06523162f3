/*
 * Abstract base holding the V14 serialization dependency for derived converters. The constructor
 * rejects null and the private field is assigned only there, so the protected Dependency property
 * never returns null.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.To.V14.Dependency;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.To.V14.Impl
{
    internal abstract class BaseToV14
    {
        private IDependencyToV14 m_Dependency;

        protected BaseToV14(IDependencyToV14 dependency)
        {
            if (dependency == null)
            {
                throw new ArgumentNullException("dependency");
            }

            m_Dependency = dependency;
        }

        protected IDependencyToV14 Dependency
        {
            get
            {
                return m_Dependency;
            }
        }
    }
}
