using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SharedDevice._Interfaces
{
    /// <summary>Offered by a property adapter whose value depends on another object than its own: the object whose shared-device assignment decides it.</summary>
    public interface ISharedDeviceDependency
    {
        ICoreObject DependentObject { get; }
    }
}
