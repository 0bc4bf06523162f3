namespace Siemens.Welrator.Safety.FPlugin.ReleaseManagement
{
    using System;
    using System.Linq;
    using System.Reflection;
    using Automation.CommonServices.ReleaseManagement;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.Safety.Interface;
    using Siemens.Welrator.Safety.Interface.FOM;

    /// <summary>
    /// Provides access to internal part of the releasemanagement service.
    /// </summary>
    internal static class ReleasemanagementService
    {
        /// <summary>Type string.</summary>
        private const string PackageType = "Siemens.Automation.CommonServices.ReleaseManagement.Package";

        /// <summary>
        /// Removes package from package-container.
        /// </summary>
        /// <param name="packageContainer">The package container.</param>
        /// <param name="fCpu">The f cpu.</param>
        /// <returns>true if successful; else false.</returns>
        /// <exception cref="Siemens.Welrator.Safety.Interface.FailsafeException">thrown if type of package or method not found</exception>
        internal static bool RemovePackageContainer(IPackageContainer packageContainer, IFCpu fCpu)
        {
            // InternalsVisibleTo not possible, cause class is not public.
            Type packageType = ResolvePackageType();

            // The package type is not public, so it is created by reflection through its
            // non-public instance constructor, given the CPU's persistence and a null second
            // argument.
            var package = Activator.CreateInstance(
                packageType,
                BindingFlags.NonPublic | BindingFlags.Instance,
                null,
                new object[] { fCpu.ExtractEncapsulatedCoreObject().Context.Persistence, null },
                null);

            // Looked up by name at run time; a rename of the internal method would only surface
            // here as a FailsafeException.
            MethodInfo method = packageType.GetMethod("TryGetPackageContainerObject", BindingFlags.NonPublic | BindingFlags.Instance);
            if (method == null)
            {
                throw new FailsafeException("could not find method TryGetPackageContainerObject");
            }

            // The second slot receives the out parameter, so after the call args[1] holds the
            // found container object.
            object[] args = { packageContainer, null };
            bool result = (bool)method.Invoke(package, args);

            // On success the container is deleted and true returned; a false result never returns
            // false but throws instead.
            if (result)
            {
                ((ICoreObject)args[1]).Delete();
                return true;
            }

            throw new FailsafeException("could not find package-container");
        }

        /// <summary>
        /// Resolves the package type.
        /// </summary>
        /// <returns>type of containers</returns>
        private static Type ResolvePackageType()
        {
            // Scans every loaded assembly; First throws if none defines the type, and GetTypes can
            // throw on assemblies whose types fail to load.
            return AppDomain
                .CurrentDomain
                .GetAssemblies()
                .First(z => z.GetTypes().Any(t => t.FullName.Equals(PackageType)))
                .GetType(PackageType);
        }
    }
}
