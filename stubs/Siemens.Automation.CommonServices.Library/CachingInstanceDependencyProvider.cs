// Stand-in for the host framework: Siemens.Automation.CommonServices.Library class CachingInstanceDependencyProvider,
// the base of the dependency providers of library instances: a derived provider finds the dependencies once, and this
// base keeps them.
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Automation.CommonServices.Library
{
    public abstract class CachingInstanceDependencyProvider : IInstanceDependencyProvider
    {
        private List<IInstanceObject> m_Dependencies;

        protected CachingInstanceDependencyProvider(IInstanceObject instanceObject)
        {
            InstanceObject = instanceObject;
        }

        protected IInstanceObject InstanceObject { get; }

        /// <summary>The instances the instance depends on; found on the first call.</summary>
        public IEnumerable<IInstanceObject> GetDependencies()
        {
            return m_Dependencies ?? (m_Dependencies = GetUncachedDependencies().ToList());
        }

        protected abstract IEnumerable<IInstanceObject> GetUncachedDependencies();
    }
}
