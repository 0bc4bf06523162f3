using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.To.V12.Dependency;
using System;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.To.V12.Impl
{
    /// <summary>
    /// Basic to v12 implementation object
    /// </summary>
    internal abstract class BaseToV12
    {
        private IDependencyV12 m_Dependency;

        /// <summary>
        /// Initializes a new instance of the <see cref="BaseToV12" /> class.
        /// </summary>
        /// <param name="dependency">The dependency.</param>
        /// <exception cref="System.ArgumentNullException">dependency</exception>
        protected BaseToV12(IDependencyV12 dependency)
        {
            // Derived classes can rely on Dependency never being null.
            if (dependency == null)
            {
                throw new ArgumentNullException("dependency");
            }

            m_Dependency = dependency;
        }

        /// <summary>
        /// Gets the dependency.
        /// </summary>
        /// <value>
        /// The dependency.
        /// </value>
        protected IDependencyV12 Dependency
        {
            get { return m_Dependency; }
        }
    }
}
