/*
 * Holds an assembly name and a type name that together locate a group of resources. It compares
 * them against an identifier and builds identifiers at that location.
 */
namespace Siemens.Welrator.Safety.Core.ResourceResolver {
    using Siemens.Automation.Basics.Resources;

    class ResourcePath {
        public string AssemblyName { get; }
        public string TypeName { get; }

        public ResourcePath(string assemblyName, string typeName) {
            this.AssemblyName = assemblyName;
            this.TypeName = typeName;
        }

        public bool IsSamePath(ResourceIdentifier resourceIdentifier) {
            // Both the assembly name and the type name must be equal; the identifier's resource id
            // is not compared here.
            return resourceIdentifier.AssemblyName.Equals(AssemblyName) &&
                   resourceIdentifier.TypeName.Equals(TypeName);
        }

        public ResourceIdentifier CreateResourceIdentifier(string resourceId) {
            return new ResourceIdentifier(this.AssemblyName, this.TypeName, resourceId);
        }
    }
}
