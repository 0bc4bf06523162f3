// Stands in for the host framework's Siemens.Automation.Basics.Resources class ResourceIdentifier.
namespace Siemens.Automation.Basics.Resources
{
    /// <summary>
    /// Names a resource: the assembly and type that hold it and its id.
    /// </summary>
    public class ResourceIdentifier
    {
        public ResourceIdentifier(string assemblyName, string typeName, string resourceId)
        {
            AssemblyName = assemblyName;
            TypeName = typeName;
            ResourceId = resourceId;
        }

        public string AssemblyName { get; }

        public string TypeName { get; }

        public string ResourceId { get; }
    }
}
