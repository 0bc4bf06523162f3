// Stands in for the host framework's class ImageResourceLocation, as the safety change history names it: an image by its
// name in a resource file of an assembly (the icon of a persistent log).
namespace Siemens.Automation.CommonServices.PersistentLogging
{
    public class ImageResourceLocation
    {
        public ImageResourceLocation(string assemblyName, string resourceFileName, string imageName)
        {
            AssemblyName = assemblyName;
            ResourceFileName = resourceFileName;
            ImageName = imageName;
        }

        public string AssemblyName { get; }

        public string ResourceFileName { get; }

        public string ImageName { get; }
    }
}
