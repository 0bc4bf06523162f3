using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.NetWriter.Current.Dependency;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using System;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.NetWriter.Current.Impl
{
    /// <summary>
    /// Provides a simple base for writing sources.
    /// </summary>
    internal abstract class BaseWriter
    {
        /// <summary>
        /// Represents the dependency.
        /// </summary>
        private IDependency m_Dependency;

        /// <summary>
        /// Constructs a new instance of <see cref="BaseWriter"/>.
        /// </summary>
        /// <param name="dependency">A dependency.</param>
        /// <exception cref="ArgumentNullException">On dependency or is null.</exception>
        protected BaseWriter(IDependency dependency)
        {
            // Rejected at once so that every later property access can rely on a dependency being
            // present.
            if (dependency == null)
            {
                throw new ArgumentNullException(nameof(dependency));
            }

            this.m_Dependency = dependency;
        }

        /// <summary>
        /// Gets the dependency.
        /// </summary>
        protected IDependency Dependency { get { return this.m_Dependency; } }

        /// <summary>
        /// Gets the net.
        /// </summary>
        protected IFLDNet Net { get { return this.Dependency.Net; } }

        /// <summary>
        /// Convenient method to retrieve the ident with the speciefied id.
        /// </summary>
        /// <param name="refId">An ident id.</param>
        protected IIdent GetIdent(int refId)
        {
            // The cast throws InvalidCastException if the ident manager does not implement
            // IBaseIdentManager.
            return ((IBaseIdentManager)this.Dependency.IdentManager).Get(refId);
        }
    }
}
