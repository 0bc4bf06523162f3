/*
 * Holds the V12 dependency shared by the From.V12 adapters and rejects null at construction, so
 * Dependency never returns null.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.From.V12.Impl
{
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.From.V12.Dependency;
    using System;

    internal class BaseFromV12
    {
        private IDependencyV12 m_Dependency;

        public BaseFromV12(IDependencyV12 dependency)
        {
            if (dependency == null)
            {
                throw new ArgumentNullException("dependency");
            }

            m_Dependency = dependency;
        }

        /// <summary>
        /// Exposed to subclasses, which pass it on to the adapters they create.
        /// </summary>
        protected IDependencyV12 Dependency
        {
            get
            {
                return m_Dependency;
            }
        }
    }
}
