// Stand-in for the host framework: the package of a model type - here the assembly the model class lives in.
namespace Siemens.Automation.ObjectFrame.Meta
{
    internal sealed class PackageInfo : IPackageInfo
    {
        public PackageInfo(string resourceAssembly)
        {
            ResourceAssembly = resourceAssembly;
        }

        public string ResourceAssembly { get; }

        /// <summary>The model's interfaces live in the same assembly as its classes.</summary>
        public string InterfaceAssembly => ResourceAssembly;
    }
}
