// Stands in for the host framework's Siemens.Automation.CommonServices.Library interface
// IInstanceDependencyProvider: finds the library instances an instance depends on.
namespace Siemens.Automation.CommonServices.Library
{
    public interface IInstanceDependencyProvider
    {
        /// <summary>The instances the instance depends on directly.</summary>
        System.Collections.Generic.IEnumerable<IInstanceObject> GetDependencies();

        /// <summary>The instances the instance depends on, directly or through others, each once.</summary>
        System.Collections.Generic.IEnumerable<IInstanceObject> GetDependenciesRecursiveDistinct();

        /// <summary>Finds the dependencies again where they were found before.</summary>
        void RefreshCacheIfActive();
    }
}
