// Stands in for the host framework's Siemens.Automation.ObjectFrame.Meta interface IPackageInfo: the package an
// object type of the model comes from, with the assembly that holds its texts.
namespace Siemens.Automation.ObjectFrame.Meta
{
    public interface IPackageInfo
    {
        string ResourceAssembly { get; }

        /// <summary>The assembly that holds the package's interfaces (e.g. its attribute sets).</summary>
        string InterfaceAssembly { get; }
    }
}
