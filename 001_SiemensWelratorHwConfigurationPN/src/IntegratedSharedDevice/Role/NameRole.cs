/*
 * Holds a name fixed at construction and stores the value as given, null included.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.Role
{
    internal sealed class NameRole : INameRole
    {
        public string Name { get; }

        public NameRole(string name)
        {
            Name = name;
        }
    }
}
