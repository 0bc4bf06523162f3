namespace Siemens.Welrator.HwConfiguration.Basics.Utilities
{
    /// <summary>What kind of device item an object is.</summary>
    public interface IDeviceItemType
    {
        bool Headmodule { get; }

        bool Module { get; }

        bool InterfaceSubmodule { get; }

        bool Virtual { get; }
    }
}
