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

        /// <summary>The dependencies, those of the dependencies and so on, each once.</summary>
        public IEnumerable<IInstanceObject> GetDependenciesRecursiveDistinct()
        {
            var found = new List<IInstanceObject>();
            var open = new Queue<IInstanceObject>(GetDependencies());
            while (open.Count > 0)
            {
                IInstanceObject dependency = open.Dequeue();
                if (found.Contains(dependency))
                    continue;
                found.Add(dependency);
                if (dependency is IByCopyInstanceObject byCopyDependency)
                {
                    foreach (IInstanceObject further in byCopyDependency.GetDependencyProvider().GetDependencies())
                        open.Enqueue(further);
                }
            }
            return found;
        }

        /// <summary>Finds the dependencies again where they were found before; else they are found on the next call.</summary>
        public void RefreshCacheIfActive()
        {
            if (m_Dependencies != null)
                m_Dependencies = GetUncachedDependencies().ToList();
        }

        protected abstract IEnumerable<IInstanceObject> GetUncachedDependencies();
    }
}
